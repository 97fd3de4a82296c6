/*
 * Keeps each ant type's saved state (count, upgrade level, current speed and earning) and turns it
 * into prices, earnings and counts. Earning figures combine the ant's own value with nest profit
 * for its land and the land's reset multiplier. Per-second income divides that by the time of one
 * round trip and, unless told otherwise, multiplies by the booster speed and profit factors. Buy
 * and upgrade costs grow geometrically, and -1 marks a capped action. Every change ends with Save,
 * which hands the AntData dictionary to the save-game object.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using static AntEntity;
using Random = UnityEngine.Random;

public class AntUpgradeManager : BaseController
{
    public enum ELementAnt
    {
        SPEED, EARNING
    }

    void Awake()
    {
        // Registering in Awake means other controllers can reach this instance from their Start
        // methods.
        MainController.AntUpgradeManager = this;
    }

    public float GetSpeedValueCurent(int id)
    {
        var keyValue = MainController.DataController.AntData[id];
        return keyValue.SpeedCurrent;
    }

    public double GetEarningValueCurent(int id)
    {
        var keyValue = MainController.DataController.AntData[id];
        var landData = MainController.DataController.m_LandData[keyValue.LandId];
        var landEnity = DataManager.Instance.GetLandParam(keyValue.LandId);
        // Tripled base earning scaled by the nest profit bonus, for example EarningCurrent 10 with
        // a 0.5 bonus gives 10 * 3 * 1.5 = 45.
        var earning = keyValue.EarningCurrent * 3d
            * (1 + MainController.NestUpgradeManager.GetAntProfitByLand(keyValue.LandId));
        if (landData.NumberReset > 0)
        {
            // Reset count n selects MultiplierReset[n - 1], so the first reset uses index 0 and an
            // unreset land keeps the plain value.
            earning = earning * landEnity.MultiplierReset[landData.NumberReset - 1];
        }
        return earning;
    }

    public double GetEarningValueUpgrade(int id)
    {
        var antEntity = DataManager.Instance.GetAntParam(id);
        var landData = MainController.DataController.m_LandData[antEntity.LandId];
        var landEnity = DataManager.Instance.GetLandParam(antEntity.LandId);
        // Applies the same scaling as GetEarningValueCurent to EarningPerUp, giving the earning
        // one more upgrade level adds.
        var earning = antEntity.EarningPerUp * 3d
            * (1 + MainController.NestUpgradeManager.GetAntProfitByLand(antEntity.LandId));
        if (landData.NumberReset > 0)
        {
            earning = earning * landEnity.MultiplierReset[landData.NumberReset - 1];
        }
        return earning;
    }

    public void AddAnt(int antId,bool isWatchAd = false)
    {
        var keyValue = MainController.DataController.AntData[antId];
        keyValue.NumberAnt++;
        // Saving before the UI refresh means the population display and the saved data agree.
        Save();
        MainController.GameUIController.UpdatePopulation();
        // Unlock handling runs only when this purchase raised the count from 0 to 1, and only on a
        // land that has never been reset.
        if (keyValue.NumberAnt == 1)
        {
            var antEntity = DataManager.Instance.GetAntParam(antId);
            var landData = MainController.DataController.m_LandData[antEntity.LandId];
            if (landData.NumberReset == 0)
            {
                if (!CheckFirstAntInMap(antId))
                {
                    // The unlock popup is skipped for the ids CheckFirstAntInMap accepts, but the
                    // unlock event is still logged for them.
                    MainController.PopupController.PopupUnlockNewAnt.Show(antEntity);
                }
                MainController.AnalyticController.LogEvent($"unlock_ant_{antEntity.AntId}");
            }
        }
        if (isWatchAd)
        {
            // Recorded so CheckLastTimeBuyAntByWatchAd can hold off the next ad purchase for 30
            // seconds.
            keyValue.LastTimeBuyAntByWatchAd = DateTime.Now;
        }
        MainController.GameFlowController.HanldeByNumberAnt();
        MainController.WarningController.HomeWarning();
    }

    public bool UpgradeAnt(int id)
    {
        var keyValue = MainController.DataController.AntData[id];
        var data = DataManager.Instance.GetAntParam(keyValue.AntId);
        // The level cap is tested first, so DiffMoney is never called for a maxed ant and nothing
        // changes when it returns false.
        if (keyValue.UpgradeLevel >= 5 || !MainController.GameController.DiffMoney(GetPriceUpgrade(id)))
        {
            return false;
        }
        keyValue.EarningCurrent += data.EarningPerUp;
        keyValue.SpeedCurrent += data.SpeedPerUp;

        keyValue.UpgradeLevel += 1;
        Save();
        return true;
    }

    public double GetPriceUpgrade(int id)
    {
        var keyValue = MainController.DataController.AntData[id];
        var data = DataManager.Instance.GetAntParam(keyValue.AntId);
        // -1 means no further upgrade; callers filter it out with a greater-than-zero check.
        if (keyValue.UpgradeLevel >= 5)
            return -1;
        // Cost is base * growth^level, for example base 100, growth 1.5 and level 2 give 225.
        return data.PriceUpgradeBase * Math.Pow(data.PriceUpgradeGrowth, keyValue.UpgradeLevel);
    }

    public double GetPriceBuy(int id)
    {
        var keyValue = MainController.DataController.AntData[id];
        var data = DataManager.Instance.GetAntParam(keyValue.AntId);
        // Thirty is the cap per ant type, and a full type reports -1.
        if (keyValue.NumberAnt >= 30)
            return -1;
        return data.PriceBuyBase * Math.Pow(data.PriceBuyGrowth, keyValue.NumberAnt);
    }

    public int GetNumberAnt(int id)
    {
        var keyValue = MainController.DataController.AntData[id];
        return keyValue.NumberAnt;
    }

    public int GetLevelUpgrade(int id)
    {
        var keyValue = MainController.DataController.AntData[id];
        return keyValue.UpgradeLevel;
    }

    /// <summary>
    /// Picks one affordable buy or upgrade on the current land for the UI and counts every
    /// affordable action there. Outputs are a null entity when nothing is affordable, and isMax
    /// when every ant on the land has 30 units and level 5.
    /// </summary>
    public void GetAntActive(out AntEntity.Param _antEntity, out ESpendType _spendType, out bool _isUnlock, out bool _isMax, out int _numberTaskAvaiable)
    {
        int idAnt = 0;
        double priceDiff = 0;
        bool isUnlock = false;
        bool isMax = true;
        int numberTaskAvaiable = 0;
        ESpendType spendType = ESpendType.BUY;
        // On a reset land the first affordable action in ant-key order wins, checking buy before
        // upgrade for each ant.
        if (MainController.MapManager.CurrentLandIsReset())
        {
            foreach (var keyValue in MainController.DataController.AntData.OrderBy(key => key.Key))
            {
                if (keyValue.Value.LandId == MainController.MapManager.CurrentLandId)
                {
                    if (this.GetPriceBuy(keyValue.Value.AntId) <= MainController.GameController.Money && this.GetPriceBuy(keyValue.Value.AntId) > 0)
                    {

                        // A priceDiff of zero means nothing has been chosen yet, so only the first
                        // affordable action is taken.
                        if (MathUtils.CompareDoubleToZero(priceDiff))
                        {
                            priceDiff = this.GetPriceBuy(keyValue.Value.AntId);
                            idAnt = keyValue.Value.AntId;
                            spendType = ESpendType.BUY;
                            isUnlock = (keyValue.Value.NumberAnt == 0);
                        }
                        // Buy and upgrade are counted separately, so one ant can add two to the
                        // task count.
                        numberTaskAvaiable++;
                    }
                    if (keyValue.Value.NumberAnt >= 1
                        && keyValue.Value.UpgradeLevel < 5
                        && this.GetPriceUpgrade(keyValue.Value.AntId) <= MainController.GameController.Money
                        && this.GetPriceUpgrade(keyValue.Value.AntId) > 0)
                    {
                        if (MathUtils.CompareDoubleToZero(priceDiff))
                        {
                            priceDiff = this.GetPriceUpgrade(keyValue.Value.AntId);
                            idAnt = keyValue.Value.AntId;
                            spendType = ESpendType.UPGRADE;
                            isUnlock = false;
                        }
                        numberTaskAvaiable++;
                    }

                    // One ant that can still be bought or upgraded is enough to clear isMax.
                    if (keyValue.Value.NumberAnt < 30 || keyValue.Value.UpgradeLevel < 5)
                    {
                        isMax = false;
                    }

                }
            }
        }
        else
        {
            foreach (var keyValue in MainController.DataController.AntData.OrderBy(key => key.Key))
            {
                if (keyValue.Value.LandId == MainController.MapManager.CurrentLandId)
                {
                    if (this.GetPriceBuy(keyValue.Value.AntId) <= MainController.GameController.Money && this.GetPriceBuy(keyValue.Value.AntId) > 0)
                    {

                        // On a land that has not been reset, the most expensive affordable action
                        // wins, so an upgrade replaces a cheaper buy of the same ant.
                        if (priceDiff < this.GetPriceBuy(keyValue.Value.AntId) || MathUtils.CompareDoubleToZero(priceDiff))
                        {
                            priceDiff = this.GetPriceBuy(keyValue.Value.AntId);
                            idAnt = keyValue.Value.AntId;
                            spendType = ESpendType.BUY;
                            isUnlock = (keyValue.Value.NumberAnt == 0);
                        }
                        numberTaskAvaiable++;
                    }
                    if (keyValue.Value.NumberAnt >= 1
                        && keyValue.Value.UpgradeLevel < 5
                        && this.GetPriceUpgrade(keyValue.Value.AntId) <= MainController.GameController.Money
                         && this.GetPriceUpgrade(keyValue.Value.AntId) > 0)
                    {
                        if (priceDiff < this.GetPriceUpgrade(keyValue.Value.AntId) || MathUtils.CompareDoubleToZero(priceDiff))
                        {
                            priceDiff = this.GetPriceUpgrade(keyValue.Value.AntId);
                            idAnt = keyValue.Value.AntId;
                            spendType = ESpendType.UPGRADE;
                            isUnlock = false;
                        }
                        numberTaskAvaiable++;
                    }

                    if (keyValue.Value.NumberAnt < 30 || keyValue.Value.UpgradeLevel < 5)
                    {
                        isMax = false;
                    }

                }
            }
        }


        _antEntity = DataManager.Instance.GetAntParam(idAnt);
        _spendType = spendType;
        _isUnlock = isUnlock;
        _isMax = isMax;
        _numberTaskAvaiable = numberTaskAvaiable;
        // Id 0 means no candidate was found.
        if (idAnt == 0) _antEntity = null;
    }
    public double CalculateEarningGamePerSecond(bool isWithoutBooster = false)
    {
        double result = 0;
        // Lands are numbered 1 to 6.
        for (var i = 1; i <= 6; i++)
        {
            result += CalcalateEarningMapPerSecond(i, isWithoutBooster);
        }
        return result;
    }

    public double CalcalateEarningMapPerSecond(int landId, bool isWithoutBooster = false)
    {
        double result = 0;
        foreach (var keyValues in MainController.DataController.AntData)
        {
            if (keyValues.Value.LandId == landId && keyValues.Value.NumberAnt > 0)
            {
                result += CalculateEarningPerSecondAnAnt(keyValues.Value.AntId, isWithoutBooster) * keyValues.Value.NumberAnt;
            }
        }
        return result;
    }

    public double CalculateEarningPerSecond(bool isWithoutBooster = false)
    {
        double result = 0;
        foreach (var keyValues in MainController.DataController.AntData)
        {
            // Ants on the land currently shown are left out, so this covers income from the other
            // lands only.
            if (keyValues.Value.LandId != MainController.MapManager.CurrentLandId && keyValues.Value.NumberAnt > 0)
            {
                result += CalculateEarningPerSecondAnAnt(keyValues.Value.AntId, isWithoutBooster) * keyValues.Value.NumberAnt;

            }
        }
        return result;
    }

    public double CalculateEarningPerSecondAnAnt(int antId, bool isWithoutBooster = false)
    {
        var antData = MainController.DataController.AntData[antId];
        // Trip time is 6 / speed out plus 6 / (0.6 * speed) back; speed 2 gives 3 + 5 = 8 seconds,
        // so earning 45 yields 5.625 per second.
        float distanceEachTrip = (6f / antData.SpeedCurrent) + (6f / (antData.SpeedCurrent * 0.6f));
        double eaningPerSecond = GetEarningValueCurent(antId) / distanceEachTrip;

        // GameSpeed and GameProfit are the booster factors, 2 while a boost runs and 1 otherwise.
        return isWithoutBooster ? eaningPerSecond : eaningPerSecond * MainController.GameController.GameSpeed * MainController.GameController.GameProfit;
    }

    public int GetNumberAntCurrentMap()
    {
        int result = 0;
        foreach (var keyValues in MainController.DataController.AntData)
        {
            if (keyValues.Value.LandId == MainController.MapManager.CurrentLandId && keyValues.Value.NumberAnt > 0)
            {
                result += keyValues.Value.NumberAnt;
            }
        }
        return result;
    }

    public int GetNumberAntAllMap()
    {
        int result = 0;
        foreach (var keyValues in MainController.DataController.AntData)
        {
            result += keyValues.Value.NumberAnt;
        }
        return result;
    }

    public string GetPopulation()
    {
        int currentCount = 0;
        int allCount = 0;
        foreach (var keyValues in MainController.DataController.AntData)
        {
            if (keyValues.Value.LandId == MainController.MapManager.CurrentLandId)
            {
                currentCount += keyValues.Value.NumberAnt;
            }
            allCount += keyValues.Value.NumberAnt;
        }
        // Formatted as "current land count/total count", for example "12/40".
        return currentCount + "/" + allCount;
    }

    public int GetAllAnt()
    {
        var count = 0;
        foreach (var keyValues in MainController.DataController.AntData)
        {
            count += keyValues.Value.NumberAnt;
        }
        return count;
    }

    public bool CheckLastTimeBuyAntByWatchAd(int antId)
    {
        var keyValue = MainController.DataController.AntData[antId];
        // More than 30 seconds since the last ad purchase allows another one.
        var totalSeconds = (DateTime.Now - keyValue.LastTimeBuyAntByWatchAd).TotalSeconds;
        if (totalSeconds > 30)
        {
            return true;
        }
        return false;
    }

    public bool CheckFirstAntInMap(int antId)
    {
        // True only for ids 1, 5, 9, 13, 17 and 21, that is 1 + 4i for i from 0 to 5.
        for(var i=0;i<6;i++)
        {
            if(antId - 4 * i == 1)
            {
                return true;
            }
        }
        return false;
    }

    public void ResetAntInMap(int landId)
    {
        bool isAddAnt = false;
        foreach (var keyValues in MainController.DataController.AntData.OrderBy(key => key.Key))
        {
            var antParam = DataManager.Instance.GetAntParam(keyValues.Value.AntId);
            if (keyValues.Value.LandId == landId)
            {
                // Sorting by key makes the lowest-keyed ant on the land the one that keeps a
                // single unit; all others drop to zero.
                if (!isAddAnt) {
                    keyValues.Value.NumberAnt = 1;
                    isAddAnt = true;
                }
                else
                {
                    keyValues.Value.NumberAnt = 0;
                }
                // Level 1 with base speed and earning matches what RefreshInfo would compute for
                // that level.
                keyValues.Value.UpgradeLevel = 1;
                keyValues.Value.SpeedCurrent = antParam.SpeedBase;
                keyValues.Value.EarningCurrent = antParam.EarningBase;
            }

        }
        Save();
    }

    public void RefreshInfo()
    {
        foreach (var keyValues in DataManager.Instance.AntDictionary.OrderBy(key => key.Key))
        {
            // Current values are rebuilt as base + (level - 1) * per-level gain, so edited ant
            // parameters take effect on saved progress.
            MainController.DataController.AntData[keyValues.Value.AntId].SpeedCurrent = keyValues.Value.SpeedBase + (MainController.DataController.AntData[keyValues.Value.AntId].UpgradeLevel - 1) * keyValues.Value.SpeedPerUp;
            MainController.DataController.AntData[keyValues.Value.AntId].EarningCurrent = keyValues.Value.EarningBase + (MainController.DataController.AntData[keyValues.Value.AntId].UpgradeLevel - 1) * keyValues.Value.EarningPerUp;
        }
        Save();
    }

    public void Save()
    {
        // Only assigns the live dictionary to the save-game object; this method does not itself
        // write anything to storage.
        DataManager.Instance.SavegameData.SaveAntData = MainController.DataController.AntData;
    }
}
