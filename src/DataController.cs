/*
 * Builds the runtime nest, land and ant state from the static tables in DataManager, then lays any
 * saved values over it. Each Init method follows the same pattern. It creates a default record for
 * every table entry in ascending key order. If the matching save dictionary is non-empty, it
 * copies saved fields into records whose key exists in both, skipping null saved entries. The save
 * dictionary is then pointed at the runtime dictionary itself, so later edits to these records are
 * visible through SavegameData without a separate copy step.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class DataController : BaseController
{
    /// <summary>
    /// Keyed by LandId from the land table; shared by reference with SavegameData.SaveLandData once
    /// a non-empty save has been merged.
    /// </summary>
    public Dictionary<int, LandData> m_LandData = new Dictionary<int, LandData>();
    public Dictionary<int, NestData> m_NestData = new Dictionary<int, NestData>();
    public Dictionary<int, AntUpgradeData> AntData = new Dictionary<int, AntUpgradeData>();

    public DataController()
    {
    }

    void Awake()
    {
    }

    /// <summary>
    /// Must run once per instance: each Init fills its dictionary with Add, which throws
    /// ArgumentException on a duplicate key, so a second call on already-filled dictionaries fails.
    /// </summary>
    public void InitAll()
    {
        InitNestData();
        InitLandData();
        InitAntData();
    }

    private void InitNestData()
    {
        foreach (var item in DataManager.Instance.NestDictionary.OrderBy(key => key.Key))
        {
            NestData t = new NestData()
            {
                NestId = item.Value.NestId,
                IsUnlock = false,
                CurrentValue = 1
            };

            // Keyed by the record's NestId rather than by the table key.
            m_NestData.Add(item.Value.NestId, t);
        }


        // When the save has no nest entries the defaults are kept and SaveNestData is not
        // reassigned here.
        if (DataManager.Instance.SavegameData.SaveNestData.Count > 0)
        {
            foreach (KeyValuePair<int, NestData> item in m_NestData)
            {
                if (DataManager.Instance.SavegameData.SaveNestData.ContainsKey(item.Key))
                {
                    NestData newData = DataManager.Instance.SavegameData.SaveNestData[item.Key];
                    if (newData != null)
                    {
                        item.Value.IsUnlock = newData.IsUnlock;
                        item.Value.CurrentValue = newData.CurrentValue;
                    }
                }
            }

            DataManager.Instance.SavegameData.SaveNestData = m_NestData;
        }
    }

    private void InitLandData()
    {

        foreach (var item in DataManager.Instance.LandDictionary.OrderBy(key => key.Key))
        {
            LandData t = new LandData()
            {
                LandId = item.Value.LandId,
                NumberReset = 0,
                MultiplierReset = 1,
                IsUnlock = false,
                CurrentLevel = 1,
                CurrentFoodCapacityRemain = DataManager.Instance.GetFoodParam(1 + (item.Value.LandId-1) * 16).Capacity,
                CurrentFoodCapacity = DataManager.Instance.GetFoodParam(1 + (item.Value.LandId - 1) * 16).Capacity,
                CurrentStateFood = 0
            };

            m_LandData.Add(item.Value.LandId, t);

            // Land 1 is unlocked by default with TimeOpen set to now; a saved land 1 entry
            // overwrites both values in the merge below.
            if (item.Value.LandId == 1)
            {
                m_LandData[1].IsUnlock = true;
                m_LandData[1].TimeOpen = DateTime.Now;
            }
        }

        if (DataManager.Instance.SavegameData.SaveLandData.Count > 0)
        {
            foreach (KeyValuePair<int, LandData> item in m_LandData)
            {
                // Saved entries for land ids not in the table are ignored, and table lands absent
                // from the save keep their defaults.
                if(DataManager.Instance.SavegameData.SaveLandData.ContainsKey(item.Key))
                {
                    LandData newData = DataManager.Instance.SavegameData.SaveLandData[item.Key];
                    if (newData != null)
                    {
                        item.Value.NumberReset = newData.NumberReset;
                        item.Value.MultiplierReset = newData.MultiplierReset;
                        item.Value.IsUnlock = newData.IsUnlock;
                        item.Value.CurrentLevel = newData.CurrentLevel;
                        item.Value.CurrentFoodCapacityRemain = newData.CurrentFoodCapacityRemain;
                        item.Value.CurrentFoodCapacity = newData.CurrentFoodCapacity;
                        item.Value.CurrentStateFood = newData.CurrentStateFood;
                        item.Value.TimeOpen = newData.TimeOpen;
                    }
                }
            }

            DataManager.Instance.SavegameData.SaveLandData = m_LandData;
        }

        // Guarantees HighestLandId is at least 1 for a new save, matching the land that is
        // unlocked by default.
        if(DataManager.Instance.SavegameData.HighestLandId < 1)
        {
            DataManager.Instance.SavegameData.HighestLandId = 1;
        }

    }

    private void InitAntData()
    {
        foreach (var item in DataManager.Instance.AntDictionary.OrderBy(key => key.Key))
        {
            // Speed and earning start at the table's base values, with upgrade level 1 and no ants
            // owned.
            AntUpgradeData t = new AntUpgradeData
            {
                AntId = item.Value.AntId,
                LandId = item.Value.LandId,
                UpgradeLevel = 1,
                NumberAnt = 0,
                SpeedCurrent = item.Value.SpeedBase,
                EarningCurrent = item.Value.EarningBase
            };

            AntData.Add(item.Value.AntId, t);
        }

        if (DataManager.Instance.SavegameData.SaveAntData.Count > 0)
        {
            foreach (KeyValuePair<int, AntUpgradeData> item in AntData)
            {
                if (DataManager.Instance.SavegameData.SaveAntData.ContainsKey(item.Key))
                {
                    AntUpgradeData newData = DataManager.Instance.SavegameData.SaveAntData[item.Key];
                    if (newData != null)
                    {
                        item.Value.UpgradeLevel = newData.UpgradeLevel;
                        item.Value.NumberAnt = newData.NumberAnt;
                        item.Value.SpeedCurrent = newData.SpeedCurrent;
                        item.Value.EarningCurrent = newData.EarningCurrent;
                        // LastTimeBuyAntByWatchAd gets no value in the defaults above, so it keeps
                        // its type's default unless the save supplies one.
                        item.Value.LastTimeBuyAntByWatchAd = newData.LastTimeBuyAntByWatchAd;
                    }
                }
            }

            DataManager.Instance.SavegameData.SaveAntData = AntData;
        }
    }
}
