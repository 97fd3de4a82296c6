/*
 * Tracks the player's level and the progress value toward the next level, reading both from the
 * savegame and writing them back on each change. Progress accumulates through UpdateValueProcess
 * until it reaches the level's ValueNeed from DataManager. Then the manager latches IsLevelUp,
 * stops accepting progress and enables the pulsing level-up button. If the player waits 60
 * seconds, it shows a tutorial finger prompt. LevelUp pays the reward, advances the level, resets
 * progress and notifies the UI, warnings, popups and game flow.
 */
using System.Linq;
using UnityEngine;

public class LevelManager :BaseController
{
    [HideInInspector]
    public bool IsLevelUp;
    [HideInInspector]
    public int CurrentLevel;

    [HideInInspector]
    public double CurrentProcessValue;

    [HideInInspector]
    public double ValueNeedToLevelUp;

    /// <summary>
    /// MinValue means no ready time is recorded, and Update will not start the tutorial countdown
    /// until LevelUpReady stores one.
    /// </summary>
    [HideInInspector]
    public System.DateTime TimeLevelUpReady;
    
    private bool _isShowTutorialLevelUp;

    private void Awake()
    {
        MainController.LevelManager = this;
        // A saved level of 0 is treated as level 1.
        CurrentLevel = DataManager.Instance.SavegameData.Level == 0 ? 1 : DataManager.Instance.SavegameData.Level;
    }

    // Start is called before the first frame update
    void Start()
    {
        CurrentProcessValue = DataManager.Instance.SavegameData.LevelProcessValue;
        ValueNeedToLevelUp = DataManager.Instance.GetLevelParam(CurrentLevel).ValueNeed;
        Debug.Log("Level Manager: " + CurrentProcessValue + " Need: " + ValueNeedToLevelUp);
        IsLevelUp = CheckLevelUp();
        MainController.GameUIController.SetActiveLevelUpButton(IsLevelUp);
        // Set instantly; for example, 300 of 1200 shows 0.25.
        MainController.GameUIController.SetLevelProcessWithoutEffect((float) (CurrentProcessValue / ValueNeedToLevelUp));
    }

    private void Update()
    {
        if (!IsLevelUp)
        {
            return;
        }
        
        if (!_isShowTutorialLevelUp && TimeLevelUpReady != System.DateTime.MinValue)
        {
            // Checked every frame while ready. _isShowTutorialLevelUp lets the prompt appear only
            // once until LevelUp resets it.
            if ((System.DateTime.Now - TimeLevelUpReady).TotalSeconds >= 60)
            {
                TutorialLevelUp();
            }
        }
    }

    /// <summary>
    /// Called by LoadDataFromServer after level data is reloaded. The new ValueNeed can flip
    /// IsLevelUp without changing the stored progress.
    /// </summary>
    public void RefreshInfo()
    {
        ValueNeedToLevelUp = DataManager.Instance.GetLevelParam(CurrentLevel).ValueNeed;
        IsLevelUp = CheckLevelUp();
        MainController.GameUIController.SetActiveLevelUpButton(IsLevelUp);
        MainController.GameUIController.SetLevelProcessWithoutEffect((float) (CurrentProcessValue / ValueNeedToLevelUp));
        MainController.GameUIController.UpdateFoodNeed();
    }
    
    /// <summary>
    /// Once ready, any further progress is dropped. For example, with a need of 1000 and progress
    /// of 900, adding 250 gives 1150, which turns on ready and fills the bar to 1. LevelUp later
    /// resets progress to 0, so the extra 150 is not carried over.
    /// </summary>
    public void UpdateValueProcess(double value)
    {
        if (IsLevelUp)
        {
            return;
        }
        CurrentProcessValue += value;
        if (CurrentProcessValue >= ValueNeedToLevelUp)
        {
            IsLevelUp = true;
            LevelUpReady();
            MainController.GameUIController.SetActiveLevelUpButton(true);
            MainController.GameUIController.UpdateLevelProgress(1f);
        }
        else
        {
            MainController.GameUIController.UpdateLevelProgress((float) (CurrentProcessValue / ValueNeedToLevelUp));
        }
        
        Save();
    }

    public void LevelUpReady()
    {
        TimeLevelUpReady = System.DateTime.Now;
    }

    public void TutorialLevelUp()
    {
        _isShowTutorialLevelUp = true;
        MainController.GameUIController.InitFingerPointForLevelUp();
    }

