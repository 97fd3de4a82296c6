/*
 * Carries out shop actions: ad-rewarded gems, money rain, gem-priced boosters, in-app purchases
 * and a reward for sharing on Facebook. Each action looks up its ShopEntity row through
 * DataManager and then calls the game, booster, ad, popup and analytics controllers held on
 * MainController. Cooldowns are stored as timestamps in the shared SavegameData: three minutes for
 * free gems, four hours for free money rain and 24 hours for the share reward. Ad rewards are
 * granted inside the ad completion callbacks, so nothing changes until the ad finishes.
 */
using System;
using UnityEngine;

public class ShopManager : BaseController
{
    void Awake()
    {
        // Registers itself in Awake so other components can reach it through
        // MainController.ShopManager.
        MainController.ShopManager = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    //============Get Free Gem===============

    //Start Ads Get Free Gem
    public void GetFreeGem(int id, Action callback)
    {
        // The ad is offered only when no ad was ever watched or at least three minutes have
        // passed. Otherwise the call does nothing and the callback is never invoked.
        // WarningController uses the same three-minute rule for its shop badge.
        if (DataManager.Instance.SavegameData.LastTimeWatchAd == DateTime.MinValue || (DateTime.Now - DataManager.Instance.SavegameData.LastTimeWatchAd).TotalMinutes >= 3)
        {
            MainController.AdController.ShowRewardAds(() =>
            {
                OnCompleteAdsGetFreeGem(id);
                callback.Invoke();
            }, null);
            
        }


    }

    //End Ads Get Free Gem
    void OnCompleteAdsGetFreeGem(int id)
    {
        var shopParam = DataManager.Instance.GetShopParam(id);

        // Random.Range with ints excludes its upper bound, hence the +1. With GemValueList [5, 10]
        // the roll is 5 to 10, which is then multiplied by EliteRate.
        int gemGet = UnityEngine.Random.Range(shopParam.GemValueList[0], shopParam.GemValueList[1] + 1) * MainController.GameController.EliteRate();

        MainController.GameController.AddGem(gemGet);
        // The cooldown clock starts when the reward is granted, not when the ad was requested.
        DataManager.Instance.SavegameData.LastTimeWatchAd = System.DateTime.Now;
        MainController.PopupController.PopupAlert.Show("Congratulations!", "You got " + gemGet + " Gem!");

        //log ads
        MainController.AnalyticController.LogEvent("reward_ads_by_" + ANALYTIC_EVENT.REWARD_ADS_TYPE.free_gem);
    }


    //============Rain Money===============
    //Buy Booster Free
    public void RainMoneyFree(int id)
    {
        MainController.AdController.ShowFullAds(() =>
        {
            // The free path still goes through RainMoney with isUseAd false, so the four-hour
            // cooldown applies and is reset.
            RainMoney(id, false);

            //log free
            MainController.AnalyticController.LogEvent("rain_money_free");
        }, AdNetwork.Appodeal);

    }

    //Start Ad to Rain money
    public void RainMoneyWithAd(int id)
    {
        MainController.AdController.ShowRewardAds(() =>
        {
            // Marks the ad-paid rain as used in the save before the rain runs.
            DataManager.Instance.SavegameData.IsUsedRainMoneyAd = true;
            RainMoney(id, true);

            //log ads
            MainController.AnalyticController.LogEvent("reward_ads_by_" + ANALYTIC_EVENT.REWARD_ADS_TYPE.rain_money);
        }, null);
    }

    //Buy Booster Money
    public void RainMoney(int id, bool isUseAd = false)
    {
        // Ad-paid rain skips the cooldown check. Otherwise 240 minutes must have passed since
        // LastTimeRainMoney, or no rain must have run before; a call inside the cooldown does
        // nothing.
        if (isUseAd || DataManager.Instance.SavegameData.LastTimeRainMoney == DateTime.MinValue || (DateTime.Now - DataManager.Instance.SavegameData.LastTimeRainMoney).TotalMinutes >= 4 * 60)
        {
            var shopParam = DataManager.Instance.GetShopParam(id);

            // The row's MoneyValue is scaled by EliteRate and passed on as a float.
            MainController.BoosterManager.BoosterRainMoney((float)shopParam.MoneyValue * MainController.GameController.EliteRate());

            // Closes the shop popup if it is open, so the money rain is shown without it.
            if (MainController.PopupController._popupShop != null && MainController.PopupController._popupShop.gameObject.activeSelf)
            {
                MainController.PopupController.PopupShop.Hide();
            }
            // Only the free path stamps the time, so watching an ad never delays the next free
            // rain.
            if (!isUseAd)
            {
                DataManager.Instance.SavegameData.LastTimeRainMoney = DateTime.Now;
            }
        }
    }

    //============Buy Booster By Gem===============
    //Buy Booster
    public void BuyBoosterByGem(int id)
    {
        var shopParam = DataManager.Instance.GetShopParam(id);

        // When DiffGem returns false, the method stops here with an alert and grants nothing.
        if (!MainController.GameController.DiffGem(shopParam.GemPrice))
        {
            MainController.PopupController.PopupAlert.Show("Fail", "You not enough gem!");
            return;
        }

        // The booster branches are separate ifs tested against one BoosterType value, so at most
        // one can match. A type matching none of them passes the gem check but grants nothing. The
        // MONEY branch is the only one that logs no analytics event.
        if (shopParam.BoosterType == EBoosterType.MONEY)
        {
            MainController.BoosterManager.BoosterMoney(shopParam.MoneyValue);
            MainController.PopupController.PopupAlert.Show("Success", "You got $" + NumberFormatter.MinifyFormatSix(shopParam.MoneyValue, true) + "!");
        }

        if (shopParam.BoosterType == EBoosterType.SPEED_X2)
        {
            // TimeExpire is in minutes and the booster methods take seconds, so a TimeExpire of 15
            // becomes 900.
            MainController.BoosterManager.BoosterSpeed(shopParam.TimeExpire * 60);
            MainController.PopupController.PopupAlert.Show("Success", "You got Booster Speed X2 in " + shopParam.TimeExpire + " minute!");
            MainController.AnalyticController.LogEvent("booster_shop_" + shopParam.BoosterType + "_" + shopParam.TimeExpire);
        }

        if (shopParam.BoosterType == EBoosterType.PROFIT_X2)
        {
            MainController.BoosterManager.BoosterProfit(shopParam.TimeExpire * 60);
            MainController.PopupController.PopupAlert.Show("Success", "You got Booster Profit X2 in " + shopParam.TimeExpire + " minute!");
            MainController.AnalyticController.LogEvent("booster_shop_" + shopParam.BoosterType + "_" + shopParam.TimeExpire);
        }

        if (shopParam.BoosterType == EBoosterType.COMBO_SPEED_PROFIT_X2)
        {
            MainController.BoosterManager.BoosterSpeed(shopParam.TimeExpire * 60);
            MainController.BoosterManager.BoosterProfit(shopParam.TimeExpire * 60);
            MainController.PopupController.PopupAlert.Show("Success", "You got Combo Booster Speed & Profit X2 in " + shopParam.TimeExpire + " minute!");
            MainController.AnalyticController.LogEvent("booster_shop_" + shopParam.BoosterType + "_" + shopParam.TimeExpire);
        }

        if (shopParam.BoosterType == EBoosterType.AUTO_TAP_FOOD)
        {
            MainController.BoosterManager.BoosterAutoTapFood(shopParam.TimeExpire * 60);
            // With DOUBLE_AUTO_TAP unlocked, the message shows 1.6 times TimeExpire, so 10 minutes
            // reads as 16. The seconds passed to BoosterAutoTapFood stay unscaled.
            MainController.PopupController.PopupAlert.Show("Success", "You got Auto Tap Food in " +
                (MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.DOUBLE_AUTO_TAP) ? (shopParam.TimeExpire * 1.6) : shopParam.TimeExpire) + " minute!");
            MainController.AnalyticController.LogEvent("booster_shop_" + shopParam.BoosterType + "_" + shopParam.TimeExpire);
        }
    }

