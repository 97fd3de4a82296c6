/*
 * Holds the callbacks for full-screen and rewarded ads and fires them from the on-event methods.
 * The init, show and banner methods do nothing, and both loaded checks return false, so
 * AdController never picks this network and always falls back to Admob. When the event methods are
 * called, an interstitial close runs the saved close callback. A rewarded close runs the reward or
 * skip callback one frame later, chosen by whether the video finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppodealController : BaseAdController, IEmptyInterface
{
    Action closeCallback;
    Action rewardCallback;
    Action skipCallback;

    public void InitAppodeal(bool isAcceptConsent)
    {
    }
    public override void ShowFullAds(Action closeCallback)
    {
        base.ShowFullAds(closeCallback);
        this.closeCallback = closeCallback;
    }

    /// <summary>
    /// Only stores the callbacks, which fire from onRewardedVideoClosed. A later call overwrites
    /// them.
    /// </summary>
    public void ShowRewardAds(Action closeRewardCallback = null, Action skipRewardCallback = null)
    {
        rewardCallback = closeRewardCallback;
        skipCallback = skipRewardCallback;
    }

    public void ShowBannerBot()
    {
    }

    public void HideBannerBot()
    {
    }

    public void ShowBannerTop()
    {
    }

    public void HideBannerTop()
    {
    }

    public override bool IsFullAdsLoaded()
    {
        return false;
    }

    public bool IsRewardAdsLoaded()
    {
        return false;
    }

    public void onRewardedVideoLoaded(bool precache)
    {
    }
    public void onRewardedVideoLoaded()
    {
    }
    public void onRewardedVideoFailedToLoad()
    {
    }
    public void onRewardedVideoShown()
    {
    }
    public void onRewardedVideoFinished(int amount, string name)
    {
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
    }

    public void onRewardedVideoClosed(bool finished)
    {
        StartCoroutine(_onRewardedVideoClosed(finished));
    }
    IEnumerator _onRewardedVideoClosed(bool finished)
    {
        // Defers by one frame. finished true runs the reward callback and false runs the skip
        // callback; a null callback is ignored.
        yield return new WaitForEndOfFrame();
        if (finished)
        {
            rewardCallback?.Invoke();
        }
        else
        {
            skipCallback?.Invoke();
        }
    }
    public void onRewardedVideoExpired()
    {
    }

    public void onInterstitialLoaded(bool isPrecache)
    {
    }
    public void onInterstitialFailedToLoad()
    {
    }
    public void onInterstitialShown()
    {
        MonoBehaviour.print("onInterstitialShow");
    }
    public void onInterstitialClosed()
    {
        MonoBehaviour.print("onInterstitialClosed");
        // Uses the callback stored by the most recent ShowFullAds call.
        closeCallback?.Invoke();
    }
    public void onInterstitialClicked()
    {
    }
    public void onInterstitialExpired()
    {
    }

    public void onBannerLoaded(bool isPrecache)
    {
    }
    public void onBannerFailedToLoad()
    {
    }
    public void onBannerShown()
    {
    }
    public void onBannerClicked()
    {
    }
    public void onBannerExpired()
    {
    }
}
