/*
 * Shows or hides the red and "free" badges on the buy-ant, home, shop, map and nest-upgrade
 * buttons. Update refreshes the shop badge every frame from the ad cooldown. Start hides the
 * badges and, one second later, checks the home and nest badges. The buy-ant, map and nest checks
 * are public so other controllers can run them. The checks read the static tables in DataManager,
 * the player data in MainController.DataController, and the current money, level and land.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WarningController : BaseController
{
    public GameObject WarningBuyAnt;
    public GameObject WarningHome;
    public GameObject WarningShop;
    public GameObject WarningMap;
    public GameObject WarningNestUpgrade;

    private bool _isWatchWarningMap;
    private bool _isWatchWarningNestUpgrade;

    /// <summary>
    /// Last count shown on the buy-ant badge; the badge is re-enabled only when the count changes
    /// or the badge is hidden.
    /// </summary>
    private int _buyAntNumberTaskAvaiableOld;

    /// <summary>
    /// The home and shop badges stay off below this level.
    /// </summary>
    private int _requireLevelShowWarningFree = 3;

    void Awake()
    {
        MainController.WarningController = this;
        _buyAntNumberTaskAvaiableOld = 0;
    }

    void Start()
    {
        WarningHome.SetActive(false);
        WarningShop.SetActive(false);
        WarningMap.SetActive(false);
        WarningNestUpgrade.SetActive(false);

        // The home and nest checks run one second after Start rather than immediately.
        StartCoroutine(Starting());
    }

    private IEnumerator Starting()
    {
        yield return new WaitForSeconds(1);
        HomeWarning();
        NestWarning();

    }

    // Update is called once per frame
    void Update()
    {
        UpdateShopWarning();
    }

    public void BuyAntWarning(int numberTaskAvaiable = 0)
    {
        // A positive count enables the badge with that number, and zero or less disables it.
        if (numberTaskAvaiable > 0)
        {
            if (!WarningBuyAnt.activeSelf || _buyAntNumberTaskAvaiableOld != numberTaskAvaiable)
            {
                WarningBuyAnt.GetComponent<WarningRed>().Enable(numberTaskAvaiable);
            }
        }
        else
        {
            WarningBuyAnt.GetComponent<WarningRed>().Disable();
        }

        _buyAntNumberTaskAvaiableOld = numberTaskAvaiable;
    }

    private void UpdateShopWarning()
    {
        if (MainController.LevelManager.CurrentLevel < _requireLevelShowWarningFree)
        {
            return;
        }

        // Uses the same three-minute ad cooldown as ShopManager.GetFreeGem, so the badge shows
        // exactly when a free-gem ad can be watched.
        if (DataManager.Instance.SavegameData.LastTimeWatchAd == DateTime.MinValue || (DateTime.Now - DataManager.Instance.SavegameData.LastTimeWatchAd).TotalMinutes >= 3)
        {
            if (!WarningShop.activeSelf)
            {
                WarningShop.GetComponent<WarningFree>().Show(true);
            }
        }
        else
        {
            if (WarningShop.activeSelf)
            {
                WarningShop.GetComponent<WarningFree>().Show(false);
            }
        }
    }

    public void MapWarning()
    {
        if (MainController.DataController.m_LandData == null)
            return;

        bool isShowWarning = false;

        // Lands are checked in id order, and the first match stops the scan. Each table id needs
        // an entry in m_LandData, because the indexer below throws otherwise.
        var landDataTmp = from land in DataManager.Instance.LandDictionary
                          orderby land.Key
                          select land;

        foreach (var key in landDataTmp)
        {
            var getLandData = MainController.DataController.m_LandData[key.Key];
            // First reason to warn: the player's level has reached this land's LevelUnlock but the
            // land is still locked.
            if (key.Value.LevelUnlock <= DataManager.Instance.SavegameData.Level && !getLandData.IsUnlock)
            {
                isShowWarning = true;
                break;
            }

            LandData getLandDataNext = null;

            if (MainController.DataController.m_LandData.ContainsKey(getLandData.LandId + 1))
            {
                getLandDataNext = MainController.DataController.m_LandData[getLandData.LandId + 1];
            }

            // Second reason: the next land is already unlocked and this land still has reset
            // prices left. The badge shows once money exceeds 90% of the next price, so a price of
            // 1000 triggers it above 900.
            if (getLandDataNext != null && getLandDataNext.IsUnlock && getLandData.NumberReset < key.Value.PriceReset.Count)
            {
                if (key.Value.PriceReset[getLandData.NumberReset] * 0.9 < MainController.GameController.Money)
                {
                    isShowWarning = true;
                    break;
                }
            }
        }

        // Show is called only when the badge's active state would change.
        if (isShowWarning)
        {
            if (WarningMap.activeSelf)
                return;
            WarningMap.GetComponent<WarningRed>().Show(true);
        }
        else
        {
            if (!WarningMap.activeSelf)
                return;
            WarningMap.GetComponent<WarningRed>().Show(false);
        }
    }

    public void WatchedMapWarning()
    {
        _isWatchWarningMap = false;
        WarningMap.GetComponent<WarningRed>().Show(false);
    }

    public void NestWarning()
    {
        // CheckNestWarning runs twice here, once for the log and once for the badge.
        Debug.Log("Check Nest When Start Game: " + CheckNestWarning());
        WarningNestUpgrade.GetComponent<WarningRed>().Show(CheckNestWarning());
    }

    public bool CheckNestWarning()
    {
        if (MainController.DataController.m_NestData == null)
            return false;

        bool isShowWarning = false;

        // Applies the same first rule as MapWarning: any nest whose LevelUnlock the level has
        // reached but which is still locked. Every nest id in the table needs an entry in
        // m_NestData.
        var nestDataTmp = from nest in DataManager.Instance.NestDictionary
                          orderby nest.Key
                          select nest;

        foreach (var key in nestDataTmp)
        {
            var getNestData = MainController.DataController.m_NestData[key.Key];
            if (key.Value.LevelUnlock <= DataManager.Instance.SavegameData.Level && !getNestData.IsUnlock)
            {
                isShowWarning = true;
                break;
            }
        }

        return isShowWarning;



    }

    public void WatchedNestUpgradeWarning()
    {
        _isWatchWarningNestUpgrade = false;
        WarningNestUpgrade.GetComponent<WarningRed>().Show(false);
    }

    public void HomeWarning()
    {
        if (MainController.LevelManager.CurrentLevel < _requireLevelShowWarningFree)
        {
            return;
        }

        bool isShowWarning = false;

        // Only ants on the current land are examined, in id order, and the first reason found ends
        // the scan.
        var antDataTmp = from ant in MainController.DataController.AntData
                         orderby ant.Key
                         select ant;

        foreach (var key in antDataTmp)
        {
            if (key.Value.LandId == MainController.MapManager.CurrentLandId)
            {
                //Speed Warning
                var timePrepare = key.Value.LandId == 1 ? 5 : 10;
                // Seconds of earnings to project: 5 on land 1 and 10 elsewhere, multiplied by
                // GameSpeed times GameProfit.
                timePrepare *= MainController.GameController.GameSpeed * MainController.GameController.GameProfit;
                var priceBuyAntNext = MainController.AntUpgradeManager.GetPriceBuy(key.Value.AntId);
                // The next ant must be purchasable by ad and not yet affordable with current
                // money.
                if (MainController.AntUpgradeManager.CheckLastTimeBuyAntByWatchAd(key.Value.AntId) && priceBuyAntNext > MainController.GameController.Money
                    && priceBuyAntNext * 0 < MainController.GameController.Money)
                {
                    var earningChanged = MainController.AntUpgradeManager.CalculateEarningGamePerSecond(false) * timePrepare;

                    // Warns when even the projected earnings cannot cover the price. With a price
                    // of 1000, money of 200, 50 per second and 10 seconds, 200 + 500 = 700 falls
                    // short, so the badge shows.
                    if (earningChanged + MainController.GameController.Money < priceBuyAntNext)
                    {
                        isShowWarning = true;
                        break;
                    }
                }

                //Ant Warning
                var getAntDataOld = key.Value.AntId - 1;
                // Ant id 1 has no earlier ant to compare with.
                if (getAntDataOld == 0) continue;

                var antData = MainController.DataController.AntData[getAntDataOld];
                if (antData.LandId != key.Value.LandId) continue;

                // Also warns when the earlier ant on the same land has 10 or more units and this
                // ant has none yet.
                if (antData.NumberAnt >= 10 && key.Value.NumberAnt == 0)
                {
                    isShowWarning = true;
                    break;
                }
            }
        }

        if (isShowWarning)
        {
            if (WarningHome.activeSelf)
                return;
            WarningHome.GetComponent<WarningFree>().Show(true);
        }
        else
        {
            if (!WarningHome.activeSelf)
                return;
            WarningHome.GetComponent<WarningFree>().Show(false);
        }
    }
}
