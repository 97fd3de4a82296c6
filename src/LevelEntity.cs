using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelEntity : ScriptableObject
{
    public List<Param> Params;

    public LevelEntity()
    {
        Params = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int LevelId;

        //Amount of food ant need to eat to unlock new land
        public double ValueNeed;

        //Reward when levelup
        public double LevelupReward;
    }
}
