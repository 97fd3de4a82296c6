/*
 * Lists nest rows with an icon, unlock level and price, and float bonuses to profit, tap and
 * offline earning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NestEntity : ScriptableObject
{
    public List<Param> Params;

    public NestEntity()
    {
        Params = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int NestId;
        public Sprite Icon;
        //Unlock
        public int LevelUnlock;

        public double PriceUnlock;

        //Bonus
        public float IncreaseProfit;

        public float IncreaseTap;
        public float IncreaseOfflineEarning;
    }
}
