/*
 * Lists food rows per land. Each row has an id, a type, candidate prefabs and a capacity stored as
 * a double.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FoodEntity : ScriptableObject
{
    public List<Param> Params;

    public FoodEntity()
    {
        Params = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int FoodId;

        public int LandId;
        public string Name;

        //Prefab to instant
        public List<GameObject> Prefabs;

        //Capacity foods of this type
        public double Capacity;

        public EFoodType Type;
    }
}
