/*
 * Loads the game's static tables from Resources into dictionaries keyed by id, and keeps the
 * player's settings and savegame as JSON strings in PlayerPrefs. One instance is created lazily on
 * first access to Instance. Its constructor imports the tables, then loads the settings, then
 * loads the savegame, so that first access bears the whole cost. The Get…Param lookups read the
 * tables, while Savegame and SaveSetting write the current objects back. SaveSetting also runs
 * every registered settings callback after each write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataManager
{
    public SavegameData SavegameData;
    public SettingData SettingData;

    /// <summary>
    /// SaveSetting runs these listeners in list order after each settings write. The list starts
    /// empty, so the write made during construction notifies nobody.
    /// </summary>
    public List<Action> OnSettingChangeCallback = new List<Action>();

    /// <summary>
    /// ImportData replaces each of these empty dictionaries with a new one during construction.
    /// </summary>
    public Dictionary<int, LandEntity.Param> LandDictionary = new Dictionary<int, LandEntity.Param>();
    public Dictionary<int, FoodEntity.Param> FoodDictionary = new Dictionary<int, FoodEntity.Param>();
    public Dictionary<int, AntEntity.Param> AntDictionary = new Dictionary<int, AntEntity.Param>();
    public Dictionary<int, LevelEntity.Param> LevelDictionary = new Dictionary<int, LevelEntity.Param>();
    public Dictionary<int, NestEntity.Param> NestDictionary = new Dictionary<int, NestEntity.Param>();
    public Dictionary<int, BoosterEntity.Param> BoosterDictionary = new Dictionary<int, BoosterEntity.Param>();
    public Dictionary<int, ShopEntity.Param> ShopDictionary = new Dictionary<int, ShopEntity.Param>();

    private DataManager()
    {
        ImportData();
        InitSettingData();
        InitSaveGameData();
    }

    public LandEntity.Param GetLandParam(int id)
    {
        // The id is clamped into 1..Count before the lookup, so this relies on the table's keys
        // running from 1 to Count with no gaps. With 5 entries, id 0 returns entry 1 and id 9
        // returns entry 5.
        return LandDictionary[Mathf.Clamp(id, 1, LandDictionary.Count)];
    }
    public FoodEntity.Param GetFoodParam(int id)
    {
        return FoodDictionary[Mathf.Clamp(id, 1, FoodDictionary.Count)];
    }
    public AntEntity.Param GetAntParam(int id)
    {
        return AntDictionary[Mathf.Clamp(id, 1, AntDictionary.Count)];
    }
    public LevelEntity.Param GetLevelParam(int level)
    {
        return LevelDictionary[Mathf.Clamp(level, 1, LevelDictionary.Count)];
    }
    public NestEntity.Param GetNestParam(int id)
    {
        return NestDictionary[Mathf.Clamp(id, 1, NestDictionary.Count)];
    }
    public BoosterEntity.Param GetBoosterParam(int id)
    {
        return BoosterDictionary[Mathf.Clamp(id, 1, BoosterDictionary.Count)];
    }

    public ShopEntity.Param GetShopParam(int id)
    {
        return ShopDictionary[Mathf.Clamp(id, 1, ShopDictionary.Count)];
    }

    private static DataManager _instance;
    public static DataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataManager();
            }

            return _instance;
        }
    }

    private void ImportData()
    {
        // ToDictionary throws if two rows share an id, so each table's id column must be unique.
        AntDictionary = Resources.Load<AntEntity>("Data/Ant").Params.ToDictionary(e => e.AntId, e => e);
        LandDictionary = Resources.Load<LandEntity>("Data/Land").Params.ToDictionary(e => e.LandId, e => e);
        FoodDictionary = Resources.Load<FoodEntity>("Data/Food").Params.ToDictionary(e => e.FoodId, e => e);
        LevelDictionary = Resources.Load<LevelEntity>("Data/Level").Params.ToDictionary(e => e.LevelId, e => e);
        NestDictionary = Resources.Load<NestEntity>("Data/Nest").Params.ToDictionary(e => e.NestId, e => e);
        BoosterDictionary = Resources.Load<BoosterEntity>("Data/Booster").Params.ToDictionary(e => e.BoosterId, e => e);
        ShopDictionary = Resources.Load<ShopEntity>("Data/Shop").Params.ToDictionary(e => e.ShopId, e => e);
    }

    #region Common

    public void Init()
    {
    }

    #endregion

    #region SaveGameData

    /// <summary>
    /// Reads the stored JSON when the key exists and otherwise starts from defaults. It then writes
    /// the data straight back, so the key exists from the first launch on.
    /// </summary>
    public void InitSaveGameData()
    {
        if (PlayerPrefs.HasKey("SaveGameData"))
        {
            string data = PlayerPrefs.GetString("SaveGameData");
            Debug.Log(data);
            SavegameData = Newtonsoft.Json.JsonConvert.DeserializeObject<SavegameData>(data);
        }
        else
        {
            SavegameData = new SavegameData();
        }

        Savegame();
    }

    /// <summary>
    /// Passing null keeps the current SavegameData and only persists it; a non-null argument
    /// replaces it first.
    /// </summary>
    public void Savegame(SavegameData savegameData = null)
    {
        if (savegameData != null)
        {
            SavegameData = savegameData;
        }

        if (SavegameData != null)
        {
            //save local
            PlayerPrefs.SetString("SaveGameData", Newtonsoft.Json.JsonConvert.SerializeObject(SavegameData));
        }
    }

    #endregion

    #region Setting

    void InitSettingData()
    {
        if (PlayerPrefs.HasKey("SettingData"))
        {
            string data = PlayerPrefs.GetString("SettingData");
            Debug.Log(data);
            SettingData = Newtonsoft.Json.JsonConvert.DeserializeObject<SettingData>(data);
        }
        else
        {
            SettingData = new SettingData();
        }

        //Callback Save Data
        SettingData.OnValueChanged = SaveSetting;
        // The OnValueChanged hook set above makes every settings change persist through
        // SaveSetting. This call writes the loaded or default settings once, immediately.
        SaveSetting();
    }

    /// <summary>
    /// Nothing is written or notified while SettingData is null. Callbacks run after the
    /// PlayerPrefs write, so a listener that reads PlayerPrefs sees the new value.
    /// </summary>
    public void SaveSetting()
    {
        if (SettingData != null)
        {
            PlayerPrefs.SetString("SettingData", Newtonsoft.Json.JsonConvert.SerializeObject(SettingData));

            //Notification Setting Change every save
            for (int i = 0; i < OnSettingChangeCallback.Count; i++)
            {
                OnSettingChangeCallback[i]();
            }
        }
    }

    #endregion


}
