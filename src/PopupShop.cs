/*
 * Shop popup. On its first Show it creates one ShopItem button for each entry in DataManager's
 * ShopDictionary, in ascending key order, and keeps each button's Text under the item's shop id.
 * Update calls RefreshInfo every frame, so the gem count and cooldown countdowns stay current. A
 * click sends the item to the ShopManager call that matches its shop type. Labels are rebuilt from
 * the current save data and shop parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PopupShop : BasePopup
{
    public GameObject ShopListObject;
    public Text GemText;

    private readonly Dictionary<int, Text> _itemTexts = new Dictionary<int, Text>();

    void Update()
    {
        RefreshInfo();
    }

    public override void Show()
    {
        // An empty text table marks the items as not yet built. With an empty shop dictionary,
        // CreateItems simply runs again, creating nothing.
        if (_itemTexts.Count == 0)
        {
            CreateItems();
        }
        RefreshInfo();
        base.Show();
    }

    private void CreateItems()
    {
        foreach (var item in DataManager.Instance.ShopDictionary.OrderBy(key => key.Key))
        {
            ShopEntity.Param param = item.Value;
            GameObject shopItem = InstantiatePrefab("Prefabs/Popup/Component/ShopItem");
            shopItem.transform.SetParent(ShopListObject.transform);
            shopItem.transform.localScale = Vector3.one;
            shopItem.name = "ShopItem" + param.ShopId;
            shopItem.GetComponent<Button>().onClick.AddListener(() => OnClickItem(param));
            // Searches inactive children too. Items sharing a ShopId keep only the last button's
            // Text, so earlier ones are never relabelled.
            _itemTexts[param.ShopId] = shopItem.GetComponentInChildren<Text>(true);
        }
    }

    private void OnClickItem(ShopEntity.Param param)
    {
        ShopManager shopManager = MainController.ShopManager;
        switch (param.ShopType)
        {
            case EShopType.FREE_GEM:
                // Only the free-gem action is given RefreshInfo as a callback.
                shopManager.GetFreeGem(param.ShopId, RefreshInfo);
                break;
            case EShopType.RAIN_MONEY_FREE:
                shopManager.RainMoneyFree(param.ShopId);
                break;
            case EShopType.RAIN_MONEY_AD:
                shopManager.RainMoneyWithAd(param.ShopId);
                break;
            case EShopType.BOOSTER:
                shopManager.BuyBoosterByGem(param.ShopId);
                break;
            // IAP and NO_ADS items both go through the store purchase.
            case EShopType.IAP:
            case EShopType.NO_ADS:
                shopManager.IAPPurchase(param.ShopId);
                break;
            case EShopType.SHARE_FB:
                shopManager.GetFreeGemByShareFb(param.ShopId);
                break;
        }
    }

    public void RefreshInfo()
    {
        GemText.text = DataManager.Instance.SavegameData.Gem.ToString();
        foreach (var item in _itemTexts)
        {
            // The parameters are fetched again by id on each refresh, not taken from the click
            // closures.
            item.Value.text = GetLabel(DataManager.Instance.GetShopParam(item.Key));
        }
    }

    private string GetLabel(ShopEntity.Param param)
    {
        SavegameData save = DataManager.Instance.SavegameData;
        switch (param.ShopType)
        {
            case EShopType.FREE_GEM:
                return "Free Gem: " + TimeLeft(save.LastTimeWatchAd, TimeSpan.FromMinutes(3), "Watch Ad");
            case EShopType.RAIN_MONEY_FREE:
                return "Rain Money: " + TimeLeft(save.LastTimeRainMoney, TimeSpan.FromHours(4), "Free");
            case EShopType.RAIN_MONEY_AD:
                return "Rain Money: Watch Ad";
            case EShopType.BOOSTER:
                // Money boosters show an amount, and every other booster shows its duration. A
                // MoneyValue of 250000 gives "$250,000", and 2500000 gives "$2.5M".
                string value = param.BoosterType == EBoosterType.MONEY ? "$" + NumberFormatter.MinifyFormatSix(param.MoneyValue, true) : param.TimeExpire + " min";
                return param.BoosterType + " " + value + ": " + param.GemPrice + " Gem";
            case EShopType.SHARE_FB:
                return param.GemValue + " Gem: " + TimeLeft(save.LastTimeShareFb, TimeSpan.FromHours(24), "Share");
            default:
                // Reached by IAP and NO_ADS. The store's localized price is used when set,
                // otherwise "$" followed by IAPPrice.
                string price = string.IsNullOrEmpty(param.LocalizedPriceString) ? "$" + param.IAPPrice : param.LocalizedPriceString;
                return (param.ShopType == EShopType.NO_ADS ? "No Ads" : param.GemValue + " Gem") + ": " + price;
        }
    }

    private string TimeLeft(DateTime lastTime, TimeSpan cooldown, string readyText)
    {
        // Remaining time is the last use plus the cooldown minus the local now. An ad watched 90
        // seconds ago against a 3-minute cooldown shows "00:01:30". Hours come from TotalHours, so
        // a wait of more than a day shows, for example, 26 hours instead of wrapping round.
        TimeSpan left = lastTime + cooldown - DateTime.Now;
        return left <= TimeSpan.Zero ? readyText : $"{(int)left.TotalHours:D2}:{left.Minutes:D2}:{left.Seconds:D2}";
    }
}
