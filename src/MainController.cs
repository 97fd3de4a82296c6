/*
 * Acts as the persistent hub of the game. It collects child controllers, sets a reference screen
 * size, initializes saved data and purchasing, and reacts to app lifecycle events. Pausing or
 * quitting goes through OnAppInactive, which records booster times and the last play time,
 * schedules notifications and saves. Resuming restores booster timers and computes offline
 * earnings. LoadScene stores arguments that the next scene reads back through
 * GetLoadSceneArguments.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainController : BaseController
{
    // Auto Get Component
    [HideInInspector]
    public AudioController AudioController;
    [HideInInspector]
    public FacebookController FacebookController;
    [HideInInspector]
    public AdController AdController;
    [HideInInspector]
    public AnalyticController AnalyticController;
    [HideInInspector]
    public PopupController PopupController;
    [HideInInspector]
    public SceneTransitionController SceneTransitionController;
    [HideInInspector]
    public LocalNotificationController LocalNotificationController;
    [HideInInspector]
    public PurchaseController PurchaseController;
    [HideInInspector]
    public FacebookHelper FacebookHelper;
    /// <summary>
    /// The fields from GameController through WarningController are not assigned in this class.
    /// </summary>
    [HideInInspector]
    public GameController GameController;
    [HideInInspector]
    public GameUIController GameUIController;
    [HideInInspector]
    public AntUpgradeManager AntUpgradeManager;
    [HideInInspector]
    public MapManager MapManager;
    [HideInInspector]
    public LevelManager LevelManager;
    [HideInInspector]
    public LoadDataFromServer LoadDataFromServer;
    [HideInInspector]
    public NestUpgradeManager NestUpgradeManager;
    [HideInInspector]
    public BoosterManager BoosterManager;
    [HideInInspector]
    public ShopManager ShopManager;
    [HideInInspector]
    public GameFlowController GameFlowController;
    [HideInInspector]
    public WarningController WarningController;
    [HideInInspector]
    public DataController DataController;

    public GameObject EffectContainer;
    public string[] loadSceneArguments;

    public DateTime TimeStart;
    public DateTime TimeStartPause;
    public DateTime TimeEndPause;

    public bool IsSaveData = true;

    public override void Awake()
    {
        base.Awake();
        CONST.SCREEN_WIDTH = 720;
        // Keeps the screen's aspect ratio at a fixed width of 720; a 1080 by 2340 screen gives 720
        // * 2340 / 1080 = 1560.
        CONST.SCREEN_HEIGHT = CONST.SCREEN_WIDTH * Screen.height / Screen.width;
        print(CONST.SCREEN_WIDTH + "x" + CONST.SCREEN_HEIGHT);
        AudioController = GetComponentInChildren<AudioController>(true);
        FacebookController = GetComponentInChildren<FacebookController>(true);
        AdController = GetComponentInChildren<AdController>(true);
        AnalyticController = GetComponentInChildren<AnalyticController>(true);
        PopupController = GetComponentInChildren<PopupController>(true);
        SceneTransitionController = GetComponentInChildren<SceneTransitionController>(true);
        LocalNotificationController = GetComponentInChildren<LocalNotificationController>(true);
        PurchaseController = GetComponentInChildren<PurchaseController>(true);
        FacebookHelper = GetComponentInChildren<FacebookHelper>(true);
        DataController = GetComponentInChildren<DataController>(true);
        // AudioController must already be found above, since the background music starts here.
        AudioController.PlayLoop("Audio/background");
    }

    public override void Start()
    {
        TimeStart = DateTime.Now;
        IsSaveData = true;
        // Keeps this controller and its children alive across scene loads.
        DontDestroyOnLoad(this);

        // Runs in Start, so child controllers active at load have already finished their Awake.
        DataManager.Instance.Init();
        DataController.InitAll();
        PurchaseController.InitializePurchasing();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Update()
    {
        
    }

    void OnApplicationPause(bool isPause)
    {
        Debug.Log("On Application Pause: " + isPause);
        if (isPause)
        {
            // The pause start is stored so that OnResume can log the paused span.
            TimeStartPause = DateTime.Now;
            OnAppInactive();
        }
        else
        {
            OnResume();
        }
    }

    void OnResume()
    {
        TimeEndPause = DateTime.Now;
        Debug.Log("Time Pause: " + TimeStartPause + " - " + TimeEndPause);
        MainController.BoosterManager.UpdateAllTimeStartWhenGamePause();
        // Offline earnings are computed in a coroutine run by this controller, which stays alive
        // across scenes.
        StartCoroutine(MainController.GameController.GetOfflineEarning());
        MainController.AdController.AdmobController.ResetPositionBottom();
    }

    void OnApplicationQuit()
    {
        OnAppInactive();
    }

    public void OnAppInactive()
    {
        MainController.BoosterManager.SaveAllTimeWhenAppClose();
        // Stamped before Savegame, so the written save includes the moment the app went inactive.
        DataManager.Instance.SavegameData.LastTimePlay = DateTime.Now;
        ScheduleNotification();
        // When IsSaveData is false, booster times and notifications are still handled, but nothing
        // is written.
        if (IsSaveData)
        {
            DataManager.Instance.Savegame(null);
        }
    }

    void ScheduleNotification()
    {
        LocalNotificationController.ScheduleAllNotification();
    }

    public void LoadScene(string sceneName, params string[] args)
    {
        // Arguments are stored before the transition starts, so the next scene can read them once
        // it has loaded.
        loadSceneArguments = args;
        SceneTransitionController.LoadScene(sceneName);
        PopupController.HideAllPopup();
    }

    // args start from 0
    public string GetLoadSceneArguments(int index)
    {
        // Returns null when no arguments were stored or the index is past the end; after
        // LoadScene("Game", "3"), index 0 gives "3" and index 1 gives null.
        if (loadSceneArguments != null && loadSceneArguments.Length > index)
        {
            return loadSceneArguments[index];
        }
        return null;
    }

    public void ClearEffectContainer()
    {
        foreach (Transform child in EffectContainer.transform)
        {
            // Unity's Destroy is deferred to the end of the frame, so removing children while
            // iterating the transform does not disturb the loop.
            Destroy(child.gameObject);
        }
    }
}
