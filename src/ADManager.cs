/*
 * Runs ironSource rewarded videos and interstitials and a Tapjoy offer wall from one scene object,
 * which other code reaches through the static GET. The first Update starts both SDKs and attaches
 * the handlers. SDK callbacks then set the rewarded, interstitial and offerwall flags, and the
 * Is...Able checks combine those flags with each SDK's own readiness. A caller's callback is
 * stored when a rewarded video starts, or set on interstitialAction before an interstitial. It is
 * invoked at most once, when the matching SDK event arrives, and then cleared. Once Tapjoy
 * connects, the offer wall placement is created, and currency earned there is added as gems.
 */
using UnityEngine;
using System;
using TapjoyUnity;


public class ADManager : MonoBehaviour
{
    /// <summary>
    /// ShowRewardedVideo passes each member's name to ironSource as the placement name, so renaming
    /// a member changes which placement is requested.
    /// </summary>
    public enum eAD_TYPE
    {
        DefaultRewardedVideo = 1,
        GemReward,
        RestReward,
        DailyReward,
        TreasureReward,
        MusicReward,
        Count
    }

    public enum eINTERSTITIAL_TYPE
    {
        DailyReward = 0,
        QuestReward,
        Count
    }

    /// <summary>
    /// Tapjoy placement name created on connect; every placement callback compares against it to
    /// pick out the offer wall.
    /// </summary>
    public const string OFFERWALL = "DefaultOfferWall";
    static ADManager _get = null;
    public static ADManager GET { get { return _get; } }

    void Awake()
    {
        // GET stays null until some instance's Awake runs, and the last instance to wake replaces
        // any earlier one.
        _get = this;
    }

    /// <summary>
    /// One-shot listener for the next interstitial. It gets true on a reward event and false on
    /// close or show failure. If the reward comes first, the later close finds it null and does
    /// nothing.
    /// </summary>
    public Action<bool> interstitialAction = null;
    /// <summary>
    /// Set when ironSource reports an interstitial loaded and cleared as soon as one is shown, so
    /// IsInterstitialAble stays false until the next ready event.
    /// </summary>
    bool interstitial = false;

    /// <summary>
    /// Gate for IsRewardAble: ShowRewardedVideo clears it, and almost every rewarded-video callback
    /// sets it back.
    /// </summary>
    bool rewarded = false;
    /// <summary>
    /// Gate for ShowOfferwall: the Tapjoy placement callbacks set it, and showing content clears
    /// it.
    /// </summary>
    bool offerwall = false;
    public int rewaded_count = 0;
    public int offerwall_opend = 0;
    public int offerwall_rewarded = 0;
    TJPlacement tapjoyOfferwall = null;

    /// <summary>
    /// Callback for the video in progress; it receives the placement name on reward.
    /// </summary>
    Action<string> rewarded_action = null;

    bool init = false;

    void Update()
    {
        // SDK setup waits for the first Update and runs only once. OnApplicationPause checks the
        // same init flag, so it never reaches ironSource before setup.
        if (init) return;

        init = true;
        InitIron();
    }

    public void ShowRewardedVideo(eAD_TYPE type, Action<string> action)
    {
        // When no video can be shown, action is dropped and never invoked.
        if (!IsRewardAble())
            return;

        // Any earlier pending callback is replaced, so only the latest caller hears about the
        // reward.
        rewarded_action = null;
        rewarded = false;
        rewarded_action = action;

        OnlineLogger.EventADShow(type.ToString(), GET.rewaded_count);
        IronSource.Agent.showRewardedVideo(type.ToString());
    }

    void InitIron()
    {
        IronSourceConfig.Instance.setClientSideCallbacks(true);
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.OFFERWALL);
        IronSource.Agent.validateIntegration();

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;

        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdRewardedEvent += InterstitialAdRewardedEvent;

        // Loads the first interstitial; later loads are requested from InterstitialAdClosedEvent.
        IronSource.Agent.loadInterstitial();

        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;

        Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;

        // HandleConnectSuccess creates the offer wall placement, so tapjoyOfferwall stays null
        // until Tapjoy connects.
        if (!Tapjoy.IsConnected)
            Tapjoy.Connect();

