// Stand-in for the ironSource ads SDK (no ad network here): a shown rewarded video or interstitial plays out by firing its events in order, one per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    static readonly IronSource agent = new IronSource();

    public static IronSource Agent { get { return agent; } }

    bool rewardedVideoUnit;
    bool interstitialUnit;
    bool interstitialLoaded;

    public void init(string appKey, params string[] adUnits)
    {
        rewardedVideoUnit = Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
        interstitialUnit = Array.IndexOf(adUnits, IronSourceAdUnits.INTERSTITIAL) >= 0;

        // Rewarded video becomes available the frame after init and stays available for the whole
        // run, even while one plays. The SDK reports availability as ads load and are used up.
        if (rewardedVideoUnit)
            IronSourceEvents.Post(() => IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(true));
    }

    public void validateIntegration()
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideoUnit;
    }

    /// <summary>
    /// The video plays out even when no rewarded video unit was initialised, and the reward always
    /// comes before the ended and closed events. The SDK raises the show-failed event when no ad is
    /// ready and does not promise that order.
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        IronSourcePlacement placement = new IronSourcePlacement(placementName);
        IronSourceEvents.Post(IronSourceEvents.RaiseRewardedVideoAdOpened);
        IronSourceEvents.Post(IronSourceEvents.RaiseRewardedVideoAdStarted);
        IronSourceEvents.Post(() => IronSourceEvents.RaiseRewardedVideoAdRewarded(placement));
        IronSourceEvents.Post(IronSourceEvents.RaiseRewardedVideoAdEnded);
        IronSourceEvents.Post(IronSourceEvents.RaiseRewardedVideoAdClosed);
    }

    public void loadInterstitial()
    {
        // Without an interstitial unit nothing is posted, where the SDK would raise the
        // load-failed event.
        if (!interstitialUnit)
            return;

        IronSourceEvents.Post(() =>
        {
            interstitialLoaded = true;
            IronSourceEvents.RaiseInterstitialAdReady();
        });
    }

    public bool isInterstitialReady()
    {
        return interstitialLoaded;
    }

    public void showInterstitial()
    {
        showInterstitial(null);
    }

    public void showInterstitial(string placementName)
    {
        // Showing uses up the loaded ad; the next one must be loaded again.
        interstitialLoaded = false;
        // The ad plays out even when none was loaded; the SDK raises the show-failed event
        // instead.
        IronSourceEvents.Post(IronSourceEvents.RaiseInterstitialAdOpened);
        IronSourceEvents.Post(IronSourceEvents.RaiseInterstitialAdShowSucceeded);
        IronSourceEvents.Post(IronSourceEvents.RaiseInterstitialAdClosed);
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    public void getOfferwallCredits()
    {
    }
}

public class IronSourceConfig
{
    static readonly IronSourceConfig instance = new IronSourceConfig();

    public static IronSourceConfig Instance { get { return instance; } }

    public void setClientSideCallbacks(bool status)
    {
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string OFFERWALL = "offerwall";
}

public class IronSourcePlacement
{
    readonly string placementName;

    public IronSourcePlacement(string placementName)
    {
        this.placementName = placementName;
    }

    public string getPlacementName()
    {
        return placementName;
    }
}

public class IronSourceError
{
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onInterstitialAdRewardedEvent;

    internal static void RaiseRewardedVideoAdOpened() { if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent(); }
    internal static void RaiseRewardedVideoAdClosed() { if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent(); }
    internal static void RaiseRewardedVideoAvailabilityChanged(bool available) { if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available); }
    internal static void RaiseRewardedVideoAdStarted() { if (onRewardedVideoAdStartedEvent != null) onRewardedVideoAdStartedEvent(); }
    internal static void RaiseRewardedVideoAdEnded() { if (onRewardedVideoAdEndedEvent != null) onRewardedVideoAdEndedEvent(); }
    internal static void RaiseRewardedVideoAdRewarded(IronSourcePlacement placement) { if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement); }
    internal static void RaiseInterstitialAdReady() { if (onInterstitialAdReadyEvent != null) onInterstitialAdReadyEvent(); }
    internal static void RaiseInterstitialAdShowSucceeded() { if (onInterstitialAdShowSucceededEvent != null) onInterstitialAdShowSucceededEvent(); }
    internal static void RaiseInterstitialAdOpened() { if (onInterstitialAdOpenedEvent != null) onInterstitialAdOpenedEvent(); }
    internal static void RaiseInterstitialAdClosed() { if (onInterstitialAdClosedEvent != null) onInterstitialAdClosedEvent(); }

    // SDK callbacks arrive on later frames: queued here and delivered one per frame by a hidden object.
    static readonly Queue<Action> pending = new Queue<Action>();
    static Pump pump;

    internal static void Post(Action callback)
    {
        pending.Enqueue(callback);

        if (pump == null)
        {
            GameObject go = new GameObject("IronSourceEvents");
            UnityEngine.Object.DontDestroyOnLoad(go);
            pump = go.AddComponent<Pump>();
        }
    }

    sealed class Pump : MonoBehaviour
    {
        void Update()
        {
            if (pending.Count > 0)
                pending.Dequeue()();
        }
    }
}
