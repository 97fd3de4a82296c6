// Stand-in for Google Mobile Ads for Unity (GoogleMobileAds.Api): loaded ads are ready at once; showing prints and raises the ad's events on later frames.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("Ads: initialised " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// Both builder calls ignore their arguments, so the built request carries no extras or
            /// test devices, unlike the SDK.
            /// </summary>
            public Builder AddExtra(string key, string value) => this;
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize { Height = 50 };

        public int Height { get; private set; }
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; internal set; }
        public double Amount { get; internal set; }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// Loading succeeds at once and raises no event; in the SDK it loads over the network and
        /// can fail.
        /// </summary>
        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Destroy() => loaded = false;

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Debug.Log("Ads: interstitial shown " + adUnitId);
                Engine.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
            }
        }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>
        /// The request and ad unit id are ignored and OnAdFailedToLoad is never raised, so every
        /// load succeeds.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            Engine.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log("Ads: rewarded video shown");
            Steps(0, () => OnAdOpening?.Invoke(this, EventArgs.Empty), () => OnAdStarted?.Invoke(this, EventArgs.Empty),
                () => OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 }), () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        // One step a frame, from the next frame on.
        static void Steps(int i, params Action[] steps) => Engine.Later(() =>
        {
            if (i + 1 < steps.Length)
            {
                Steps(i + 1, steps);
            }
            steps[i]();
        });

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Setup() => Engine.OnReset += () => Instance = new RewardBasedVideoAd();
    }

    public class BannerView
    {
        readonly string adUnitId;
        string place;
        bool destroyed;

        /// <summary>
        /// adSize is ignored; the banner only logs and keeps its placement.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : this(adUnitId, position.ToString())
        {
        }

        public BannerView(string adUnitId, AdSize adSize, int x, int y) : this(adUnitId, x + "," + y)
        {
        }

        BannerView(string adUnitId, string place)
        {
            this.adUnitId = adUnitId;
            this.place = place;
        }

        public bool IsShown { get; private set; }

        public void LoadAd(AdRequest request) => Set(true);
        public void Show() => Set(true);
        public void Hide() => Set(false);

        public void Destroy()
        {
            Set(false);
            destroyed = true;
        }

        public void SetPosition(AdPosition adPosition) => SetPosition(adPosition.ToString());
        public void SetPosition(int x, int y) => SetPosition(x + "," + y);

        void SetPosition(string where)
        {
            place = where;
            Set(IsShown);
        }

        void Set(bool shown)
        {
            if (!destroyed)
            {
                IsShown = shown;
                Debug.Log($"Ads: banner {adUnitId} {(shown ? "shown" : "hidden")} at {place}");
            }
        }
    }
}
