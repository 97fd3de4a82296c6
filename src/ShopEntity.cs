/*
 * Lists shop rows by ShopId and EShopType. A row may name a booster type, an icon, an ad count, a
 * gem price, money or gem rewards, IAP product ids and price, and an expiry time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShopEntity : ScriptableObject
{
    public List<Param> Params;

    public ShopEntity()
    {
        Params = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int ShopId;
        public EShopType ShopType;
        public EBoosterType BoosterType;

        //UI 
        public Sprite Icon;

        //Watch ads to unlock
        public int NumberWatchAds;

        //Gem buy
        public int GemPrice;

        //Money reward
        public double MoneyValue;

        //Gem reward
        public string IAPProductId;
        public string IAPProductIdiOS;
        public int GemValue;

        /// <summary>
        /// Kept alongside the single GemValue as an int array.
        /// </summary>
        public int[] GemValueList;

        //IAP
        public float IAPPrice;

        public string LocalizedPriceString;

        //Expired items
        public int TimeExpire;
    }
}
