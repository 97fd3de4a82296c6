/*
 * Default ad-network behaviour: showing a full ad does nothing, and nothing ever reports as
 * loaded.
 */
using System;
using UnityEngine;

public class BaseAdController : BaseController
{
    public virtual void ShowFullAds(Action callback = null)
    {
    }

    //Check isFullAdsLoaded
    public virtual bool IsFullAdsLoaded()
    {
        return false;
    }
}
