/*
 * Serializable save container for money, gems, level progress, timestamps, booster timers, and
 * per-id ant, land, nest and game-flow records. It also holds tutorial, purchase and debug-server
 * flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SavegameData
{
    public double Money = 0;
    public int Gem = 0;
    public int Level = 0;
    public double LevelProcessValue = 0;
    public int HighestLandId = 0;

    //Time
    public TimeSpan TotalTimePlay = TimeSpan.Zero;
    public TimeSpan TotalTimeOffline = TimeSpan.Zero;

    public DateTime LastTimePlay;
    public DateTime LastTimeShareFb;
    public DateTime LastTimeWatchAd;

    public DateTime LastTimeRainMoney;
    public bool IsUsedRainMoneyAd;

    //Booster
    public int BoosterSpeedTimeRemain = 0;
    public int BoosterProfitTimeRemain = 0;
    public int BoosterAutoTapTimeRemain = 0;

    //Ant
    public Dictionary<int, AntUpgradeData> SaveAntData = new Dictionary<int, AntUpgradeData>();

    //Land
    public Dictionary<int, LandData> SaveLandData = new Dictionary<int, LandData>();

    //Nest
    public Dictionary<int, NestData> SaveNestData = new Dictionary<int, NestData>();

    //Game Flow
    public Dictionary<EUnlockFeature, GameFlowData> SaveGameFlowData =
            new Dictionary<EUnlockFeature, GameFlowData>();


    //Tutorial
    public bool IsCompleteTutorialTapAnt = false;
    public bool IsCompleteTutorialTapFood = false;

    //Remove Ads
    public bool IsNoAds = false;

    //Elite pack
    public bool IsElite = false;

    //Data debug url
    public bool AutoLoadData = false;
    public string HOST_SERVER;
}
