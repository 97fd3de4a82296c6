/*
 * Registers itself with MainController and manages nest unlocks and the bonuses they give.
 * UnlockNest pays the nest price through DiffMoney, marks the nest unlocked, notifies game flow,
 * warnings and analytics, and then saves. The ant, tap and offline bonus getters each scan every
 * nest in the data table, in key order, and return the largest value among unlocked nests rather
 * than a sum. They return 0 when no nest is unlocked.
 */
using System.Linq;
using UnityEngine;

public class NestUpgradeManager : BaseController
{
    private void Awake()
    {
        MainController.NestUpgradeManager = this;
        // Save only assigns the shared nest dictionary to the savegame, so calling it here links
        // the two from startup on.
        Save();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool UnlockNest(int nestId)
    {
        var nestParam = DataManager.Instance.GetNestParam(nestId);
        // On a refused price the method returns false, and the nest and save data are left
        // untouched.
        if (!MainController.GameController.DiffMoney(nestParam.PriceUnlock))
        {
            return false;
        }

        var nestData = MainController.DataController.m_NestData[nestId];
        nestData.IsUnlock = true;
        MainController.GameFlowController.HanldeWhenUnlockNest();
        MainController.WarningController.NestWarning();
        MainController.AnalyticController.LogEvent("unlock_nest_" + nestParam.NestId);
        Save();
        return true;
    }

    #region Area Current
    public float GetAntProfitCurrentLand()
    {
        return GetAntProfitByLand(MainController.MapManager.CurrentLandId);
    }
    #endregion

    #region Area LandId
    /// <summary>
    /// For example, unlocked nests with profits 0.1 and 0.3 give 0.3, and a locked nest with 0.5 is
    /// ignored.
    /// </summary>
    public float GetAntProfitByLand(int landId)
    {
        float profit = 0;
        foreach (var item in DataManager.Instance.NestDictionary.OrderBy(key => key.Key))
        {
            var nestData = MainController.DataController.m_NestData[item.Value.NestId];
            if (nestData.IsUnlock)
            {
                if (profit < item.Value.IncreaseProfit)
                {
                    profit = item.Value.IncreaseProfit;
                }
            }
        }
        return profit;
    }

    public float GetTapProfitCurrentLand()
    {
        return GetTapProfitByLand(MainController.MapManager.CurrentLandId);
    }

    public float GetTapProfitByLand(int landId)
    {
        float profit = 0;
        foreach (var item in DataManager.Instance.NestDictionary.OrderBy(key => key.Key))
        {
            var nestData = MainController.DataController.m_NestData[item.Value.NestId];

            if (nestData.IsUnlock)
            {
                if (profit < item.Value.IncreaseTap)
                {
                    profit = item.Value.IncreaseTap;
                }
            }
        }

        return profit;
    }

    public float GetOflineEarningCurrentLand()
    {
        return GetOfflineEarningByLand(MainController.MapManager.CurrentLandId);
    }

    public float GetOfflineEarningByLand(int landId)
    {
        float offline = 0;
        foreach (var item in DataManager.Instance.NestDictionary.OrderBy(key => key.Key))
        {
            var nestData = MainController.DataController.m_NestData[item.Value.NestId];
            if (nestData.IsUnlock)
            {
                if (offline < item.Value.IncreaseOfflineEarning)
                {
                    offline = item.Value.IncreaseOfflineEarning;
                }
            }
        }

        return offline;
    }
    #endregion

    public bool CheckNestIdUnlocked(int nestId)
    {
        var nestData = MainController.DataController.m_NestData[nestId];
        return nestData.IsUnlock;
    }

    public void Save()
    {
        // Assigns the same dictionary object to the savegame data; nothing is copied here.
        DataManager.Instance.SavegameData.SaveNestData = MainController.DataController.m_NestData;
    }
}
