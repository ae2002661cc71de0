/*
 * Fills the daily reward popup with a random fortune message, the reward price and an ad button.
 * SetData picks the message, stores price and type in Login_Popup's static fields for SetPrice to
 * display, and wires the ad button; Update rechecks that button at intervals while it is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using ScottGarland;
using System.Linq;

public class Popup_Fortune : WindowPanel
{
    public Button Btn_Ad;

    public Popup_Fortune()
    {
    }

    void SetFortuneMsg()
    {
        List<Fortune> list = Table.Data_Fortune.Values.ToList<Fortune>();
        if (list == null)
            return;

        // The integer Random.Range excludes its upper bound, so any row in the list can be picked.
        Fortune f = list[UnityEngine.Random.Range(0, list.Count)];
        if (f == null)
            return;

        // Example: StartID 100 and EndID 104 gives Range(0, 5), so the text ID is 100 through 104.
        Util.Find_N_SetText(TR, "Info/Txt_Info", EditText.Text(f.StartID + UnityEngine.Random.Range(0, f.EndID - f.StartID + 1)));
        Util.Find_N_SetText(TR, "Info/Txt_Sub_Title", EditText.Text(f.StrID));
    }

    public void SetData(Daily_Reward reward, PRICE_TYPE type, BigInteger price )
    {
        if (reward == null)
            return;

        SetFortuneMsg();

        Login_Popup.PRICE = price;
        Login_Popup.TYPE = type;
        SetPrice();

        Util.Find_N_Active(TR, "Btn_ok_big", false);
        Util.Find_N_Active(TR, "Btn_ok", true);

        Btn_Ad = Util.Find_N_Get<Button>(TR, "Btn_Ads", true);
        if (Btn_Ad != null)
        {
            Btn_Ad.onClick.RemoveAllListeners();
            Btn_Ad.onClick.AddListener(() =>
            {
                Btn_Ad.GetComponent<Animator>().Play("Click");
                PlayTouchSound();
                GameScene.Instance.ShowVideoAd(ADManager.eAD_TYPE.DailyReward);
            });
        }

        GameScene.Instance.CheckNAttachDisconnect(Btn_Ad, false);
    }

    void SetPrice()
    {
        string priceText = Login_Popup.PRICE.ToString();
        UIControlManager.SetPriceIcon(Util.Find_N_Get<Image>(TR, "Info/Icon"), Login_Popup.TYPE, 0, false);

        // Heart prices use the BigInteger formatter; other types show the plain number.
        if (Login_Popup.TYPE == PRICE_TYPE.eHEART) //하트
        {
            priceText = "" + Public_Argument.GetBigIntStr(Login_Popup.PRICE, false);
        }
        Util.Find_N_SetText(TR, "Info/Price", priceText);
    }

    int check = 0;
    public void Update()
    {
        if (Btn_Ad == null || Btn_Ad.interactable || !Btn_Ad.gameObject.activeSelf)
            return;

        // Time.time * 0.3 changes its integer part about every 3.3 seconds, so the check runs at
        // that rate, and only while the button is active and disabled.
        int new_check = (int)(Time.time * 0.3f);
        if (check != new_check)
        {
            check = new_check;
            GameScene.Instance.CheckNAttachDisconnect(Btn_Ad, false);
        }
    }
}
