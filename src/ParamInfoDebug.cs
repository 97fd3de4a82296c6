/*
 * Debug overlay that counts play time and shows it next to the saved offline time. Start seeds the
 * counter from SavegameData.TotalTimePlay. Each time about a second of real time passes, the
 * counter gains the game's debug speed in seconds. Every GUI pass draws the label and writes the
 * counter back to the save data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ParamInfoDebug : BaseController
{
    float deltaTime = 0.0f;
    private float countTick = 0f;
    private double totalSecond = 0f;
    private float tick = 1f;
    void Start()
    {
        countTick = 0;
        tick = 1;
        totalSecond = DataManager.Instance.SavegameData.TotalTimePlay.TotalSeconds;
    }

    void Update()
    {
        // The frame that reaches the tick doesn't add its delta, so each step takes one second
        // plus about a frame. At speed 4 each step adds 4 seconds.
        if (countTick >= tick)
        {
            totalSecond += MainController.GameController.GameDebugSpeed;
            countTick = 0;
        }
        else
        {
            countTick += Time.deltaTime;
        }
    }

    void OnGUI()
    {
        DisplayInfo();
    }

    void DisplayInfo()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // The label starts at 30% of the screen width, to the right of the frame-rate readout.
        Rect rect = new Rect((w * 30 / 100), 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 140;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);

        TimeSpan time = TimeSpan.FromSeconds(totalSecond);

        // Total hours are floored rather than wrapped at 24, so 90061 seconds reads 25:01:01.
        string text = string.Format("Time Play: {0:D2}:{1:D2}:{2:D2}",
            (int)Math.Floor(time.TotalHours),
            time.Minutes,
            time.Seconds);

        TimeSpan offlineTime = DataManager.Instance.SavegameData.TotalTimeOffline;
        text += string.Format(" | Time Offline: {0:D2}:{1:D2}:{2:D2}",
            (int)Math.Floor(offlineTime.TotalHours),
            offlineTime.Minutes,
            offlineTime.Seconds);
        GUI.Label(rect, text, style);

        // Overwrites the saved play time on every GUI call.
        DataManager.Instance.SavegameData.TotalTimePlay = time;
    }
}
