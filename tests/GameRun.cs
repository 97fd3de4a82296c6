using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a fresh game the way the host does and gives the tests the host's own verbs.
public static class GameRun
{
    public static string SaveFolder;

    public static MainController Main => BaseController.MainController;

    // A fresh game in a new save folder, or, with restart, a new run of the program on the same save.
    public static void Start(bool restart = false)
    {
        if (!restart || SaveFolder == null)
        {
            SaveFolder = Directory.CreateTempSubdirectory("ant-test-").FullName;
        }
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", SaveFolder);
        Engine.Reset();
        typeof(DataManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Start();
        Host.Wait(3f);
    }

    public static string Text(string name) => Host.Find(name)?.GetComponent<UnityEngine.UI.Text>()?.text;

    public static bool Shows(string popup) => Host.Find(popup + "(Clone)") != null;

    public static bool Printed(string text) => Host.Look().Any(line => line.Contains(text));

    public static void NoExceptions() => Assert.Equal(0, Engine.ExceptionCount);
}
