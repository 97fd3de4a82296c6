/*
 * Lists land rows with a category, the level and price to unlock, the reset price and multiplier
 * lists, a menu background and the land prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LandEntity : ScriptableObject
{
    public List<Param> Params;

    public LandEntity()
    {
        Params = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int LandId;
        public string Name;
        public ELandCategory Type;
        
        public int LevelUnlock;
        public double PriceUnlock;
        public List<double> PriceReset;
        public List<float> MultiplierReset;

        //Load background on UI
        public Sprite BackgroundMenu;

        //Load prefab Land
        public GameObject Prefab;
    }
}
