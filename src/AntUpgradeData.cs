/*
 * Holds the upgrade values for one ant type on one land as public fields, with no logic.
 */
using System;
using UnityEngine;

public class AntUpgradeData 
{
    public int AntId;
    public int LandId;
    public int UpgradeLevel;
    public int NumberAnt;
    public float SpeedCurrent;
    public double EarningCurrent;
    public DateTime LastTimeBuyAntByWatchAd;
}