    /// <summary>
    /// param multiplies the reward, so 2 doubles it. For gems, the value is cast to int before
    /// multiplying.
    /// </summary>
    public void LevelUp(int param = 1)
    {
        double value;
        EMoneyType type;
        // The reward is read before CurrentLevel is incremented, because GetCurrentReward depends
        // on the current level.
        GetCurrentReward(out value, out type);

        if (type == EMoneyType.MONEY)
        {
            MainController.GameController.AddMoney(value * param);
        }
        else
        {
            MainController.GameController.AddGem((int)value * param);
        }
        
        IsLevelUp = false;
        CurrentLevel++;
        CurrentProcessValue = 0;
        ValueNeedToLevelUp = DataManager.Instance.GetLevelParam(CurrentLevel).ValueNeed;
        Save();
        MainController.GameUIController.SetActiveLevelUpButton(IsLevelUp);
        MainController.GameUIController.UpdateLevel();
        MainController.GameUIController.UpdateLevelProgress(0f);
        MainController.GameUIController.UpdateFoodNeed();
        MainController.WarningController.MapWarning();
        MainController.WarningController.NestWarning();
        // The nest info is refreshed only when the ant popup exists, is open and has tab 1
        // selected.
        if (MainController.PopupController._popupAnt != null && MainController.PopupController._popupAnt.gameObject.activeSelf && MainController.PopupController._popupAnt.Tabs.Value == 1)
        {
            MainController.PopupController.PopupAnt.RefreshInfoNest();
        }
        
        if (MainController.PopupController._popupLevelUp != null && MainController.PopupController._popupLevelUp.gameObject.activeSelf)
        {
            MainController.PopupController.PopupLevelUp.Hide();
        }
        MainController.GameFlowController.HanldeWhenLevelUp();
        MainController.GameUIController.DisableFingerPoint();
        _isShowTutorialLevelUp = false;

        // Logs an analytics event only for levels listed in PLAY_LEVEL_SAVE.
        if (ANALYTIC_EVENT.PLAY_LEVEL_SAVE.Contains(CurrentLevel))
        {
            MainController.AnalyticController.LogEvent("play_level_" + CurrentLevel);
        }
    }

    /// <summary>
    /// Never goes below level 1. CurrentProcessValue is left unchanged.
    /// </summary>
    public void LevelDown()
    {
        if (CurrentLevel <= 1)
        {
            return;
        }

        CurrentLevel--;
        ValueNeedToLevelUp = DataManager.Instance.GetLevelParam(CurrentLevel).ValueNeed;
        MainController.GameUIController.UpdateLevel();
        MainController.GameUIController.UpdateLevelProgress(0f);
        MainController.GameUIController.UpdateFoodNeed();
        Save();
    }

    public double GetProcess()
    {
        return CurrentProcessValue / DataManager.Instance.GetLevelParam(CurrentLevel).ValueNeed;
    }

    public bool CheckLevelUp()
    {
        Debug.Log("Check Level Up: " + CurrentProcessValue + " Need: " + DataManager.Instance.GetLevelParam(CurrentLevel).ValueNeed + " Current Level" + CurrentLevel);
        return CurrentProcessValue >= DataManager.Instance.GetLevelParam(CurrentLevel).ValueNeed;
    }

    /// <summary>
    /// When the next level is a multiple of 5, the reward is gems equal to that next level: level 4
    /// pays 5 gems and level 9 pays 10. Other levels pay the money LevelupReward from the level
    /// data.
    /// </summary>
    public void GetCurrentReward(out double value, out EMoneyType type)
    {
        if ((CurrentLevel + 1) % 5 == 0)
        {
            type = EMoneyType.GEM;
            value = CurrentLevel + 1;
        }
        else
        {
            type = EMoneyType.MONEY;
            value = DataManager.Instance.GetLevelParam(CurrentLevel).LevelupReward;
        }
    }

    /// <summary>
    /// For example, level 3 with 600 of 1200 returns 3.5.
    /// </summary>
    public float GetCurrentLevelFloat()
    {
        return CurrentLevel + (float) (CurrentProcessValue / ValueNeedToLevelUp);
    }

    /// <summary>
    /// Only writes into the in-memory savegame object held by DataManager.
    /// </summary>
    private void Save()
    {
        DataManager.Instance.SavegameData.Level = CurrentLevel;
        DataManager.Instance.SavegameData.LevelProcessValue = CurrentProcessValue;
    }
}
