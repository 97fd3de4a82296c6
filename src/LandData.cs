/*
 * Saved mutable state for one land, kept by id in SavegameData.SaveLandData.
 */
using System;
using UnityEngine;

public class LandData
{
    public int LandId;
    public int CurrentLevel;
    public bool IsUnlock;

    public float MultiplierReset;
    public int NumberReset;

    public double CurrentFoodCapacityRemain;
    public double CurrentFoodCapacity;
    public int CurrentStateFood;

    public DateTime TimeOpen;
}
