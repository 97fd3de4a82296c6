using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a fresh game the way the host does; the shared state setters and checks of the tests.
public static class GameRun
{
    static string _saveFolder;

    public static MainController M => BaseController.MainController;
    public static SavegameData Save => DataManager.Instance.SavegameData;
    public static double Money => M.GameController.Money;

    // A fresh game in a new save folder, or, with restart, a new run of the program on the same save.
    public static void Start(bool restart = false)
    {
        if (!restart || _saveFolder == null)
        {
            _saveFolder = Directory.CreateTempSubdirectory("ant-test-").FullName;
        }
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", _saveFolder);
        Engine.Reset();
        typeof(DataManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Start();
        Host.Wait(3f);
    }

    public static string Text(string name) => Host.Find(name)?.GetComponent<UnityEngine.UI.Text>()?.text;

    public static bool Active(string name) => Host.Find(name) != null;

    public static bool Shows(string popup) => Active(popup + "(Clone)");

    public static void Click(string name) => Assert.True(Host.Click(name), name);

    public static void NoExceptions() => Assert.Equal(0, Engine.ExceptionCount);

    // What the game prints while the action runs.
    public static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }

    // The offline earning for that many seconds as the popup shows it.
    public static string Offer(int seconds) => "$" + NumberFormatter.MinifyFormat(M.MapManager.GetOfflineEarning(seconds), true);

    public static void AddMoney(double value) => M.GameController.AddMoney(value);

    public static void SetMoney(double value) => AddMoney(value - Money);

    public static void SetAnts(int id, int number, int level = 1)
    {
        var data = M.DataController.AntData[id];
        data.NumberAnt = number;
        data.UpgradeLevel = level;
        AddMoney(0);
    }

    public static void LevelTo(int level)
    {
        while (M.LevelManager.CurrentLevel < level)
        {
            Host.Click("IncreaLevel");
        }
    }

    public static void FillLevel()
    {
        M.LevelManager.UpdateValueProcess(M.LevelManager.ValueNeedToLevelUp);
    }

    // Two ants open TAP_FOOD; the first still waits for its tap-ant hint, so only taps earn.
    public static void OpenTapFood()
    {
        Host.Wait(7);
        SetMoney(12.5);
        Host.Click("ButtonBuyAnt");
    }
}
