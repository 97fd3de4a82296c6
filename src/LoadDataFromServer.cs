/*
 * Fetches balancing tables for ants, maps, levels, foods and nests over HTTP. It writes the values
 * into DataManager's existing entries, then refreshes the dependent managers. LoadAll starts one
 * coroutine per table, so the replies can finish in any order, and each handler reads the "data"
 * field of its JSON reply. Entries are matched by array position (index 0 is id 1) and fields by
 * column position, and ids DataManager does not already hold are skipped. The host comes from the
 * savegame, which is seeded with the Inspector default on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

public class LoadDataFromServer : BaseController
{
    /// <summary>
    /// Default host, copied into the savegame the first time GetUrl finds none stored there.
    /// </summary>
    public string HOST = "http://ant.server.example:8001";

    public enum TYPE_URL
    {
        ANT,
        MAP,
        LEVEL,
        FOOD,
        NEST
    }
    
    private string URL_ANT_SUFFIX = "/api/ant";
    private string URL_MAP_SUFFIX = "/api/map";
    private string URL_LEVEL_SUFFIX = "/api/level";
    private string URL_FOOD_SUFFIX = "/api/food";
    private string URL_NEST_SUFFIX = "/api/nest";

    private void Awake()
    {
        MainController.LoadDataFromServer = this;
    }

    // Use this for initialization
    void Start()
    {
        if (DataManager.Instance.SavegameData.AutoLoadData)
        {
            LoadAll();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public string GetUrl(TYPE_URL type)
    {
        // Each enum value maps to one path suffix, which is appended to the host.
        string suffix=string.Empty;
        switch (type)
        {
            case TYPE_URL.ANT:
                suffix = URL_ANT_SUFFIX;
                break;
            case TYPE_URL.MAP:
                suffix = URL_MAP_SUFFIX;
                break;
            case TYPE_URL.LEVEL:
                suffix = URL_LEVEL_SUFFIX;
                break;
            case TYPE_URL.FOOD:
                suffix = URL_FOOD_SUFFIX;
                break;
            case TYPE_URL.NEST:
                suffix = URL_NEST_SUFFIX;
                break;
        }

        // A null or empty stored host is replaced by HOST. Later calls then keep the stored value
        // even if the Inspector field changes.
        if (string.IsNullOrEmpty(DataManager.Instance.SavegameData.HOST_SERVER))
        {
            DataManager.Instance.SavegameData.HOST_SERVER = HOST;
        }

        return DataManager.Instance.SavegameData.HOST_SERVER + suffix;
    }

    public void LoadAll()
    {
        // All five requests start at once; none waits for another.
        StartCoroutine(HttpRequest(GetUrl(TYPE_URL.ANT), LoadAntData));
        StartCoroutine(HttpRequest(GetUrl(TYPE_URL.MAP), LoadMapData));
        StartCoroutine(HttpRequest(GetUrl(TYPE_URL.LEVEL), LoadLevelData));
        StartCoroutine(HttpRequest(GetUrl(TYPE_URL.NEST), LoadNestData));
        StartCoroutine(HttpRequest(GetUrl(TYPE_URL.FOOD), LoadFoodData));
    }

    private void LoadTest()
    {
        StartCoroutine(HttpRequest(GetUrl(TYPE_URL.ANT), HanldeAnt));
    }

    private void HanldeAnt(JSONNode data)
    {
        
    }
    
    /// <summary>
    /// On success, only the "data" node is passed to the callback. On error, the loading popup is
    /// closed, an alert shows the error and URL, and the callback is not called. Dispose runs in
    /// both cases.
    /// </summary>
    IEnumerator HttpRequest(string url, Action<JSONNode> callback)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            Debug.Log(www.text);
            var json = JSON.Parse(www.text);
            var data = json["data"];
            callback(data);
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
            MainController.PopupController.PopupLoading.Hide();
            MainController.PopupController.PopupAlert.Show("Load Data", www.error+"\n"+url);
        }
        www.Dispose();
    }

    /// <summary>
    /// Each row holds up to eight columns in a fixed order. Extra columns are ignored, and a
    /// shorter row leaves the remaining fields unchanged. This is the only handler that shows a
    /// success alert.
    /// </summary>
    private void LoadAntData(JSONNode data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            int id = i + 1;
            if (DataManager.Instance.AntDictionary.ContainsKey(id))
            {
                AntEntity.Param antData = DataManager.Instance.AntDictionary[id];
                for (int j = 0; j < data[i].Count; j++)
                {
                    switch (j)
                    {
                        case 0:
                            antData.SpeedBase = data[i][j].AsFloat;
                            break;
                        case 1:
                            antData.EarningBase = data[i][j].AsDouble;
                            break;
                        case 2:
                            antData.SpeedPerUp = data[i][j].AsFloat;
                            break;
                        case 3:
                            antData.EarningPerUp = data[i][j].AsDouble;
                            break;
                        case 4:
                            antData.PriceBuyBase = data[i][j].AsDouble;
                            break;
                        case 5:
                            antData.PriceBuyGrowth = data[i][j].AsFloat;
                            break;
                        case 6:
                            antData.PriceUpgradeBase = data[i][j].AsDouble;
                            break;
                        case 7:
                            antData.PriceUpgradeGrowth = data[i][j].AsFloat;
                            break;
                    }
                }
            }
        }

        MainController.AntUpgradeManager.RefreshInfo();
        MainController.PopupController.PopupLoading.Hide();
        MainController.PopupController.PopupAlert.Show("Load Data Ant Success", GetUrl(TYPE_URL.ANT));
    }

    private void LoadMapData(JSONNode data)
    {
        
        for (int i = 0; i < data.Count; i++)
        {
            int id = i + 1;
            if (DataManager.Instance.LandDictionary.ContainsKey(id))
            {
                LandEntity.Param landData = DataManager.Instance.LandDictionary[id];
                for (int j = 0; j < data[i].Count; j++)
                {
                    switch (j)
                    {
                        case 0:
                            landData.LevelUnlock = data[i][j].AsInt;
                            break;
                        case 1:
                            landData.PriceUnlock = data[i][j].AsDouble;
                            break;
                        case 2:
                            // Reset prices are copied only when a non-empty array arrives. The
                            // loop runs over the existing list's length, so the local list decides
                            // how many values are read.
                            if (data[i][j].IsArray)
                            {
                                if (data[i][j].Count > 0)
                                {
                                    for (int k = 0; k < landData.PriceReset.Count; k++)
                                    {
                                        landData.PriceReset[k] = data[i][j][k].AsDouble;
                                    }
                                }
                                
                            }
                            break;
                        case 3:
                            if (data[i][j].IsArray)
                            {
                                if (data[i][j].Count > 0)
                                {
                                    for (int k = 0; k < landData.MultiplierReset.Count; k++)
                                    {
                                        landData.MultiplierReset[k] = data[i][j][k].AsFloat;
                                    }
                                }
                            }
                            
                            break;
                    }
                }
            }
        }
        MainController.PopupController.PopupLoading.Hide();
    }

    /// <summary>
    /// The reply is four numbers, A to D. Any missing ones stay 0.
    /// </summary>
    private void LoadLevelData(JSONNode data)
    {
        float A = 0;
        float B = 0;
        float C = 0;
        float D = 0;
        for (int i = 0; i < data.Count; i++)
        {
            switch (i)
            {
                case 0:
                    A = data[i].AsFloat;
                    break;
                case 1:
                    B = data[i].AsFloat;
                    break;
                case 2:
                    C = data[i].AsFloat;
                    break;
                case 3:
                    D = data[i].AsFloat;
                    break;
            }
        }

        
        foreach(KeyValuePair<int, LevelEntity.Param> key  in DataManager.Instance.LevelDictionary.OrderBy(key => key.Key)) {
            // ValueNeed = A·B^id·(id/10+1), where id/10 is integer division, so the last factor is
            // 1 for ids 0 to 9 and 2 for 10 to 19. For example, A=10, B=2 and id=12 give 10·4096·2
            // = 81920. LevelupReward follows the same shape with C and D.
            key.Value.ValueNeed = A * Math.Pow(B, key.Value.LevelId) * Mathf.CeilToInt(key.Value.LevelId / 10 + 1);
            key.Value.LevelupReward = C * Math.Pow(D, key.Value.LevelId) * Mathf.CeilToInt(key.Value.LevelId / 10 + 1);
        }
        
        // RefreshInfo recomputes IsLevelUp and the bar against the new ValueNeed.
        MainController.LevelManager.RefreshInfo();
        MainController.PopupController.PopupLoading.Hide();
    }

    private void LoadFoodData(JSONNode data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            int id = i + 1;
            if (DataManager.Instance.FoodDictionary.ContainsKey(id))
            {
                FoodEntity.Param foodData = DataManager.Instance.FoodDictionary[id];
                // Each food row is a single number: the capacity.
                foodData.Capacity = data[i].AsDouble;
            }
        }
        MainController.PopupController.PopupLoading.Hide();
    }

    private void LoadNestData(JSONNode data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            int id = i + 1;
            if (DataManager.Instance.NestDictionary.ContainsKey(id))
            {
                NestEntity.Param nestData = DataManager.Instance.NestDictionary[id];
                // The columns are unlock price, unlock level, then the profit, tap and
                // offline-earning increases.
                for (int j = 0; j < data[i].Count; j++)
                {
                    switch (j)
                    {
                        case 0:
                            nestData.PriceUnlock = data[i][j].AsDouble;
                            break;
                        case 1:
                            nestData.LevelUnlock = data[i][j].AsInt;
                            break;
                        case 2:
                            nestData.IncreaseProfit = data[i][j].AsFloat;
                            break;
                        case 3:
                            nestData.IncreaseTap = data[i][j].AsFloat;
                            break;
                        case 4:
                            nestData.IncreaseOfflineEarning = data[i][j].AsFloat;
                            break;
                    }
                }
            }
        }
        MainController.PopupController.PopupLoading.Hide();
    }
}
