/*
 * Runs the current land: Awake picks the saved highest land, and InitLand or a land change builds
 * that land's map, ants and food under fixed parent objects. Every 0.2 seconds it adds a fifth of
 * the per-second earning to money and level progress. Food is a capacity that UpdateCapacity
 * drains; as it drains, the food prefab steps through five visual states, and when it is empty the
 * level rises and the next food spawns. Changing, unlocking or resetting a land plays the cloud,
 * waits two seconds, then clears and rebuilds. It also computes offline, tap and reward money from
 * ant and nest earnings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MapManager : BaseController
{
    public Cloud CloudChangeLand;
    public GameObject MapParent;
    public GameObject AntParent;
    public GameObject FoodParent;
    public GameObject EffectParent;

    /// <summary>
    /// Id of the land on screen; Awake sets it from the saved highest land and ChangeLand updates
    /// it.
    /// </summary>
    public int CurrentLandId;
    /// <summary>
    /// Set by LoadFood until LoadingFood's wait ends; while it is set, LoadFood, LoadNextFood and
    /// UpdateCapacity return early.
    /// </summary>
    public bool IsFoodLoading;
    /// <summary>
    /// True during LoadNewLand's two-second wait and rebuild, so UpdateCapacity ignores calls
    /// meanwhile.
    /// </summary>
    public bool IsChangeLand;
    /// <summary>
    /// Set by UnlockLand so that LoadNewLand shows the gem reward popup once, then clears it.
    /// </summary>
    public bool IsUnlockNewLand;

    int TotalAnt;
    /// <summary>
    /// Saved progress of the current land; SaveData writes it back into the shared land dictionary.
    /// </summary>
    LandData CurrentLandData;
    LandEntity.Param CurrentLand;
    LandData ViewLandData;
    LandEntity.Param ViewLand;
    /// <summary>
    /// Shadow copy of the food placed at z 21, behind the visible food at z 20; DestroyShadow
    /// removes it.
    /// </summary>
    GameObject _shadowObject;

    private void Awake()
    {
        MainController.MapManager = this;
        CurrentLandId = DataManager.Instance.SavegameData.HighestLandId;
        CurrentLandData = MainController.DataController.m_LandData[CurrentLandId];
        CurrentLand = DataManager.Instance.GetLandParam(CurrentLandId);
        CloudChangeLand.gameObject.SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Runs at once and then five times a second, which is why UpdateMoneyFromAllMap divides by
        // 5.
        InvokeRepeating(nameof(UpdateMoneyFromAllMap), 0f, 0.2f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region Profit and update
    public void UpdateMoneyFromAllMap()
    {
        // For example, an earning of 100 per second adds 20 on each tick.
        var profit = MainController.AntUpgradeManager.CalculateEarningPerSecond(false) / 5f;
        MainController.GameController.AddMoney(profit);
        MainController.LevelManager.UpdateValueProcess(profit);
    }
    #endregion

    #region Load map
    /// <summary>
    /// Rebuilds the current land from scratch by clearing every parent, then spawning the map at
    /// the end of the frame, the ants and the food.
    /// </summary>
    public void InitLand()
    {
        Debug.Log("========> Init Land");
        CleanMap();
        Debug.Log($"=====> Current Land Id: {CurrentLandId}");
        StartCoroutine(LoadingMap(CurrentLand));
        LoadAnt();
        LoadFood();
        MainController.GameUIController.UpdatePopulation();
    }

    /// <summary>
    /// Instantiates the land prefab under MapParent once the current frame has ended.
    /// </summary>
    IEnumerator LoadingMap(LandEntity.Param land)
    {
        yield return new WaitForEndOfFrame();
        var mapObject = Instantiate(land.Prefab);
        mapObject.transform.SetParent(MapParent.transform);
    }

    #endregion

    #region Load food
    void LoadFood()
    {
        if (IsFoodLoading)
        {
            return;
        }
        IsFoodLoading = true;
        Debug.Log("=======> Load Current Food ID: " + GetCurrentFoodIdForPrefab());
        FoodEntity.Param param = DataManager.Instance.GetFoodParam(GetCurrentFoodIdForPrefab());

        // The state is computed from the remaining capacity before a prefab is picked, so a
        // half-eaten food reloads in its eaten state.
        CurrentLandData.CurrentStateFood = GetStateFood();
        ClearFood();

        Debug.Log("Remain capacity: " + NumberFormatter.MinifyFormatSix(CurrentLandData.CurrentFoodCapacityRemain, true) + "/" + NumberFormatter.MinifyFormatSix(CurrentLandData.CurrentFoodCapacity, true));

        Debug.Log($"State Food Current: {CurrentLandData.CurrentStateFood} Food: {param.FoodId}");

        // Prefabs is indexed by the food state, which GetStateFood keeps in the range 0 to 4.
        StartCoroutine(LoadingFood(param.Prefabs[CurrentLandData.CurrentStateFood]));
        MainController.GameUIController.UpdateFoodProgress();
    }

    IEnumerator LoadingFood(GameObject foodPrefab)
    {
        Debug.Log("====>Loading Food: " + CurrentLandData.CurrentLevel);
        // The food appears two seconds after loading starts; ClearFood runs again after the wait
        // to remove anything still under FoodParent.
        yield return new WaitForSeconds(2f);
        ClearFood();
        // The shadow is a second copy of the same prefab, pushed back to z 21.
        _shadowObject = Instantiate(foodPrefab);
        _shadowObject.transform.SetParent(FoodParent.transform);
        _shadowObject.transform.position = new Vector3(_shadowObject.transform.position.x, _shadowObject.transform.position.y, 21f);
        var shadow = _shadowObject.GetComponent<Food>();
        shadow.Init(isAnimationAppear: false, isShadow: true);

        // Loading ends before the visible food is created, so capacity updates resume as soon as
        // the wait is over.
        IsFoodLoading = false;
        var foodObject = Instantiate(foodPrefab);
        foodObject.transform.SetParent(FoodParent.transform);
        foodObject.transform.position = new Vector3(foodObject.transform.position.x, foodObject.transform.position.y, 20f);
        var food = foodObject.GetComponent<Food>();
        food.Init(isAnimationAppear: true, isShadow: false);
    }

    public void DestroyShadow()
    {
        if (_shadowObject != null)
        {
            Destroy(_shadowObject);
        }
    }

    /// <summary>
    /// Subtracts val from the remaining capacity. If val meets or exceeds what remains, the food is
    /// finished and the next level's food loads instead, and the excess is dropped; for example,
    /// remain 10 and val 10 loads the next food. Saving and the UI refresh run in both cases.
    /// </summary>
    public void UpdateCapacity(double val)
    {
        if (IsFoodLoading || IsChangeLand)
        {
            return;
        }
        if (CurrentLandData.CurrentFoodCapacityRemain > val)
        {
            CurrentLandData.CurrentFoodCapacityRemain -= val;
            CheckChangeStateFood();
        }
        else
        {
            LoadNextFood();
        }
        SaveData();
        MainController.GameUIController.UpdateFoodProgress();
    }

    /// <summary>
    /// Swaps the prefab only when the state changes. The new object is instantiated before
    /// ClearFood and parented afterwards, so it is not among the children that ClearFood destroys;
    /// the shadow is destroyed along with the old food.
    /// </summary>
    void CheckChangeStateFood()
    {
        FoodEntity.Param param = DataManager.Instance.GetFoodParam(GetCurrentFoodIdForPrefab());
        int stateTemp = GetStateFood();
        if (stateTemp != CurrentLandData.CurrentStateFood)
        {
            GameObject FoodObject = Instantiate(param.Prefabs[stateTemp]);
            ClearFood();
            FoodObject.transform.SetParent(FoodParent.transform);
            FoodObject.transform.position = new Vector3(FoodObject.transform.position.x, FoodObject.transform.position.y, 20f);
            var food = FoodObject.GetComponent<Food>();
            food.Init(isAnimationAppear: false, isShadow: false);
            CurrentLandData.CurrentStateFood = stateTemp;
        }
    }

    /// <summary>
    /// Raises the level, resets the state to 0 and refills both capacities from the new level's
    /// food before LoadFood spawns it.
    /// </summary>
    public void LoadNextFood()
    {
        if (IsFoodLoading)
        {
            return;
        }
        CurrentLandData.CurrentLevel++;
        Debug.Log("======> Load Next Foood: " + CurrentLandData.CurrentLevel);
        CurrentLandData.CurrentStateFood = 0;
        CurrentLandData.CurrentFoodCapacity = CurrentLandData.CurrentFoodCapacityRemain = GetCurrentCapacity();
        LoadFood();
    }

    double GetCurrentCapacity()
    {
        return GetCapacity(CurrentLandData.CurrentLevel);
    }

    int GetCurrentFoodIdForPrefab()
    {
        return GetFoodIdForPrefab(CurrentLandData.CurrentLevel, CurrentLandData.LandId);
    }

    double GetCapacity(int level)
    {
        return GetCapacity(level, CurrentLandData.LandId, CurrentLandData.NumberReset);
    }

    /// <summary>
    /// Capacity comes from the food table. From level 16 on, or after any reset, the land's last
    /// food (id 16 × landId) is used, and a reset land multiplies it by MultiplierReset[numberReset
    /// - 1]. For example, land 2 at level 20 with no reset uses food 32's capacity.
    /// </summary>
    double GetCapacity(int level, int landId, int numberReset)
    {
        var foodId = GetFoodIdForPrefab(level, landId);
        if (level >= 16 || numberReset > 0)
        {
            foodId = 16 * landId;
        }
        var food = DataManager.Instance.GetFoodParam(foodId);
        double capacity = food.Capacity;
        if (numberReset > 0)
        {
            var land = DataManager.Instance.GetLandParam(landId);
            capacity *= land.MultiplierReset[numberReset - 1];
        }
        return capacity;
    }

    /// <summary>
    /// Each land owns 16 consecutive food ids and the level cycles through them. For land 2, level
    /// 1 gives 17, level 15 gives 31, level 16 or 32 gives 32, and level 17 gives 17 again.
    /// </summary>
    int GetFoodIdForPrefab(int level, int landId)
    {
        if (level % 16 == 0)
        {
            return 16 * landId;
        }
        return level % 16 + 16 * (landId - 1);
    }

    /// <summary>
    /// Splits the capacity into fifths and counts how many have been eaten, clamped to 0..4. With a
    /// full capacity of 100: remain 100 gives 5 - 5 = 0; remain 45 gives ceil(2.25) = 3, so state
    /// 2; remain 5 gives ceil(0.25) = 1, so state 4; remain 0 gives 5, clamped to 4.
    /// </summary>
    int GetStateFood()
    {
        int state = 5 - Mathf.CeilToInt((float)CurrentLandData.CurrentFoodCapacityRemain / ((float)CurrentLandData.CurrentFoodCapacity / 5.0f));
        state = state > 0 ? state : 0;
        state = state > 4 ? 4 : state;
        return state;
    }

    /// <summary>
    /// Puts CurrentLandData back into the shared dictionary by its land id, then assigns that
    /// dictionary to the savegame data.
    /// </summary>
    public void SaveData()
    {
        MainController.DataController.m_LandData[CurrentLandData.LandId] = CurrentLandData;
        DataManager.Instance.SavegameData.SaveLandData = MainController.DataController.m_LandData;
    }

    /// <summary>
    /// Gives the food progress UI the remaining and full capacity, the level, the food id and the
    /// land id in one call.
    /// </summary>
    public void GetCapacityProgress(out double capacityRemain, out double capacityFull, out int level, out int foodId, out int landId)
    {
        capacityRemain = CurrentLandData.CurrentFoodCapacityRemain;
        capacityFull = CurrentLandData.CurrentFoodCapacity;
        level = CurrentLandData.CurrentLevel;
        landId = CurrentLandData.LandId;
        foodId = GetCurrentFoodIdForPrefab();
    }

    #endregion

    #region Unlock map
    /// <summary>
    /// Returns false with nothing changed if DiffMoney refuses the unlock price. Otherwise it marks
    /// the land unlocked with its level-1 capacity, makes it the highest land and switches to it;
    /// IsUnlockNewLand is set first so the reward shows after the switch.
    /// </summary>
    public bool UnlockLand(int landId)
    {
        var landParam = DataManager.Instance.GetLandParam(landId);
        if (!MainController.GameController.DiffMoney(landParam.PriceUnlock))
        {
            return false;
        }

        IsUnlockNewLand = true;
        var landData = MainController.DataController.m_LandData[landId];
        landData.IsUnlock = true;
        landData.CurrentFoodCapacity = landData.CurrentFoodCapacityRemain = GetCapacity(1, landId, 0);
        landData.CurrentStateFood = 0;
        landData.TimeOpen = DateTime.Now;
        DataManager.Instance.SavegameData.HighestLandId = landId;

        ChangeLand(landId);
        SaveData();
        MainController.WarningController.MapWarning();
        MainController.AnalyticController.LogEvent("unlock_map_" + landParam.LandId);
        
        return true;
    }
    #endregion

    #region Change land
    /// <summary>
    /// Ignored when the land is already current unless isReset is true. Otherwise it closes the map
    /// popup, plays the cloud, switches the current land fields at once and rebuilds the scene two
    /// seconds later.
    /// </summary>
    public void ChangeLand(int landId, bool isReset = false)
    {
        if (!isReset && landId == CurrentLandData.LandId)
        {
            return;
        }

        if (MainController.PopupController.PopupMap.gameObject.activeSelf)
        {
            MainController.PopupController.PopupMap.Hide();
        }

        CloudChangeLand.Run();
        CurrentLandId = landId;
        CurrentLandData = MainController.DataController.m_LandData[CurrentLandId];
        CurrentLand = DataManager.Instance.GetLandParam(CurrentLandId);
        StartCoroutine(LoadNewLand(landId));
    }

    IEnumerator LoadNewLand(int landId)
    {
        // Stays true through the wait, so capacity changes are dropped while the cloud covers the
        // swap.
        IsChangeLand = true;
        yield return new WaitForSeconds(2f);
        CleanMap();
        var land = DataManager.Instance.GetLandParam(landId);
        StartCoroutine(LoadingMap(land));
        LoadAnt();
        LoadFood();
        MainController.GameUIController.UpdatePopulation();

        IsChangeLand = false;

        if (IsUnlockNewLand)
        {
            // The gem amount grows by 10 for each land; see GetGemRewardUnlockNewMap.
            MainController.PopupController.PopupRewardGem.Show(GetGemRewardUnlockNewMap(landId), false, "Unlock New Map!", string.Empty);
            IsUnlockNewLand = false;
        }
        SaveData();
    }
    #endregion

    #region Load ants
    /// <summary>
    /// Spawns one ant for each owned count on this land, going in ant id order. If no ants are
    /// owned here, or there is no ant data at all, LoadAnAnt places a single starter ant.
    /// </summary>
    void LoadAnt()
    {
        var isLoadAnt = false;
        if (MainController.DataController.AntData.Count > 0)
        {
            foreach (var item in MainController.DataController.AntData.OrderBy(key => key.Key))
            {
                if (item.Value.LandId == CurrentLandId)
                {
                    for (int k = 0; k < item.Value.NumberAnt; k++)
                    {
                        StartCoroutine(InitAnt(item.Value.AntId));
                    }

                    if (item.Value.NumberAnt > 0)
                    {
                        isLoadAnt = true;
                    }
                }
            }

            if (!isLoadAnt)
            {
                StartCoroutine(LoadAnAnt());
            }
        }
        else
        {
            Debug.Log("Load ant when dont have ant data");
            StartCoroutine(LoadAnAnt());
        }
    }

    IEnumerator InitAnt(int id)
    {
        yield return new WaitForEndOfFrame();
        // A random delay of 0 to 2 seconds staggers when the ants appear.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 2f));
        var ant = DataManager.Instance.GetAntParam(id);
        var antObject = Instantiate(ant.Prefab);
        antObject.GetComponent<Ant>().AntId = id;
        antObject.transform.SetParent(AntParent.transform);
        antObject.transform.position = MathHelper.RandomPositionOnDisc(6f, 1f);
        // Each ant is turned toward the centre from wherever MathHelper placed it.
        antObject.transform.rotation = MathHelper.Look2DCenter(antObject.transform.position);
    }

    /// <summary>
    /// Picks the lowest-keyed ant defined for this land, falling back to id 1, places it at a fixed
    /// spot, and registers it through AntUpgradeManager.AddAnt.
    /// </summary>
    IEnumerator LoadAnAnt()
    {
        var idAntLoad = 1;
        foreach (var item in DataManager.Instance.AntDictionary.OrderBy(key => key.Key))
        {
            if (item.Value.LandId == CurrentLandId)
            {
                idAntLoad = item.Value.AntId;
                break;
            }
        }
        var ant = DataManager.Instance.GetAntParam(idAntLoad);
        var antObject = Instantiate(ant.Prefab);
        antObject.GetComponent<Ant>().AntId = idAntLoad;
        antObject.transform.SetParent(AntParent.transform);
        antObject.transform.position = MathHelper.SetPostionOnCircleByAngle(Mathf.PI, 6f);
        antObject.transform.rotation = MathHelper.Look2DCenter(antObject.transform.position);
        MainController.AntUpgradeManager.AddAnt(idAntLoad, false);
        yield break;
    }
    #endregion

    #region Reset
    /// <summary>
    /// Returns false when every price in PriceReset has been used, or, when isCheckPrice is true,
    /// if DiffMoney refuses the price. Otherwise it increments NumberReset, restarts at level 1
    /// with the multiplied capacity, resets the ants and forces a reload through ChangeLand(landId,
    /// true). For example, the first reset costs PriceReset[0] and applies MultiplierReset[0].
    /// </summary>
    public bool ResetMap(int landId, bool isCheckPrice = true)
    {
        Debug.Log("Reset Map " + landId);
        var landParam = DataManager.Instance.GetLandParam(landId);
        var landData = MainController.DataController.m_LandData[landId];

        if (landData.NumberReset >= landParam.PriceReset.Count)
        {
            return false;
        }

        var priceReset = landParam.PriceReset[landData.NumberReset];
        if (isCheckPrice && !MainController.GameController.DiffMoney(priceReset))
        {
            return false;
        }
        Debug.Log("Check Money success: " + priceReset);
        landData.NumberReset++;
        landData.CurrentLevel = 1;
        landData.MultiplierReset = landParam.MultiplierReset[landData.NumberReset - 1];

        landData.CurrentFoodCapacity = landData.CurrentFoodCapacityRemain = GetCapacity(1, landId, landData.NumberReset);
        MainController.AntUpgradeManager.ResetAntInMap(landId);
        ChangeLand(landId, true);
        if (MainController.PopupController.PopupMap.gameObject.activeSelf)
        {
            MainController.PopupController.PopupMap.RefreshInfo();
        }

        MainController.WarningController.MapWarning();
        SaveData();
        return true;
    }
    #endregion

    #region Offline Earning
    /// <summary>
    /// Offline time comes from seconds when it is nonzero, otherwise from LastTimePlay. With no
    /// recorded play time, or under 10 minutes, the result is 0. Above that, earnings taper in
    /// two-hour bands at 2%, 1%, 0.5% and 0.25% of the per-second profit and stop growing after 8
    /// hours. For example, 3 hours at 100 per second gives 100×7200×0.02 + 100×3600×0.01 = 18000
    /// before the nest bonus.
    /// </summary>
    public double GetOfflineEarning(int seconds = 0)
    {
        double goldTimeProfit = 0;
        TimeSpan currentTime;
        var rate1 = 0.02f;
        var rate2 = 0.01f;
        var rate3 = 0.005f;
        var rate4 = 0.0025f;
        if (seconds != 0)
        {
            currentTime = TimeSpan.FromSeconds(seconds);
        }
        else if (DataManager.Instance.SavegameData.LastTimePlay != DateTime.MinValue)
        {
            currentTime = DateTime.Now - DataManager.Instance.SavegameData.LastTimePlay;
        }
        else
        {
            return OfflineEarningAdditionNestUpgrade(goldTimeProfit);
        }

        var profitProduceGoldPerTime = MainController.AntUpgradeManager.CalculateEarningGamePerSecond(true);

        if (currentTime.TotalMinutes < 10)
        {
            return OfflineEarningAdditionNestUpgrade(goldTimeProfit);
        }

        if (currentTime.TotalHours < 2)
        {
            goldTimeProfit += profitProduceGoldPerTime * currentTime.TotalSeconds * rate1;
            return OfflineEarningAdditionNestUpgrade(goldTimeProfit);
        }

        if (currentTime.TotalHours < 4)
        {
            goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate1;
            goldTimeProfit += profitProduceGoldPerTime * (currentTime.TotalSeconds - 2 * 60 * 60) * rate2;
            return OfflineEarningAdditionNestUpgrade(goldTimeProfit);
        }

        if (currentTime.TotalHours < 6)
        {
            goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate1;
            goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate2;
            goldTimeProfit += profitProduceGoldPerTime * (currentTime.TotalSeconds - 4 * 60 * 60) * rate3;
            return OfflineEarningAdditionNestUpgrade(goldTimeProfit);
        }

        if (currentTime.TotalHours < 8)
        {
            goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate1;
            goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate2;
            goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate3;
            goldTimeProfit += profitProduceGoldPerTime * (currentTime.TotalSeconds - 6 * 60 * 60) * rate4;
            return OfflineEarningAdditionNestUpgrade(goldTimeProfit);
        }

        goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate1;
        goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate2;
        goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate3;
        goldTimeProfit += profitProduceGoldPerTime * 2 * 60 * 60 * rate4;
        return OfflineEarningAdditionNestUpgrade(goldTimeProfit);
    }

    /// <summary>
    /// Doubles the amount once any land above 1 is unlocked, then adds the nest offline bonus as a
    /// fraction. For example, 1000 with land 2 unlocked and a bonus of 0.5 gives 1000×2×1.5 = 3000.
    /// </summary>
    double OfflineEarningAdditionNestUpgrade(double money)
    {
        var level = this.GetHighestMapUnlocked() > 1 ? 2 : 1;
        var addition = MainController.NestUpgradeManager.GetOflineEarningCurrentLand();
        Debug.Log("Check offline Earning Addition: " + level + " - " + addition + " - " + money);
        return money * level * (1 + addition);
    }
    #endregion

    #region Money
    /// <summary>
    /// Four seconds of earnings plus a quarter of the current level's level-up reward;
    /// MoneyRewardDouble triples this amount.
    /// </summary>
    public double MoneyRewardBase()
    {
        return MainController.AntUpgradeManager.CalculateEarningGamePerSecond(true) * 4f + (float)DataManager.Instance.GetLevelParam(MainController.LevelManager.CurrentLevel).LevelupReward / 4f;
    }

    public double MoneyRewardDouble()
    {
        return MoneyRewardBase() * 3;
    }
    #endregion

    #region Food
    /// <summary>
    /// A tap pays a thirtieth of the map's per-second profit, multiplied by 2^(3/(level+2)), a
    /// factor that falls toward 1 as the level rises, and then by the nest tap bonus. At level 1
    /// the factor is 2, so a profit of 300 pays 20 before the bonus.
    /// </summary>
    public double GetTapForFood()
    {
        double tapMoney = GetCurrentMapProfit() * Mathf.Pow(2, 3f / (MainController.LevelManager.CurrentLevel + 2)) / 30;
        tapMoney *= 1f + MainController.NestUpgradeManager.GetTapProfitCurrentLand();
        return tapMoney;
    }
    #endregion

    public double GetCurrentMapProfit()
    {
        return CalculateProfitMap(CurrentLandId);
    }

    public double CalculateProfitMap(int landId)
    {
        double profit = 0;
        profit += MainController.AntUpgradeManager.CalcalateEarningMapPerSecond(landId, false);
        return profit;
    }

    /// <summary>
    /// Scales the map's earning by MultiplierReset[NumberReset - 1] once the land has been reset,
    /// and returns 0 when NumberReset is at or past the length of that list.
    /// </summary>
    public double CalculateProfitMapNextReset(int landId)
    {
        double profit = 0;
        var land = DataManager.Instance.GetLandParam(landId);
        var landData = MainController.DataController.m_LandData[landId];
        profit += MainController.AntUpgradeManager.CalcalateEarningMapPerSecond(landId, false);
        if (landData.NumberReset >= land.MultiplierReset.Count)
        {
            profit = 0;
        }
        else if (landData.NumberReset > 0)
        {
            profit *= land.MultiplierReset[landData.NumberReset - 1];
        }
        return profit;
    }

    /// <summary>
    /// Land 2 gives 10 gems, land 3 gives 20, and so on.
    /// </summary>
    public int GetGemRewardUnlockNewMap(int landId)
    {
        return 10 + (landId - 2) * 10;
    }

    #region Clean and check map
    /// <summary>
    /// Scans keys from highest down and returns the first unlocked land, or 1 if no land is
    /// unlocked.
    /// </summary>
    public int GetHighestMapUnlocked()
    {
        var id = 1;
        foreach (var item in MainController.DataController.m_LandData.OrderByDescending(key => key.Key))
        {
            if (item.Value.IsUnlock)
            {
                id = item.Value.LandId;
                break;
            }
        }
        return id;
    }

    public bool CurrentLandIsReset()
    {
        return CurrentLandData.NumberReset > 0;
    }

    public void ClearMap()
    {
        foreach (Transform item in MapParent.transform)
        {
            Destroy(item.gameObject);
        }
    }

    public void ClearAnt()
    {
        foreach (Transform item in AntParent.transform)
        {
            Destroy(item.gameObject);
        }
    }

    public void ClearFood()
    {
        foreach (Transform item in FoodParent.transform)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Effects are only deactivated, not destroyed, and only the children that carry EffMoneyAnt.
    /// </summary>
    public void ClearEffect()
    {
        foreach (Transform item in EffectParent.transform)
        {
            if (item.GetComponent<EffMoneyAnt>() != null)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The food shadow is parented under FoodParent, so ClearFood removes it as well.
    /// </summary>
    private void CleanMap()
    {
        ClearMap();
        ClearFood();
        ClearAnt();
        ClearEffect();
    }
    #endregion
}
