/*
 * Configures a confirmation popup by finding its children through paths under TR. SetData sets the
 * title, then branches on the price type. Heart, gem and piece prices are stored in static fields
 * shared by every instance and shown with a price icon. Gem-shop and heart-shop types look up a
 * table entry and close the popup when the key is missing. Other price types change only the
 * title. SetNoticeOneBtn fills the same children with text passed in by the caller.
 */
using UnityEngine.UI;
using UnityEngine;
using ScottGarland;

public class Login_Popup : WindowPanel
{
    public Button Btn_Ad;

    /// <summary>
    /// Static, so the last price stored by any popup stays readable after that popup closes, until
    /// the next heart, gem or piece SetData replaces it.
    /// </summary>
    public static BigInteger PRICE
    {
        get { return price_value; }
        set { price_value = value; }
    }

    private static BigInteger price_value = 0;

    public static PRICE_TYPE TYPE
    {
        get { return price_type; }
        set { price_type = value; }
    }

    private static PRICE_TYPE price_type = PRICE_TYPE.eNone;

    public void SetData(int title, BigInteger price, int int_value, PRICE_TYPE type, int sub_value = 0)
    {
        Util.Find_N_SetText(TR, "Title/Txt_Login_Title", EditText.Text(title));

        if(type == PRICE_TYPE.eHEART || type==PRICE_TYPE.eGEM || type==PRICE_TYPE.ePIECE)
        {
            price_value = price;
            price_type = type;

            SetPrice();

            // A gem price with a positive sub_value uses the formatted info text that carries that
            // number. Every other price uses the default text.
            if(type==PRICE_TYPE.eGEM && sub_value > 0)
            {
                Util.Find_N_SetText(TR, "Info/Txt_Login_Info", string.Format(EditText.Text(700003), sub_value));
            }
            else
            {
                Util.Find_N_SetText(TR, "Info/Txt_Login_Info", EditText.Text(100126));
            }
            Util.Find_N_Active(TR, "Info/Btn_ok", true);
        }
        else if(type==PRICE_TYPE.eGEMSHOP_CONTRACT)
        {
            ShopGem data = Table.Data_ShopGem.ContainsKey(int_value) ? Table.Data_ShopGem[int_value] : null;
            if (data == null)
            {
                Close();
                return;
            }
            SetDataGemShop(data, sub_value);
        }
        else if(type == PRICE_TYPE.eHEARTSHOP)
        {
            ShopHeart data = Table.Data_ShopHeart.ContainsKey(int_value) ? Table.Data_ShopHeart[int_value] : null;
            if (data == null)
            {
                Close();
                return;
            }
            SetDataHeartShop(data);
        }
    }

    public void SetDataGemShop(ShopGem gem, int sub_value = 0)
    {
        if(gem == null)
        {
            Close();
            return;
        }

        // time is split as minutes, 1440 per day and 60 per hour, and the largest non-zero unit is
        // used. For example, 90 gives day 0 and hour 1, so the hour text shows 1; 3000 gives day
        // 2.
        int time = sub_value == 0 ? Public_Argument.GET.AUTO_TOUCH_TIME : Public_Argument.GET.AUTO_TOUCH_TUTO_TIME;

        int day = time / 1440;
        int hour = time / 60;

        string sTime = string.Empty;
        if(day > 0)
        {
            sTime = string.Format(EditText.Text(700007), day);
        }
        else if(hour > 0)
        {
            sTime = string.Format(EditText.Text(700008), hour);
        }
        else
        {
            sTime = string.Format(EditText.Text(700009), time);
        }

        Util.Find_N_SetSprite(TR, "Info/Icon", Resources.Load<Sprite>(gem.IconName));
        Util.Find_N_SetText(TR, "Info/Txt_Login_Info", EditText.Text(gem.Info));
        Util.Find_N_SetText(TR, "Info/Text_Name", sTime);
    }

    public void SetNoticeOneBtn(string title, string icon, string msg1, string msg2)
    {
        Util.Find_N_SetText(TR, "Title/Txt_Login_Title", title);

        Util.Find_N_SetSprite(TR, "Info/Icon", Resources.Load<Sprite>(icon));
        Util.Find_N_SetText(TR, "Info/Text_Name", msg1);
        Util.Find_N_SetText(TR, "Info/Txt_Login_Info", msg2);
    }

    public void SetDataHeartShop(ShopHeart heart)
    {
        if(heart == null)
        {
            Close();
            return;
        }

        Util.Find_N_SetSprite(TR, "Info/Icon", Resources.Load<Sprite>(heart.IconName));
        Util.Find_N_SetText(TR, "Info/Txt_Login_Info", EditText.Text(heart.Info));
        Util.Find_N_SetText(TR, "Info/Text_Name", EditText.Text(HeartPanel.GetNameID(heart.Num)));
    }

    /// <summary>
    /// Reads the static price fields, so it must run after SetData has stored them.
    /// </summary>
    void SetPrice()
    {
        UIControlManager.SetPriceIcon(Util.Find_N_Get<Image>(TR, "Info/Icon"), price_type);
        Util.Find_N_SetText(TR, "Info/Text_Name", string.Format(EditText.Text(100052), price_value));
    }

    public void ClosePopup() {
        Close();
    }
}
