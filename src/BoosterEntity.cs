/*
 * Holds a list of booster rows, each keyed by BoosterId and tagged with an EBoosterType, starting
 * empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BoosterEntity : ScriptableObject {
    public List<Param> Params;
    public BoosterEntity () {
        Params = new List<Param> ();
    }
    [Serializable]
    public class Param {
        public int BoosterId;
        public EBoosterType Type;
        public int Increment;
        public int ValueBase;
        public int ValueDouble;
    }
}
