/*
 * Tracks which game features are unlocked and unlocks them when the player's level or ant count
 * reaches a threshold. Awake registers the controller, builds a fixed table of eight features with
 * their trigger type and required value, and copies each saved Unlocked flag over the defaults.
 * Start runs all three checks once, and the same methods are public so callers can re-run them.
 * Each check walks the table in enum order, unlocks matching locked entries, triggers the
 * feature's UI or popup, and finally points SavegameData at this table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum EGameFlowType
{
    LEVEL,
    ANT,
    NEST_UPGRADE
}

public class GameFlowController : BaseController
{
    /// <summary>
    /// One entry per EUnlockFeature; only Unlocked is restored from the save, so trigger types and
    /// thresholds always come from InitData.
    /// </summary>
    public Dictionary<EUnlockFeature, GameFlowData> m_GameFlowData = new Dictionary<EUnlockFeature, GameFlowData>();

    public GameFlowController() { }

    void Awake()
    {
        MainController.GameFlowController = this;
        InitData();

        // Saved entries for features not in the table are ignored; with an empty save every
        // feature stays locked until the checks in Start run.
        if (DataManager.Instance.SavegameData.SaveGameFlowData.Count > 0)
        {
            foreach (KeyValuePair<EUnlockFeature, GameFlowData> item in m_GameFlowData)
            {
                if (DataManager.Instance.SavegameData.SaveGameFlowData.ContainsKey(item.Key))
                {
                    GameFlowData newData = DataManager.Instance.SavegameData.SaveGameFlowData[item.Key];
                    if (newData != null)
                    {
                        item.Value.Unlocked = newData.Unlocked;
                    }
                }
            }
        }
    }

    /// <summary>
    /// LEVEL entries compare RequireValue with LevelManager.CurrentLevel, ANT entries compare it
    /// with the total ant count across all maps, and NEST_UPGRADE entries pass it to
    /// NestUpgradeManager.CheckNestIdUnlocked.
    /// </summary>
    void InitData()
    {
        m_GameFlowData.Add(EUnlockFeature.TAP_FOOD, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.TAP_FOOD,
            FlowType = EGameFlowType.ANT,
            RequireValue = 2,
            Unlocked = false
        });

        m_GameFlowData.Add(EUnlockFeature.TAP_ANT, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.TAP_ANT,
            FlowType = EGameFlowType.LEVEL,
            RequireValue = 1,
            Unlocked = false
        });

        m_GameFlowData.Add(EUnlockFeature.BOOSTER, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.BOOSTER,
            FlowType = EGameFlowType.ANT,
            RequireValue = 20,
            Unlocked = false
        });

        m_GameFlowData.Add(EUnlockFeature.NEST_UPGRADE, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.NEST_UPGRADE,
            FlowType = EGameFlowType.LEVEL,
            RequireValue = 4,
            Unlocked = false
        });

        m_GameFlowData.Add(EUnlockFeature.RAIN_MONEY, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.RAIN_MONEY,
            FlowType = EGameFlowType.LEVEL,
            RequireValue = 6,
            Unlocked = false
        });

        m_GameFlowData.Add(EUnlockFeature.SWIPE_OR_HOLD, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.SWIPE_OR_HOLD,
            FlowType = EGameFlowType.LEVEL,
            RequireValue = 3,
            Unlocked = false
        });

        m_GameFlowData.Add(EUnlockFeature.DOUBLE_AUTO_TAP, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.DOUBLE_AUTO_TAP,
            FlowType = EGameFlowType.LEVEL,
            RequireValue = 12,
            Unlocked = false
        });

        m_GameFlowData.Add(EUnlockFeature.RAIN_MONEY_2H, new GameFlowData()
        {
            FeatureUnlock = EUnlockFeature.RAIN_MONEY_2H,
            FlowType = EGameFlowType.LEVEL,
            RequireValue = 18,
            Unlocked = false
        });
    }

    void Start()
    {
        HanldeWhenLevelUp();
        HanldeByNumberAnt();
        HanldeWhenUnlockNest();
    }

    void Update()
    {
    }

    public void HanldeWhenLevelUp()
    {
        // Ordering by key follows the enum's declaration order, so popups appear in that order: on
        // a fresh save at level 4, TAP_ANT (1), NEST_UPGRADE (4) and SWIPE_OR_HOLD (3) unlock and
        // their popups are shown in that sequence.
        foreach (var item in m_GameFlowData.OrderBy(key => key.Key))
        {
            GameFlowData flow = item.Value;

            if (flow.FlowType == EGameFlowType.LEVEL && flow.Unlocked == false && MainController.LevelManager.CurrentLevel >= flow.RequireValue)
            {
                flow.Unlocked = true;

                // NEST_UPGRADE also enables its UI before its popup is shown.
                if(flow.FeatureUnlock == EUnlockFeature.NEST_UPGRADE)
                {
                    MainController.GameUIController.UnlockNestUpgrade();
                }

                // TAP_FOOD gets no popup here; in the table it is an ANT flow, so it is unlocked
                // by HanldeByNumberAnt instead.
                if (flow.FeatureUnlock == EUnlockFeature.TAP_FOOD)
                {
                    continue;
                }

                if (flow.FeatureUnlock == EUnlockFeature.RAIN_MONEY)
                {
                    Debug.Log("Unlock Rain Money");
                }

                MainController.PopupController.PopupUnlockFeature.Show(flow.FeatureUnlock);
            }
        }

        // Runs even when nothing was unlocked.
        SaveData();
    }

    public void HanldeByNumberAnt()
    {
        foreach (var item in m_GameFlowData.OrderBy(key => key.Key))
        {
            GameFlowData flow = item.Value;
            // Example: with 2 ants TAP_FOOD unlocks and shows the tap hint; with 20 ants BOOSTER
            // unlocks and starts the transport booster; neither shows a popup.
            if (flow.FlowType == EGameFlowType.ANT && flow.Unlocked == false && MainController.AntUpgradeManager.GetNumberAntAllMap() >= flow.RequireValue)
            {
                flow.Unlocked = true;

                if (flow.FeatureUnlock == EUnlockFeature.BOOSTER)
                {
                    MainController.BoosterManager.IsBoosterActiveFirstTime = true;
                    MainController.BoosterManager.ActiveBoosterTransport();
                    continue;
                }
                else if(flow.FeatureUnlock == EUnlockFeature.TAP_FOOD)
                {
                    MainController.GameUIController.InitFingerPointForTapFood();
                    continue;
                }

                MainController.PopupController.PopupUnlockFeature.Show(flow.FeatureUnlock);
            }
        }
        SaveData();
    }

    public void HanldeWhenUnlockNest()
    {
        foreach (var item in m_GameFlowData.OrderBy(key => key.Key))
        {
            GameFlowData flow = item.Value;
            if (flow.FlowType == EGameFlowType.NEST_UPGRADE && flow.Unlocked == false && MainController.NestUpgradeManager.CheckNestIdUnlocked(flow.RequireValue))
            {
                flow.Unlocked = true;
                MainController.PopupController.PopupUnlockFeature.Show(flow.FeatureUnlock);
            }
        }
        SaveData();
    }

    private void PopupUnlockBoosterOnHide()
    {
        MainController.BoosterManager.ActiveBoosterTransport();
    }

    public bool IsUnlockedFeature(EUnlockFeature feature)
    {
        // The indexer throws KeyNotFoundException for a missing key; InitData adds all eight
        // EUnlockFeature values, so every current value is present.
        return m_GameFlowData[feature].Unlocked;
    }

    private void SaveData()
    {
        // Assigns the dictionary reference rather than a copy, so the save and this controller
        // share the same entries.
        DataManager.Instance.SavegameData.SaveGameFlowData = m_GameFlowData;
    }
}
