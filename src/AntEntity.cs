/*
 * Holds a designer-edited list of ant rows. Each row ties an AntId to a LandId and carries its
 * sprites, prefabs, base speed and earning, unlock cost, and buy and upgrade prices with their
 * growth values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AntEntity : ScriptableObject
{
    public List<Param> Params;

    /// <summary>
    /// Starting with an empty list means a newly created asset never has a null Params.
    /// </summary>
    public AntEntity()
    {
        Params = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int AntId;
        public int LandId;
        public string Name;
        public Sprite Icon;
        public Sprite IconBlack;
        public GameObject Prefab;
        public GameObject PrefabUI;
        public float SpeedBase;
        public double EarningBase;

        public long MoneyUnlock;

        //Price
        public double PriceBuyBase = 25;

        public double PriceBuyGrowth;
        public double PriceUpgradeBase = 200;
        public double PriceUpgradeGrowth;

        //Speed chibi dua tren nang cap
        public float SpeedPerUp;

        public double EarningPerUp;
    }
}
