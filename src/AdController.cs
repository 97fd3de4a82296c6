/*
 * Creates the ad network controllers as child objects at startup and sends banner, full-screen and
 * rewarded requests to them. Each banner and full-screen request first checks the saved ad-free
 * flag, and full-screen requests also skip while the first-time booster is active. A skipped
 * request still runs the close callback, so callers always continue. Full-screen and rewarded ads
 * try Appodeal first and fall back to Admob. Appodeal's loaded checks return false, so Admob
 * serves both kinds. LastTimeShowAds is stamped on every full-ad attempt and gates the minimum-gap
 * path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdController : BaseController
{
    /// <summary>
    /// Stays at MinValue until the first full-ad attempt, and ShowFullAdsWithMinDelay treats
    /// MinValue as never shown.
    /// </summary>
    public DateTime LastTimeShowAds = DateTime.MinValue;

    [HideInInspector]
    public Dictionary<AdNetwork, BaseAdController> AdNetworkDictionary;
    public KochavaController KochavaController;

    public AdmobController AdmobController
    {
        get
        {
            // Valid only after Awake has built the dictionary; before that the lookup throws.
            return (AdmobController)AdNetworkDictionary[AdNetwork.Admob];
        }
    }
    public AppodealController AppodealController
    {
        get
        {
            return (AppodealController)AdNetworkDictionary[AdNetwork.Appodeal];
        }
    }

    public override void Awake()
    {
        base.Awake();

        LastTimeShowAds = DateTime.MinValue;
        AdNetworkDictionary = new Dictionary<AdNetwork, BaseAdController>();
        KochavaController = CreateAdNetworkController<KochavaController>();
        AdNetworkDictionary[AdNetwork.Admob] = CreateAdNetworkController<AdmobController>();
        AdNetworkDictionary[AdNetwork.Appodeal] = CreateAdNetworkController<AppodealController>();
         
        // Consent must be set before LoadFullAds, because that method reads it to decide whether
        // to add the non-personalised extra.
        AdmobController.SetConsent(true);
        AdmobController.LoadFullAds();
        AdmobController.InitAdmob();
        Debug.Log("Ad Controller Awake");
    }
    public void LoadBannerBotWhenLoadSceneGameDone()
    {
        if(DataManager.Instance.SavegameData.IsNoAds)
        {
            Debug.Log("Is No Ads - Not Show Ads");
            return;
        }
        Debug.Log("Show Ads Banner Bot");
        AdmobController.LoadBannerBot();
        AdmobController.ShowBanner();
    }
    public override void Start()
    {
    }

    private void Update()
    {
    }

    public void HideBannerAds()
    {
        AdmobController.HideBanner();
    }

    public void ShowBannerAds()
    {
        if (DataManager.Instance.SavegameData.IsNoAds) return;
        AdmobController.ShowBanner();
    }

    public void ShowFullAdsWithMinDelay(Action closeCallback = null)
    {
        if(DataManager.Instance.SavegameData.IsNoAds || MainController.BoosterManager.IsBoosterActiveFirstTime)
        {
            InvokeAction(closeCallback);
            return;
        }
        // Shows only when an earlier attempt exists and more than 120 seconds have passed. For
        // example, if the last attempt was at 10:00:00, a call at 10:02:01 shows an ad and a call
        // at 10:01:59 only runs the callback. Only _ShowFullAds sets the timestamp, so this path
        // never makes the first attempt.
        if (LastTimeShowAds != DateTime.MinValue && DateTime.Now - LastTimeShowAds > new TimeSpan(0, 0, 120))
        {
            // The caller's callback runs half a second after the ad closes, through
            // _ShowFullAdCallbackDelay.
            ShowFullAds(() => StartCoroutine(_ShowFullAdCallbackDelay(closeCallback)), AdNetwork.Appodeal);
        }
        else
        {
            InvokeAction(closeCallback);
        }
    }
    IEnumerator _ShowFullAdCallbackDelay(Action closeCallback)
    {
        yield return new WaitForSeconds(0.5f);
        InvokeAction(closeCallback);
    }
    public void ShowFullAds(Action closeCallback = null, AdNetwork priorityAdNetwork = AdNetwork.Appodeal)
    {
        if (DataManager.Instance.SavegameData.IsNoAds || MainController.BoosterManager.IsBoosterActiveFirstTime)
        {
            InvokeAction(closeCallback);
            return;
        }
        StartCoroutine(_ShowFullAds(closeCallback, priorityAdNetwork));
    }

    IEnumerator _ShowFullAds(Action closeCallback = null, AdNetwork priorityAdNetwork = AdNetwork.Appodeal)
    {
        // Waits for the end of the frame before checking. The timestamp is set even when no ad is
        // loaded, so a failed attempt also restarts the 120-second gap.
        yield return new WaitForEndOfFrame();
        LastTimeShowAds = DateTime.Now;

        if (AppodealController.IsFullAdsLoaded())
        {
            AppodealController.ShowFullAds(closeCallback);
            MainController.AnalyticController.LogEvent("show_full_ads", "network", "appodeal");
        }
        else if (AdmobController.IsFullAdsLoaded())
        {
            AdmobController.ShowFullAds(closeCallback);
            MainController.AnalyticController.LogEvent("show_full_ads", "network", "admob");
        }
        else
        {
            // Nothing is loaded: requests a new Admob interstitial for a later call and returns
            // control at once.
            AdmobController.LoadFullAds();
            if (closeCallback != null)
            {
                closeCallback();
            }
        }
    }
    /// <summary>
    /// Unlike full ads, rewarded ads do not check the ad-free flag.
    /// </summary>
    public void ShowRewardAds(Action closeCallback = null, Action skipCallback = null)
    {
        StartCoroutine(_ShowRewardAds(closeCallback, skipCallback));
    }
    IEnumerator _ShowRewardAds(Action closeCallback = null, Action skipCallback = null)
    {
        yield return new WaitForEndOfFrame();
        if (AppodealController.IsRewardAdsLoaded())
        {
            // On success, closeCallback runs one frame after Appodeal reports it; the skip
            // callback runs directly.
            AppodealController.ShowRewardAds(() => StartCoroutine(OnShowAdSuccess(()=>
            {
                Debug.Log("AdController Appodeal: Show Rewad Ads Close Callback");
                InvokeAction(closeCallback);
                MainController.AnalyticController.LogEvent("show_reward_ads");
            })), () =>
            {
                InvokeAction(skipCallback);
                Debug.Log("AdController: Show Rewad Ads Skip Callback");
                MainController.AnalyticController.LogEvent("show_reward_ads_skip");
            });
        }
        else if (AdmobController.IsRewardAdsLoaded())
        {
            // No skip callback is passed to Admob, so closeCallback runs only when Admob reports a
            // reward.
            AdmobController.ShowRewardAds(() =>
            {
                Debug.Log("Show Reward Ads Amob");
                StartCoroutine(OnShowAdSuccess(() =>
                {
                    Debug.Log("AdController Admob: Show Admob Rewad Ads Close Callback");
                    MainController.AnalyticController.LogEvent("show_reward_ads");
                    InvokeAction(closeCallback);
                }));
            });
        }
        else
        {
            Debug.Log("Ads Cannot Load");
            // When neither network has a video ready, the player sees an alert and neither
            // callback runs.
            MainController.PopupController.PopupAlert.Show(string.Empty, "Reward Ads Load Fail!");
        }
    }
    IEnumerator OnShowAdSuccess(Action closeCallback = null)
    {
        yield return new WaitForEndOfFrame();
        InvokeAction(closeCallback);
    }

    /// <summary>
    /// Each controller gets its own GameObject, named after its type and parented under this
    /// object, so it shares this object's lifetime.
    /// </summary>
    public T CreateAdNetworkController<T>() where T : Component
    {
        GameObject goad = new GameObject();
        T instance = goad.AddComponent<T>();
        goad.name = typeof(T).ToString();
        goad.transform.SetParent(transform);
        return instance;
    }
}
