/*
 * Popup whose SetData fills the info label through GameScene.SetText with idx and shows
 * Data_Quest_Tab[idx].Auto_Gem on the button. It stores a callback that BuyGem runs, doing nothing
 * when the callback is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyAutoPopup : WindowPanel
{
    System.Action action;

    public void SetData(int idx, System.Action act = null)
    {
        action = act;

        //Info_current
        Text text = Util.Find_N_Get<Text>(TR, "Info/Info_current");
        GameScene.Instance.SetText(text, idx);

        text = Util.Find_N_Get<Text>(TR, "Info/Button/Text");
        if (text != null)
        {
            Util.SetText(text, Table.Data_Quest_Tab[idx].Auto_Gem.ToString());
        }
    }

    public void BuyGem()
    {
        if (action != null)
        {
            action();
        }
    }
}
