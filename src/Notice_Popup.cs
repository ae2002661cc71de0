/*
 * Fills one reusable popup with different notices: rewards (animal, artifact, heart, gem, shop
 * item), plain messages, yes/no questions and a two-step "Good" prompt. Open must run first; it
 * fills any unassigned UI references, and most setters use those references without null checks.
 * Each SetData/SetNotice method first calls SetForm to choose the layout, then writes the texts
 * and icon, then rebinds the buttons. The step field records which Good stage is showing, so Close
 * can clear GameScene.Instance.GOOD only when the first stage is dismissed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ScottGarland;

public class Notice_Popup : WindowPanel
{
    public Text Txt_Title;
    public Text Txt_Name;
    public Text Txt_Info;
    public Text Txt_Msg;

    public Image Img_Icon;

    public Button Btn_OK;
    public Button Btn_Yes;
    public Button Btn_No;

    /// <summary>
    /// -1 outside the Good flow (reset in Open), 0 while SetGoodStep1 is shown, 1 after
    /// SetGoodStep2; only Close reads it.
    /// </summary>
    private int step = -1;

    /// <summary>
    /// 1.동물 보상
    /// </summary>
    public void SetDataAnimalReward()
    {
        // SetForm runs with defaults (OK button, icon layout) before any content is written, so
        // the layout matches the texts below.
        SetForm();

        GameScene.Instance.SetText(Txt_Title, 100017);
        Util.SetText(Txt_Name, string.Empty);
        GameScene.Instance.SetText(Txt_Info, 400009);
        Img_Icon.sprite = Resources.Load("ui/btn_collect01", typeof(Sprite)) as Sprite;

        // The popup is reused across calls, so old handlers are removed first; without this one OK
        // click would run every handler added by earlier setups.
        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(() =>
        {
            Close();
            SoundManager.PlayBtnSound();
        });
    }

    /// <summary>
    /// 2.동물 해제
    /// </summary>
    public void SetDataAnimalOpen(Animal animal)
    {
        // The layout is switched even when animal is null and the method returns right after,
        // leaving the previous texts and icon in place.
        SetForm();

        if (animal == null)
            return;

        GameScene.Instance.SetText(Txt_Title, 400002);
        GameScene.Instance.SetText(Txt_Name, animal.Num);

        // 월드 맵 해제는 ""으로 
        if (animal.open_trigger1 == 22 || animal.open_trigger2 == 22)
            Util.SetText(Txt_Info, string.Format(EditText.Text(animal.open_str_id), string.Empty));
        else
            GameScene.Instance.SetText(Txt_Info, animal.open_str_id);

        Img_Icon.sprite = Resources.Load(animal.Icon, typeof(Sprite)) as Sprite;

        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(() =>
        {
            Close();
            SoundManager.PlayBtnSound();
        });
    }

    /// <summary>
    /// 3.유물
    /// </summary>
    public void SetDataArtifact(int num)
    {
        SetForm();

        GameScene.Instance.SetText(Txt_Title, 100015);
        // Table.Data_Artifact is indexed directly, so num must exist as a key in that table.
        Img_Icon.sprite = Resources.Load(Table.Data_Artifact[num].IconName, typeof(Sprite)) as Sprite;
        GameScene.Instance.SetText(Txt_Name, num);
        GameScene.Instance.SetText(Txt_Info, 100016);

        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(ClickArtifact);
    }

    /// <summary>
    /// 5.하트류
    /// </summary>
	public void SetDataHeart(BigInteger heart)
    {
        SetForm();

        GameScene.Instance.SetText(Txt_Title, 100017);
        UIControlManager.SetPriceIcon(Img_Icon, PRICE_TYPE.eHEART);
        // The BigInteger amount is shown through Public_Argument.GetBigIntStr rather than
        // ToString.
        Util.SetText(Txt_Name, Public_Argument.GetBigIntStr(heart));
        GameScene.Instance.SetText(Txt_Info, 100018);

        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(() =>
        {
            // The lambda captures this call's heart value; ClickHeart currently only closes the
            // popup.
            ClickHeart(heart);
        });
    }

	public void SetDataResetGem(int gem)
    {
        SetForm();

        GameScene.Instance.SetText(Txt_Title, 100017);
        Img_Icon.sprite = Resources.Load("ui/store_heart07", typeof(Sprite)) as Sprite;
        Util.SetText(Txt_Name, gem.ToString());
        GameScene.Instance.SetText(Txt_Info, 100234);

        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(() =>
        {
            Close();    // 여기에서 아무 함수도 호출하지 않도록 하는게 핵심
        });
    }

    /// <summary>
    /// 6.보석류 (무료)
    /// </summary>
    public void SetDataGem(int gem, int title = 100017, int info = 100019)
    {
        SetForm();

        GameScene.Instance.SetText(Txt_Title, title);
        UIControlManager.SetPriceIcon(Img_Icon, PRICE_TYPE.eGEM);
        Util.SetText(Txt_Name, gem.ToString());
        GameScene.Instance.SetText(Txt_Info, info);

        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(() =>
        {
            ClickGem(gem);
        });
    }

    /// <summary>
    /// 7.보석류 (과금)
    /// </summary>
    public void SetDataShop(string id)
    {
        // Each early exit below closes the popup before any text is set, so no partly filled shop
        // notice stays on screen.
        SetForm();

        if (GameScene.Instance == null || IapManager.Instance == null)
        {
            Close();
            return;
        }

        ShopGem shopItem = IapManager.Instance.GetShopGem(id);
        if (shopItem == null)
        {
            Close();
            return;
        }

        // A Num of 0 is treated as "no displayable item" and closes immediately; any other value
        // must be a key of Table.Data_ShopGem.
        int num = shopItem.Num;
        if (num == 0)
        {
            Close();    // 여기에서 아무 함수도 호출하지 않도록 하는게 핵심
            return;
        }

        GameScene.Instance.SetText(Txt_Title, 100017);
        Img_Icon.sprite = Resources.Load(Table.Data_ShopGem[num].IconName, typeof(Sprite)) as Sprite;
        GameScene.Instance.SetText(Txt_Name, num);
        GameScene.Instance.SetText(Txt_Info, 100020);

        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(() =>
        {
            ClickShop();
        });
    }

    /// <summary>
    /// 7.보석류 (복원-픽스의 지급과만 연결을 확인받고 싶고, 팝업에 일정 부분 이상이 들어가면 문제가 발생하기 때문에 보상을 건네주는 형태로 전환함)
    /// </summary>
    public void RestoreDataShop()
    {
        SetForm();

        // Always shows the Data_ShopGem entry with key 603, whatever was actually restored.
        int num = 603;

        GameScene.Instance.SetText(Txt_Title, 100017);
        Img_Icon.sprite = Resources.Load(Table.Data_ShopGem[num].IconName, typeof(Sprite)) as Sprite;
        GameScene.Instance.SetText(Txt_Name, num);
        GameScene.Instance.SetText(Txt_Info, 100021);

        Btn_OK.onClick.RemoveAllListeners();
        Btn_OK.onClick.AddListener(ClickShop);
    }

    /// <summary>
    /// 그냥 메시지만 출력하는 알림창 (OK버튼)
    /// </summary>
    public void SetNoticeOnBtnNoIcon(string title, string msg, Action action = null)
    {
        // OK button with the message-only layout: Txt_Msg is shown and the name, info and icon are
        // hidden.
        SetForm(false, false);

        Util.SetText(Txt_Title, title);
        Util.SetText(Txt_Msg, msg);

        // The callback is only stored in the inherited close_action field; this method never
        // invokes it.
        close_action = action;

        // 그냥 메시지만 출력하는 알림창 (OK버튼)
        if (Btn_OK != null)
        {
            Btn_OK.onClick.RemoveAllListeners();
            Btn_OK.onClick.AddListener(() =>
            {
                SoundManager.PlayBtnSound();
                Close();
            });
        }
    }

    /// <summary>
    /// 하나의 보상을 수령하는 알림창 (OK버튼)
    /// </summary>
    public void SetNoticeOneBtn(string title, string icon, string msg1, string msg2, Action action = null)
    {
        SetForm();

        Util.SetText(Txt_Title, title);
        // A null or empty icon path keeps whatever sprite the image already has.
        if (!string.IsNullOrEmpty(icon))
        {
            Img_Icon.sprite = Resources.Load(icon, typeof(Sprite)) as Sprite;
        }
        Util.SetText(Txt_Name, msg1);
        Util.SetText(Txt_Info, msg2);

        close_action = action;

        if (Btn_OK != null)
        {
            Btn_OK.onClick.RemoveAllListeners();
            Btn_OK.onClick.AddListener(() =>
            {
                SoundManager.PlayBtnSound();
                Close();
            });
        }
    }

    /// <summary>
    /// 예/아니요 선택하는 알림창 (YES NO 버튼)
    /// </summary>
    public void SetNoticeTwoBtnNoIcon(string title, string msg, Action<bool> action = null, int btn_y = 100149, int btn_n = 100150)
    {
        // Yes/No buttons with the message-only layout.
        SetForm(true, false);

        Util.SetText(Txt_Title, title);
        Util.SetText(Txt_Msg, msg);

        // The button labels come from text ids, so callers can replace the default yes/no captions
        // through btn_y and btn_n.
        Util.Find_N_SetText(Btn_Yes.transform, "Btn_Text", EditText.Text(btn_y));
        Util.Find_N_SetText(Btn_No.transform, "Btn_Text", EditText.Text(btn_n));

        Btn_Yes.onClick.RemoveAllListeners();
        Btn_No.onClick.RemoveAllListeners();
        Btn_Yes.onClick.AddListener(() =>
        {
            SoundManager.PlayBtnSound();
            // The callback runs before Close, receiving true for Yes and false for No; a null
            // action just closes.
            action?.Invoke(true);
            Close();
        });
        Btn_No.onClick.AddListener(() =>
        {
            SoundManager.PlayBtnSound();
            action?.Invoke(false);
            Close();
        });
    }


    public void SetGoodStep1()
    {
        OnlineLogger.EventLog("Good_Popup");

        // step 0 tells Close to reset GOOD if this first stage is dismissed by any path.
        step = 0;
        GameScene.Instance.GOOD = true;
        // Yes/No buttons, but still with the icon layout, unlike the message-only second stage.
        SetForm(true);

        Img_Icon.sprite = Resources.Load("ui/btn_facejoy", typeof(Sprite)) as Sprite;
        Util.SetText(Txt_Title, EditText.Text(100227));
        GameScene.Instance.SetText(Txt_Info, 100256);
        Txt_Name.text = string.Empty;

        Util.Find_N_SetText(Btn_Yes.transform, "Btn_Text", EditText.Text(100149));
        Util.Find_N_SetText(Btn_No.transform, "Btn_Text", EditText.Text(100150));
        Btn_Yes.onClick.RemoveAllListeners();
        Btn_No.onClick.RemoveAllListeners();

        Btn_Yes.onClick.AddListener(() =>
        {
            SoundManager.PlayBtnSound();
            // Yes moves to stage two in place; the popup stays open and step becomes 1.
            SetGoodStep2();
        });
        Btn_No.onClick.AddListener(() =>
        {
            SoundManager.PlayBtnSound();
            Close();
        });
    }
    public void SetGoodStep2()
    {
        step = 1;

        SetForm(true, false);
        GameScene.Instance.SetText(Txt_Msg, 100257);
        Util.SetText(Txt_Title, EditText.Text(100227));

        Util.Find_N_SetText(Btn_Yes.transform, "Btn_Text", EditText.Text(100149));
        Util.Find_N_SetText(Btn_No.transform, "Btn_Text", EditText.Text(100150));
        Btn_Yes.onClick.RemoveAllListeners();
        Btn_No.onClick.RemoveAllListeners();

        // Yes grants GOOD_GEM gems, then reuses this popup as a gem reward notice with its own
        // title and info ids. step stays 1, so the later OK close does not touch GOOD, which is
        // cleared here instead.
        Btn_Yes.onClick.AddListener(() =>
        {
            SoundManager.PlayBtnSound();
            GameScene.Instance.AddMoney(PRICE_TYPE.eGEM, Public_Argument.GET.GOOD_GEM, Public_Argument.GET.GOOD_GEM);
            SetDataGem(Public_Argument.GET.GOOD_GEM, 100227, 100258);

            GameScene.Instance.GOOD = false;
            OnlineLogger.EventLog("Good_Ok");
            OnlineLogger.EventEarnMoney(GameScene.GetLogCurrency(PRICE_TYPE.eGEM), "good", Public_Argument.GET.GOOD_GEM.ToString(), "0");
        });
        Btn_No.onClick.AddListener(() =>
        {
            SoundManager.PlayBtnSound();
            // At step 1 Close leaves GOOD unchanged; only the Yes handler above sets it to false.
            Close();
        });
    }



    // 하나의 보상을 수령하는 알림창 하단 함수들
    public void ClickHeart(BigInteger heart)
    {
        Close();
    }
    public void ClickGem(int gem)
    {
        Close();
    }
    public void ClickArtifact()
    {
        Close();
    }
    public void ClickShop()
    {
        Close();
    }

    /// <summary>
    /// 컴포넌트 할당용 오픈
    /// </summary>
    public override void Open()
    {
        // step resets before base.Open, so a reopened popup never treats its first Close as
        // leaving the Good flow.
        step = -1;

        base.Open();

        // Inspector-assigned references are kept; only null ones are looked up by child path under
        // TR, once base.Open has run.
        if (Btn_OK == null) { Btn_OK = Util.Find_N_Get<Button>(TR, "Info/Btn_Notice_ok"); }
        if (Btn_Yes == null) { Btn_Yes = Util.Find_N_Get<Button>(TR, "Info/Btn_Yes"); }
        if (Btn_No == null) { Btn_No = Util.Find_N_Get<Button>(TR, "Info/Btn_No"); }
        if (Txt_Msg == null) { Txt_Msg = Util.Find_N_Get<Text>(TR, "Info/Text_Msg"); }
        if (Txt_Name == null) { Txt_Name = Util.Find_N_Get<Text>(TR, "Info/Text_Name"); }
        if (Txt_Info == null) { Txt_Info = Util.Find_N_Get<Text>(TR, "Info/Text_Info"); }
        if (Img_Icon == null) { Img_Icon = Util.Find_N_Get<Image>(TR, "Info/Img_Icon"); }
        if (Txt_Title == null) { Txt_Title = Util.Find_N_Get<Text>(TR, "Title/Text"); }
    }
    public override void Close(bool absolute = false)
    {
        base.Close(absolute);

        // Only closing at the Good popup's first stage clears GameScene.Instance.GOOD.
        if (step == 0)
        {
            GameScene.Instance.GOOD = false;
        }
    }

    /// <summary>
    /// yesNo picks between the single OK button and the Yes/No pair; icons picks between the
    /// name/info/icon group and the single message text. Example: SetForm(true, false) shows Yes,
    /// No and Txt_Msg and hides the rest.
    /// </summary>
    public void SetForm(bool yesNo = false, bool icons = true)
    {
        if (Btn_OK != null) { Btn_OK.gameObject.SetActive(!yesNo); }
        if (Btn_Yes != null) { Btn_Yes.gameObject.SetActive(yesNo); }
        if (Btn_No != null) { Btn_No.gameObject.SetActive(yesNo); }

        if (Txt_Msg != null) { Txt_Msg.gameObject.SetActive(!icons); }
        if (Txt_Name != null) { Txt_Name.gameObject.SetActive(icons); }
        if (Txt_Info != null) { Txt_Info.gameObject.SetActive(icons); }
        if (Img_Icon != null) { Img_Icon.gameObject.SetActive(icons); }
    }
}
