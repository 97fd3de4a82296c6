/*
 * Wraps the Google Mobile Ads SDK for one interstitial, one bottom banner and the shared
 * rewarded-video singleton. Interstitial and banner requests use the stored consent flag and add
 * the npa extra when consent was not given; every request lists the same test devices. The
 * interstitial is reloaded right after each show attempt, and the rewarded video is requested
 * again when it closes, so each kind keeps an ad loading. Banner placement depends on IsNotch.
 * Normally the banner is anchored at the bottom. When the screen height and system height differ,
 * it is placed at coordinates converted from pixels to dp.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using System;

public class AdmobController : BaseAdController
{
    public delegate void AdCallBack();

    /// <summary>
    /// Replaced on every LoadFullAds call, so IsFullAdsLoaded always checks the newest
    /// interstitial.
    /// </summary>
    private InterstitialAd ad;
    private BannerView bannerView; 
    
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set only when a rewarded video actually starts, and invoked by the rewarded event.
    /// </summary>
    private AdCallBack adCallBack;
    private Action skipCallback;

    /// <summary>
    /// Starts as false, which makes interstitial and banner requests non-personalised until
    /// SetConsent(true) is called.
    /// </summary>
    private bool isAcceptConsent = false;
    
    Action closeCallback;

    public void SetConsent(bool isAcceptConsent)
    {
        this.isAcceptConsent = isAcceptConsent;
    }

    public void InitAdmob()
    {
        string appId = "YOUR_ADMOB_APP_ID"; 
        // Call this only once. It subscribes handlers to the shared singleton, and a second call
        // would attach every handler twice.
        MobileAds.Initialize(appId);

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // Starts the first rewarded load after the handlers are attached, so the load events are
        // handled.
        RequestRewardBasedVideo();
    }
    public void LoadFullAds()
    {
        string adId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        if (ad != null)
        {
            ad.Destroy();
        }
        ad = new InterstitialAd(adId);
        ad.OnAdClosed += HandleOnAdClosed;

        AdRequest request;

        if (isAcceptConsent == false)
        {
            // npa=1 asks for non-personalised ads when consent was not given.
            request = new AdRequest.Builder()
                .AddExtra("npa", "1")
                .AddTestDevice("D7F49715B8F4C0B8D3E0F3749BB79E0B")
                .AddTestDevice("92AEF60D78D90BDCA119D45858709B8C")
                .AddTestDevice("FC3201A5D0AC9A89C55FCF6646A08CFB")
                .Build();
        }
        else
        {
            request = new AdRequest.Builder()
                .AddTestDevice("D7F49715B8F4C0B8D3E0F3749BB79E0B")
                .AddTestDevice("92AEF60D78D90BDCA119D45858709B8C")
                .AddTestDevice("FC3201A5D0AC9A89C55FCF6646A08CFB")
                .Build();
        }

        ad.LoadAd(request);
    }

    public override void ShowFullAds(Action closeCallback)
    {
        base.ShowFullAds(closeCallback);
        // Stored before showing so HandleOnAdClosed can reach it. When nothing is loaded, the
        // callback runs at once instead.
        this.closeCallback = closeCallback;
        if (IsFullAdsLoaded())
        {
            ad.Show();
            // The ad on screen is destroyed when it closes, not by the next load.
            ad = null;
        }
        else
        {
            if (closeCallback != null)
            {
                closeCallback();
            }
        }
        // Starts the next load straight after showing, destroying an ad that was not shown. The ad on
        // screen keeps its own close subscription, so closeCallback still fires when it closes.
        LoadFullAds();
    }
    public override bool IsFullAdsLoaded()
    {
        if (ad == null) return false;
        return ad.IsLoaded();
    }


    private void HandleOnAdClosed(object sender, EventArgs args)
    {
        ((InterstitialAd)sender).Destroy();
        if (closeCallback != null)
        {
            closeCallback();
        }
    }

    public void LoadBannerBot()
    {
        string adId = "YOUR_BANNER_AD_UNIT_ID";
        DestroyBanner();

        if (!IsNotch())
        {
            bannerView = new BannerView(adId, AdSize.Banner, AdPosition.Bottom);
        }
        else
        {
            // On a 320 dpi screen the divisor is 2. Screen.height 2000 px becomes 1000 dp, and the
            // banner's top lies one banner height above it, at y 950 dp.
            int height = Mathf.RoundToInt(ConvertPixelsToDP(Screen.height)) - AdSize.Banner.Height;
            int x = (int)ConvertPixelsToDP(MainController.GameUIController.BannerBottomView.transform.position.x);

            Debug.Log("Banner Bottom Position: " + x + " - " + height);
            bannerView = new BannerView(adId, AdSize.Banner, x, height);

            Debug.Log("=====> System Height: " + Display.main.systemHeight + " - " + Screen.height);
        }

        AdRequest request;

        if (isAcceptConsent == false)
        {
            request = new AdRequest.Builder()
                .AddExtra("npa", "1")
                .AddTestDevice("D7F49715B8F4C0B8D3E0F3749BB79E0B")
                .AddTestDevice("92AEF60D78D90BDCA119D45858709B8C")
                .AddTestDevice("FC3201A5D0AC9A89C55FCF6646A08CFB")
                .Build();
        }
        else
        {
            request = new AdRequest.Builder()
                .AddTestDevice("D7F49715B8F4C0B8D3E0F3749BB79E0B")
                .AddTestDevice("92AEF60D78D90BDCA119D45858709B8C")
                .AddTestDevice("FC3201A5D0AC9A89C55FCF6646A08CFB")
                .Build();
        }

        bannerView.LoadAd(request);
        Debug.Log("Load banner zalteren");
        // The banner starts hidden, and a separate ShowBanner call reveals it.
        HideBanner();
    }
    float ConvertPixelsToDP(float pixels)
    {
        // Divides by dpi/160, so 160 dpi is one pixel per dp and 480 px at 480 dpi becomes 160 dp.
        return pixels / (Screen.dpi / 160f);
    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            // In the notched layout the banner is destroyed instead of hidden.
            if(!IsNotch())
                bannerView.Hide();
            else
            {
                DestroyBanner();
            }
        }
    }
    public void ShowBanner()
    {
        if (bannerView != null)
        {
            bannerView.Show();
        }
        else
        {
            // With no banner yet, this builds and loads one using the same placement rules as
            // LoadBannerBot, without hiding it afterwards.
            CreateNewRequest();
        }
    }


    public void DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }
    public void CreateNewRequest()
    {
        string adId = "YOUR_BANNER_AD_UNIT_ID";
        if (!IsNotch())
        {
            bannerView = new BannerView(adId, AdSize.Banner, AdPosition.Bottom);
        }
        else
        {
            int x = (int)ConvertPixelsToDP(MainController.GameUIController.BannerBottomView.transform.position.x);
            int height = Mathf.RoundToInt(ConvertPixelsToDP(Screen.height)) - AdSize.Banner.Height;
            bannerView = new BannerView(adId, AdSize.Banner, x, height);
        }

        AdRequest request;

        if (isAcceptConsent == false)
        {
            request = new AdRequest.Builder()
                .AddExtra("npa", "1")
                .AddTestDevice("D7F49715B8F4C0B8D3E0F3749BB79E0B")
                .AddTestDevice("92AEF60D78D90BDCA119D45858709B8C")
                .AddTestDevice("FC3201A5D0AC9A89C55FCF6646A08CFB")
                .Build();
        }
        else
        {
            request = new AdRequest.Builder()
                .AddTestDevice("D7F49715B8F4C0B8D3E0F3749BB79E0B")
                .AddTestDevice("92AEF60D78D90BDCA119D45858709B8C")
                .AddTestDevice("FC3201A5D0AC9A89C55FCF6646A08CFB")
                .Build();
        }
        bannerView.LoadAd(request);
    }

    public void ResetPositionBottom()
    {
        if (bannerView != null)
        {
            if (!IsNotch())
            {
                bannerView.SetPosition(AdPosition.Bottom);
            }
            else
            {
                int height = Mathf.RoundToInt(ConvertPixelsToDP(Screen.height)) - AdSize.Banner.Height;
                // Rounds x here, while LoadBannerBot and CreateNewRequest truncate with a cast, so
                // 10.6 dp becomes 11 here and 10 there.
                int x = Mathf.RoundToInt(ConvertPixelsToDP(MainController.GameUIController.BannerBottomView.transform.position.x));
                bannerView.SetPosition(x, height);
            }
        }
    }


    /// <summary>
    /// If no video is loaded, nothing is shown and neither callback is stored.
    /// </summary>
    public void ShowRewardAds(AdCallBack callback, Action skipRewardCallback = null)
    {
        Debug.Log("Show reward base video " + rewardBasedVideo.IsLoaded());
        
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            // adCallBack fires from HandleRewardBasedVideoRewarded. skipCallback is stored but
            // never invoked in this class.
            adCallBack = callback;
            skipCallback = skipRewardCallback;
        }
    }

    private void RequestRewardBasedVideo()
    {
        string adId = "YOUR_REWARDED_AD_UNIT_ID";

        // Rewarded requests never carry the npa extra, whatever the consent flag says.
        AdRequest request = new AdRequest.Builder()
                .AddTestDevice("D7F49715B8F4C0B8D3E0F3749BB79E0B")
                .AddTestDevice("92AEF60D78D90BDCA119D45858709B8C")
                .AddTestDevice("FC3201A5D0AC9A89C55FCF6646A08CFB")
                .Build();
        rewardBasedVideo.LoadAd(request, adId);
        Debug.Log("======> Reques Reward Admob");
    }

    #region Reward Ad Callbacks
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // Requests the next video as soon as one closes, whether or not it was rewarded.
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);

        // Calls the callback saved by ShowRewardAds; the reward type and amount are only logged.
        adCallBack();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    public bool IsRewardAdsLoaded()
    {
        Debug.Log("====> Admob Reward Ads Loaded: " + rewardBasedVideo.IsLoaded());
        if (rewardBasedVideo == null) return false;
        return rewardBasedVideo.IsLoaded();
    }
    #endregion

    private bool IsNotch()
    {
        // Any difference between the rendered height and the display's system height counts as
        // notched, for example 2000 against 2100.
        return Screen.height != Display.main.systemHeight;
    }
}