    //============Buy Booster By IAP===============
    public void IAPPurchase(int id)
    {
        var shopParam = DataManager.Instance.GetShopParam(id);
        Debug.Log("Shop Manager Buy IAP: " + shopParam.IAPProductId);
        // This only starts the store purchase; items are granted when PurchaseSuccess is called
        // with the bought row.
        MainController.PurchaseController.BuyProductID(shopParam.IAPProductId);
    }

    //============Get Free Gem By Share Fb===============

    //Share Fb Get Free Gem
    public void GetFreeGemByShareFb(int id)
    {
        // The id is not used. The gem reward comes from OnCompleteShareFbGetFreeGem once the share
        // completes.
        MainController.FacebookHelper.ShareFB();
    }

    public void OnCompleteShareFbGetFreeGem()
    {
        // Gems are granted only if no share was rewarded before or 24 hours have passed. Otherwise
        // the player is told to come back later and no gems are added.
        if (DataManager.Instance.SavegameData.LastTimeShareFb == DateTime.MinValue || (DateTime.Now - DataManager.Instance.SavegameData.LastTimeShareFb).TotalHours >= 24f)
        {
            // The reward always comes from shop row 10, whatever row started the share.
            var shopParam = DataManager.Instance.GetShopParam(10); //GemId

            MainController.GameController.AddGem(shopParam.GemValue);
            DataManager.Instance.SavegameData.LastTimeShareFb = System.DateTime.Now;
            MainController.PopupController.PopupAlert.Show("Share Success", "You got " + shopParam.GemValue + " Gem!");

            //log
            MainController.AnalyticController.LogEvent("share_fb");
        }
        else
        {
            MainController.PopupController.PopupAlert.Show("Share Facebook!", "Return after " + 24f + " hours to get free Gem!");
        }
    }

    //======Purchase Success======
    public void PurchaseSuccess(ShopEntity.Param shopItem)
    {
        // IAP rows always add their GemValue, and the two product ids below add elite or ad-free
        // status on top. A NO_ADS row adds no gems. Every path ends with the success popup and a
        // purchase log with the price rounded to a whole number.
        if (shopItem.ShopType == EShopType.IAP)
        {
            //Gem
            MainController.GameController.AddGem(shopItem.GemValue);

            //Elite
            if (shopItem.IAPProductId == "product.ant.10")
            {
                EliteHandle();
            }

            //NoAds

            if (shopItem.IAPProductId == "product.ant.5")
            {
                NoAdsHandle();
            }
        }
        else if (shopItem.ShopType == EShopType.NO_ADS)
        {
            NoAdsHandle();
        }

        //Popup Purchase Success
        MainController.PopupController.PopupPurchaseSuccess.Show();

        //log
        MainController.AnalyticController.LogEventPurchase(shopItem.IAPProductId, (int)Math.Round(shopItem.IAPPrice));
    }

    public void NoAdsHandle()
    {
        DataManager.Instance.SavegameData.IsNoAds = true;
        MainController.AdController.HideBannerAds();
    }

    /// <summary>
    /// Elite status also applies the ad-free handling, so banner ads are hidden as well.
    /// </summary>
    public void EliteHandle()
    {
        DataManager.Instance.SavegameData.IsElite = true;
        NoAdsHandle();
        Debug.Log("Elite Hanlde :" + DataManager.Instance.SavegameData.IsElite);
    }


}
