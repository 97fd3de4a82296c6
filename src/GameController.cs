/*
 * Holds the player's money and gem balances and drives the main scene's start-up. Start loads both
 * balances from the save, refreshes the UI, initializes the map, checks offline earnings after a
 * short delay and loads the bottom banner. Every money change goes through AddMoney or DiffMoney,
 * which write the new balance to SavegameData, then recompute the quick-buy ant button, refresh an
 * open ant popup and update warnings. Gems follow the same pattern with the shop popup. Buying an
 * ant spawns its prefab under AntsParent and registers it with AntUpgradeManager, capped at 30
 * ants per id.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public enum EWatchInvalidType
{
    DONE,
    BROADCAST,
    NO_ADS
}

/// <summary>
/// Features unlocked through GameFlowController; the declaration order is also the order in which
/// its handlers check them.
/// </summary>
public enum EUnlockFeature
{
    TAP_FOOD,
    TAP_ANT,
    BOOSTER,
    NEST_UPGRADE,
    RAIN_MONEY,
    SWIPE_OR_HOLD,
    DOUBLE_AUTO_TAP,
    RAIN_MONEY_2H
}

public class GameController : BaseController
{
    public GameObject FoodParent;
    public GameObject AntsParent;

    private int CountAnt;

    [HideInInspector]
    public double Money;
    [HideInInspector]
    public int Gem;

    /// <summary>
    /// Set by HandleWhenUpdateMoney from AntUpgradeManager.GetAntActive and read by BuyAntInstant,
    /// which buys when this is BUY and upgrades otherwise.
    /// </summary>
    [HideInInspector]
    public ESpendType InstantType;
    [HideInInspector]
    public int InstantAntId = 1;
    [HideInInspector]
    public int GameSpeed;
    [HideInInspector]
    public int GameProfit;
    /// <summary>
    /// Only written by SpeedUpGame; Awake resets it and the other two multipliers to 1.
    /// </summary>
    [HideInInspector]
    public int GameDebugSpeed;

    public GameController()
    {
    }

    void Awake()
    {
        MainController.GameController = this;
        GameSpeed = 1;
        GameProfit = 1;
        GameDebugSpeed = 1;
    }

    void Start()
    {
        Money = DataManager.Instance.SavegameData.Money;
        Gem = DataManager.Instance.SavegameData.Gem;

        MainController.GameUIController.UpdateMoney();
        MainController.GameUIController.UpdateGem();
        StartGame();
        StartCoroutine(GetOfflineEarning());
        MainController.AdController.LoadBannerBotWhenLoadSceneGameDone();
    }

    void Update()
    {
    }

    private void StartGame()
    {
        MainController.MapManager.InitLand();
        // Adding zero leaves the balance unchanged but runs HandleWhenUpdateMoney, so the
        // quick-buy button and warnings are set up once the land is initialized.
        AddMoney(0f);
        LoadData();
    }

    public void BuyAntByWatchAd(int id)
    {
        // Spawns without checking or spending money; AddAnt receives true here and false from
        // BuyAnt.
        if (MainController.AntUpgradeManager.GetNumberAnt(id) >= 30) return;
        AntEntity.Param antParam = DataManager.Instance.GetAntParam(id);
        GameObject antTemp = Instantiate(antParam.Prefab);
        antTemp.GetComponent<Ant>().AntId = id;
        antTemp.transform.SetParent(AntsParent.transform);

        antTemp.transform.position = MathHelper.RandomPositionOnCircle(6f);
        antTemp.transform.rotation = MathHelper.Look2DCenter(antTemp.transform.position);

        MainController.AntUpgradeManager.AddAnt(id,true);
    }

    public bool BuyAnt(int id)
    {
        double value = MainController.AntUpgradeManager.GetPriceBuy(id);
        // The count check comes first, so with 30 ants DiffMoney is never evaluated and no money
        // is taken; otherwise DiffMoney both checks and deducts the price.
        if (MainController.AntUpgradeManager.GetNumberAnt(id) >= 30 || !DiffMoney(value))
        {
            return false;
        }

        AntEntity.Param antParam = DataManager.Instance.GetAntParam(id);
        GameObject antTemp = Instantiate(antParam.Prefab);
        antTemp.GetComponent<Ant>().AntId = id;
        antTemp.transform.SetParent(AntsParent.transform);

        // Places the ant at a point from MathHelper.RandomPositionOnCircle with radius 6 and
        // rotates it with Look2DCenter of that point.
        antTemp.transform.position = MathHelper.RandomPositionOnCircle(6f);
        antTemp.transform.rotation = MathHelper.Look2DCenter(antTemp.transform.position);

        MainController.AntUpgradeManager.AddAnt(id,false);
        return true;
    }

    public void BuyAntInstant()
    {
        if (InstantType == ESpendType.BUY)
        {
            BuyAnt(InstantAntId);
        }
        else
        {
            MainController.AntUpgradeManager.UpgradeAnt(InstantAntId);
        }
    }

    public void AddMoneyByAnt(double value)
    {
        AddMoney(value);
        // Ant income, unlike other money, also advances level progress by the same amount.
        MainController.LevelManager.UpdateValueProcess(value);
    }

    public void AddMoney(double value)
    {
        Money += value;
        DataManager.Instance.SavegameData.Money = Money;
        HandleWhenUpdateMoney();
    }

    public bool DiffMoney(double value)
    {
        // Rejects any spend that would go below zero and leaves the balance unchanged: with 100
        // money, a price of 150 fails, while 100 succeeds and leaves 0.
        if (Money - value < 0)
        {
            return false;
        }

        Money -= value;
        DataManager.Instance.SavegameData.Money = Money;
        HandleWhenUpdateMoney();
        return true;
    }

    private void HandleWhenUpdateMoney()
    {
        //Buy Ant instant
        MainController.GameUIController.UpdateMoney();

        AntEntity.Param antInstant;
        ESpendType antInstantType;
        bool isAntActiveDisable;
        bool isAntToMaxAnt;
        int numberTaskAvaiable;
        // antInstant is the ant the quick-buy button should act on; when it is null, isAntToMaxAnt
        // chooses between the max state and the disabled state.
        MainController.AntUpgradeManager.GetAntActive(out antInstant, out antInstantType,out isAntActiveDisable, out isAntToMaxAnt, out numberTaskAvaiable);



        if (antInstant != null)
        {
            InstantAntId = antInstant.AntId;
            InstantType = antInstantType;
            Sprite icon = isAntActiveDisable ? antInstant.IconBlack : antInstant.Icon;
            MainController.GameUIController.ChangeButtonBuyAnt(icon, InstantType, isAntActiveDisable);
        }
        else
        {
            if (isAntToMaxAnt)
            {
                MainController.GameUIController.SetMaxButtonBuyAnt();
            }
            else
            {
                MainController.GameUIController.DisableButtonBuyAnt();
            }
        }

        if (MainController.PopupController._popupAnt != null && MainController.PopupController._popupAnt.gameObject.activeSelf)
        {
            // Tab 0 refreshes the ant list; any other tab refreshes the nest view.
            if(MainController.PopupController._popupAnt.Tabs.Value == 0)
            {
                MainController.PopupController.PopupAnt.RefreshInfo();
            }
            else
            {
                MainController.PopupController.PopupAnt.RefreshInfoNest();
            }
        }

        MainController.WarningController.BuyAntWarning(numberTaskAvaiable);
        MainController.WarningController.MapWarning();
        MainController.WarningController.HomeWarning();
    }

    public void SpeedUpGame(int value)
    {
        GameDebugSpeed = value;
    }

    public void AddGem(int value)
    {
        Gem += value;
        DataManager.Instance.SavegameData.Gem = Gem;
        HandleWhenUpdateGem();
    }

    public bool DiffGem(int value)
    {
        if (Gem - value < 0)
        {
            return false;
        }

        Gem -= value;
        DataManager.Instance.SavegameData.Gem = Gem;
        HandleWhenUpdateGem();
        return true;
    }

    private void HandleWhenUpdateGem()
    {
        MainController.GameUIController.UpdateGem();
        if (MainController.PopupController._popupShop != null && MainController.PopupController._popupShop.gameObject.activeSelf)
        {
            MainController.PopupController.PopupShop.RefreshInfo();
        }
    }

    public void LoadData()
    {
        Debug.Log("Screen DPI: " + Screen.dpi);
    }

    public IEnumerator GetOfflineEarning()
    {
        // After 1.5 seconds MapManager.GetOfflineEarning(0) is read; a positive result is added to
        // level progress and the offline popup is shown, otherwise nothing happens.
        yield return new WaitForSeconds(1.5f);
        if (MainController.MapManager.GetOfflineEarning(0) > 0)
        {
            MainController.LevelManager.UpdateValueProcess(MainController.MapManager.GetOfflineEarning(0));
            MainController.PopupController.PopupOfflineEarning.Show();
        }
    }

    public int EliteRate()
    {
        // Returns 2 for an elite save and 1 otherwise.
        return DataManager.Instance.SavegameData.IsElite ? 2 : 1;
    }
}
