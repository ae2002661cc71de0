/*
 * Shows an explore result: the percent capped at 100, one star per full 20 percent, the money and
 * piece amounts, and a level-up marker only at 100 percent. It then clears ExpProgress, refreshes
 * the explore tab list when the menu is open on that tab, and updates the panel menu.
 */
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class Explore_Popup : WindowPanel
{
    public GameObject obj_Levelup;
    public Text T_Goal;
    public Text T_Money;
    public Text T_Gem;
    public GameObject[] obj_Star;
    public Button B_btn;

    public void SetData(BigInteger money, BigInteger piece, int index, int Per)
    {
        if (Per > 100) Per = 100;
        GameScene.Instance.SetText(T_Goal, 100014, Per);
        Util.SetText(T_Money, Public_Argument.GetBigIntStr(money));        
        Util.SetText(T_Gem, piece.ToString());

        for (int i = 0; i < 5; ++i)
        {
            obj_Star[i].SetActive(((Per / 20) > i));
        }
        if(obj_Levelup != null)
            obj_Levelup.SetActive(Per == 100);

        ExpProgress.Clear(false);

        if(UIControlManager.Instance.IS_MENU && PanelMenu.CUR_TAB == MenuIndex.Explore)
        {
            UIControlManager.Instance.SetExploreTabList();
        }
        UIControlManager.Instance.UpdatePanelMenu(-1);
    }
}
