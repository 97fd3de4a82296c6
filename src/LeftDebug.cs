/*
 * Debug panel that wires buttons and fields to MainController subsystems and to SavegameData. It
 * covers clearing prefs, offline earnings, level changes, map reset, money and gem grants, server
 * data loading and game speed. OnOff shows or hides the Container holding these controls.
 */
using UnityEngine;
using UnityEngine.UI;


public class LeftDebug : BaseController
{
    public Button OnOff;
    public GameObject Container;

    [Header("Config")]
    public Button ClearData;
    public InputField OflineEarningField;
    public Button GetOfflineEarning;
    public Button IncreaLevel;
    public Button DescreaLevel;
    public Button ResetMap;

    [Header("Add Money")]
    public Button ButtonAddMoney;

    public Button ButtonAddMoneyx10;

    public Button ButtonAddMoneyx100;

    public Button ButtonAddGem;

    [Header("Load Data")]
    public Button LoadAllDataFromServer;

    public Toggle AutoLoadData;
    public InputField HostServerField;

    [Header("Speed X")]
    public Button SpeedX1;

    public Button SpeedX4;
    public Button SpeedX8;

    /// <summary>
    /// An empty HOST_SERVER is given the loader's default host first, so the host field later shows
    /// a real value.
    /// </summary>
    void Start()
    {
        //Init default server
        if (string.IsNullOrEmpty(DataManager.Instance.SavegameData.HOST_SERVER))
        {
            DataManager.Instance.SavegameData.HOST_SERVER = MainController.LoadDataFromServer.HOST;
        }

        base.Start();
        // Besides deleting every PlayerPrefs key, this clears MainController.IsSaveData.
        ClearData.onClick.AddListener(() =>
        {
            PlayerPrefs.DeleteAll();
            MainController.IsSaveData = false;
        });

        OnOff.onClick.AddListener(() =>
        {
            Container.gameObject.SetActive(!Container.gameObject.activeSelf);
        });

        GetOfflineEarning.onClick.AddListener(() =>
        {
            // If parsing fails, timeHours stays 0. Input "1.5" becomes 5400 seconds, with any
            // fractional second rounded up.
            float.TryParse(OflineEarningField.text, out float timeHours);
            int timeSeconds = Mathf.CeilToInt(timeHours * 60 * 60);

            MainController.PopupController.PopupOfflineEarning.Show(timeSeconds);
        });

        IncreaLevel.onClick.AddListener(() =>
        {
            MainController.LevelManager.LevelUp(1);
        });

        DescreaLevel.onClick.AddListener(() =>
        {
            MainController.LevelManager.LevelDown();
        });

        ResetMap.onClick.AddListener(() =>
        {
            // Resets the land that is currently shown, passing false as the second argument.
            MainController.MapManager.ResetMap(MainController.MapManager.CurrentLandId, false);
        });

        ButtonAddMoney.onClick.AddListener(() =>
        {
            // The three money buttons add fixed amounts: 1e6, 1e12 and 1e30.
            MainController.GameController.AddMoney(1000000);
        });

        ButtonAddMoneyx10.onClick.AddListener(() =>
        {
            MainController.GameController.AddMoney(1000000000000);
        });

        ButtonAddMoneyx100.onClick.AddListener(() =>
        {
            MainController.GameController.AddMoney(1e30);
        });

        ButtonAddGem.onClick.AddListener(() =>
        {
            MainController.GameController.AddGem(1000);
        });

        LoadAllDataFromServer.onClick.AddListener(() =>
        {
            // The loading popup is shown before the server load starts.
            MainController.PopupController.PopupLoading.Show(string.Empty);
            MainController.LoadDataFromServer.LoadAll();
        });

        //Auto load
        AutoLoadData.isOn = DataManager.Instance.SavegameData.AutoLoadData;
        // isOn is set before the listener is attached, so loading the saved value doesn't write it
        // straight back.
        AutoLoadData.onValueChanged.AddListener(val => DataManager.Instance.SavegameData.AutoLoadData = val);
        //Hot server data debug
        HostServerField.text = DataManager.Instance.SavegameData.HOST_SERVER;
        // Every edit of the field is stored immediately as the host, with no validation.
        HostServerField.onValueChanged.AddListener(val => DataManager.Instance.SavegameData.HOST_SERVER = val);

        //Speed x 
        SpeedX1.onClick.AddListener(() => MainController.GameController.SpeedUpGame(1));
        // The speed buttons pass multipliers of 1, 4 and 8 to SpeedUpGame.
        SpeedX4.onClick.AddListener(() => MainController.GameController.SpeedUpGame(4));
        SpeedX8.onClick.AddListener(() => MainController.GameController.SpeedUpGame(8));
    }

    private void SaveData()
    {
    }

    void Update()
    {
    }
}