        // Opens the rewarded gate at once; IsRewardAble still needs ironSource to report a video
        // available.
        rewarded = true;
        offerwall = false;
    }

    #region 보상형 광고 callback
    void RewardedVideoAdOpenedEvent()
    {
    }

    void RewardedVideoAdClosedEvent()
    {
        rewarded = true;
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        rewarded = true;
    }

    void RewardedVideoAdStartedEvent()
    {
        rewarded = true;
    }

    void RewardedVideoAdEndedEvent()
    {
        rewarded = true;
    }

    /// <summary>
    /// The stored action runs only here. A failed show, or a close without a reward, leaves it
    /// pending until the next ShowRewardedVideo replaces it.
    /// </summary>
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        if (rewarded_action != null)
            rewarded_action.Invoke(placement.getPlacementName());
        rewarded_action = null;
        rewarded = true;
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        rewarded = true;
    }

    void RewardedVideoAdClickedEvent(IronSourcePlacement ssp)
    {
        rewarded = true;
    }

    public bool IsRewardAble()
    {
        return rewarded && IronSource.Agent.isRewardedVideoAvailable();
    }
    #endregion

    #region 전면 광고 callback
    /// <summary>
    /// Requests the next interstitial before reporting false to any listener still waiting.
    /// </summary>
    void InterstitialAdClosedEvent()
    {
        IronSource.Agent.loadInterstitial();
        DoInterstitialAction(false);
    }

    void InterstitialAdReadyEvent()
    {
        interstitial = true;
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
    }

    void InterstitialAdShowSucceededEvent()
    {
    }

    void InterstitialAdShowFailEvent(IronSourceError error)
    {
        DoInterstitialAction(false);
    }

    void InterstitialAdClickedEvent()
    {
    }

    void InterstitialAdOpenedEvent()
    {
    }

    void InterstitialAdRewardedEvent()
    {
        DoInterstitialAction(true);
    }

    /// <summary>
    /// Clears the listener after invoking it, so one ad never reports twice even when several
    /// events follow it.
    /// </summary>
    void DoInterstitialAction(bool suc)
    {
        if (interstitialAction == null)
            return;

        interstitialAction.Invoke(suc);
        interstitialAction = null;
    }

    public bool IsInterstitialAble()
    {
        return interstitial && IronSource.Agent.isInterstitialReady();
    }

    public void ShowInterstitialAD(string placement)
    {
        // Both overloads clear the ready flag before showing; the overload without a placement
        // shows ironSource's default placement.
        if (!IsInterstitialAble())
            return;

        interstitial = false;
        IronSource.Agent.showInterstitial(placement);
    }

    public void ShowInterstitialAD()
    {
        if (!IsInterstitialAble())
            return;

        interstitial = false;
        IronSource.Agent.showInterstitial();
    }
    #endregion

    void OnApplicationPause(bool isPaused)
    {
        if (!init)
            return;

        IronSource.Agent.onApplicationPause(isPaused);

        // On resume, and only once the offer wall placement exists, asks Tapjoy for the currency
        // balance.
        if (!isPaused && tapjoyOfferwall != null)
        {
            Tapjoy.GetCurrencyBalance();
        }
    }

    public void GetOfferwallCredits()
    {
        IronSource.Agent.getOfferwallCredits();
    }

    /// <summary>
    /// Unlike ShowOfferwall, this does not check the offerwall flag.
    /// </summary>
    public bool IsOfferwallAble()
    {
        return tapjoyOfferwall != null && tapjoyOfferwall.IsContentAvailable() && tapjoyOfferwall.IsContentReady();
    }

    public void ShowOfferwall()
    {
        if (tapjoyOfferwall == null)
            return;

        if (!offerwall)
            return;

        // Shows ready content and closes the gate. Otherwise it requests content again, and the
        // placement callbacks reopen the gate.
        if (tapjoyOfferwall.IsContentAvailable() && tapjoyOfferwall.IsContentReady())
        {
            tapjoyOfferwall.ShowContent();
            offerwall = false;
        }
        else
            tapjoyOfferwall.RequestContent();
    }

    public void HandleConnectSuccess()
    {
        // Requesting content here is what later fires the request and ready callbacks that set
        // offerwall.
        tapjoyOfferwall = TJPlacement.CreatePlacement(OFFERWALL);
        tapjoyOfferwall.RequestContent();
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        // Opens the gate only when content is both available and ready. If the menu is open on the
        // Shop tab, it also refreshes the button states.
        if (placement.IsContentAvailable() && placement.IsContentReady())
        {
            if (placement.GetName() == OFFERWALL)
            {
                offerwall = true;

                if (UIControlManager.Instance.IS_MENU && PanelMenu.CUR_TAB == MenuIndex.Shop)
                {
                    UIControlManager.Instance.CheckBtnInteractable();
                }
            }
        }
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        if (tapjoyOfferwall != null && placement.GetName() == OFFERWALL)
        {
            // A failure also opens the gate, so the next ShowOfferwall gets past it and, with no
            // ready content, issues a fresh request.
            offerwall = true;
        }
    }

    public void HandlePlacementContentReady(TJPlacement placement)
    {
        if (placement.IsContentAvailable())
        {
            if (tapjoyOfferwall != null && placement.GetName() == OFFERWALL)
            {
                offerwall = true;

                if (UIControlManager.Instance.IS_MENU && PanelMenu.CUR_TAB == MenuIndex.Shop)
                {
                    UIControlManager.Instance.CheckBtnInteractable();
                }
            }
        }
    }


    public void HandlePlacementContentShow(TJPlacement placement)
    {
        if (tapjoyOfferwall != null && placement.GetName() == OFFERWALL)
        {
            offerwall = true;
        }
    }

    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        if (tapjoyOfferwall != null && placement.GetName() == OFFERWALL)
        {
            // After the wall closes, new content is requested only when none is still available.
            if (!tapjoyOfferwall.IsContentAvailable())
                tapjoyOfferwall.RequestContent();
        }
    }

    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        // Completes the request without granting anything.
        request.Completed();
    }

    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        request.Completed();
    }

    public void HandleAwardCurrencyResponse(string currencyName, int balance)
    {
    }

    public void HandleAwardCurrencyResponseFailure(string error)
    {
    }

    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
    }

    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
    }

    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
    }

    public void HandleSpendCurrencyResponseFailure(string error)
    {
    }

    public void HandleEarnedCurrency(string currencyName, int amount)
    {
        // The default alert is shown on every earned-currency event, but gems are credited only
        // for positive amounts. For example, 50 adds 50 gems as a BigInteger, while 0 adds
        // nothing.
        Tapjoy.ShowDefaultEarnedCurrencyAlert();

        if (amount > 0)
            CalcSystem.Instance.AddGem(new ScottGarland.BigInteger(amount));
    }


}
