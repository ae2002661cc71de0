// Stand-in for the Tapjoy SDK (no offer server here): connecting succeeds, a placement requests, shows and is dismissed, and no currency is ever earned. Callbacks arrive one per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        static bool connected;

        public static event Action OnConnectSuccess;
        public static event Action<string, int> OnEarnedCurrency;
        public static event Action<string, int> OnAwardCurrencyResponse;
        public static event Action<string> OnAwardCurrencyResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;

        // The connection lives with the SDK's callback object, that is for the whole run (it is kept on scene loads);
        // a player reset drops it, as a new start of the app would.
        public static bool IsConnected { get { return connected && pump != null; } }

        public static void Connect()
        {
            Post(() =>
            {
                connected = true;
                if (OnConnectSuccess != null)
                    OnConnectSuccess();
            });
        }

        public static void GetCurrencyBalance()
        {
            Post(() =>
            {
                if (OnGetCurrencyBalanceResponse != null)
                    OnGetCurrencyBalanceResponse("currency", 0);
            });
        }

        public static void ShowDefaultEarnedCurrencyAlert()
        {
        }

        public static void TrackEvent(string name, long value)
        {
        }

        public static void TrackPurchase(string productId, string currencyCode, double productPrice)
        {
        }

        // Callbacks are queued and delivered one per frame by a hidden object, as the SDK calls back later.
        static readonly Queue<Action> pending = new Queue<Action>();
        static Pump pump;

        internal static void Post(Action callback)
        {
            if (pump == null)
            {
                // A new start: callbacks left from a dropped run are not delivered.
                pending.Clear();
                GameObject go = new GameObject("TapjoyEvents");
                UnityEngine.Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<Pump>();
            }

            pending.Enqueue(callback);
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

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        readonly string name;
        bool contentAvailable;
        bool contentReady;

        TJPlacement(string name)
        {
            this.name = name;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public string GetName()
        {
            return name;
        }

        public bool IsContentAvailable()
        {
            return contentAvailable;
        }

        public bool IsContentReady()
        {
            return contentReady;
        }

        public void RequestContent()
        {
            Tapjoy.Post(() =>
            {
                contentAvailable = true;
                if (OnRequestSuccess != null)
                    OnRequestSuccess(this);
            });
            Tapjoy.Post(() =>
            {
                contentReady = true;
                if (OnContentReady != null)
                    OnContentReady(this);
            });
        }

        public void ShowContent()
        {
            if (!contentReady)
                return;

            // Showing uses up the content; it must be requested again.
            contentAvailable = false;
            contentReady = false;
            Console.WriteLine("Tapjoy: placement " + name + " shown");
            Tapjoy.Post(() =>
            {
                if (OnContentShow != null)
                    OnContentShow(this);
            });
            Tapjoy.Post(() =>
            {
                Console.WriteLine("Tapjoy: placement " + name + " dismissed");
                if (OnContentDismiss != null)
                    OnContentDismiss(this);
            });
        }
    }

    public class TJActionRequest
    {
        public void Completed()
        {
        }
    }
}
