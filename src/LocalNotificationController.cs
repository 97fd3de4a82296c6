/*
 * Schedules local reminder notifications with a randomly chosen title, body and time.
 * ScheduleAllNotification clears earlier notifications and then queues three: one for the next
 * evening, one five to seven days out, and one a few hours from now. Each schedule method picks
 * its text and an absolute time, and ScheduleLocalNotification turns that time into a delay from
 * the current moment.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationController : BaseController
{
    public static readonly List<string> titleListD1 = new List<string>()
    {
        "We are awaiting your return!",
        "Your ants waiting your return!",
        "Your Ants need your help!",
    };
    public static readonly List<string> contentListD1 = new List<string>()
    {
        "We are awaiting your return!",
        "Your ants waiting your return!",
        "Your Ants need your help!",
    };
    public static readonly List<string> titleListD7 = new List<string>()
    {
        "It's been a long time, your ants miss you!",
        "We are expecting your arrival!"
    };
    public static readonly List<string> contentListD7 = new List<string>()
    {
        "It's been a long time, your ants miss you!",
        "We are expecting your arrival!"
    };
    public static readonly List<string> titleListRainMoney = new List<string>()
    {
        "Rain Money Is Ready!",
        "Rain Money Now Avaiable!"
    };
    public static readonly List<string> contentListRainMoney = new List<string>()
    {
        "A lot of money waiting for you.",
        "Collect and just go shoping ant.",
    };

    public override void Start()
    {
        base.Start();
        RegisterForNotifications();
    }

    public void RegisterForNotifications()
    {
    }

    public void ScheduleAllNotification()
    {
        // Cancelling first keeps repeated calls, such as one on every pause, from piling up
        // duplicate reminders.
        CancelAllNotification();
        ScheduleDay1Notification();
        ScheduleDay7Notification();
        ScheduleRainMoney();
    }

    public void ScheduleDay1Notification()
    {
        // The title and body are drawn independently, so they may come from different entries of
        // their lists.
        string title = titleListD1[UnityEngine.Random.Range(0, titleListD1.Count)];
        string content = contentListD1[UnityEngine.Random.Range(0, contentListD1.Count)];
        // The integer Random.Range excludes its upper bound, so this gives tomorrow between 18:00
        // and 20:58; for example, hour 19 and minute 42 give tomorrow at 19:42.
        DateTime notificationDateTime = DateTime.Today.AddDays(1).AddHours(UnityEngine.Random.Range(18, 21)).AddMinutes(UnityEngine.Random.Range(0, 59));
        ScheduleLocalNotification(title, content, notificationDateTime);
    }

    public void ScheduleDay7Notification()
    {
        string title = titleListD7[UnityEngine.Random.Range(0, titleListD7.Count)];
        string content = contentListD7[UnityEngine.Random.Range(0, contentListD7.Count)];
        // Counts from today's midnight: 5, 6 or 7 days ahead, at hour 19 or 20 and minute 0 to 59.
        DateTime notificationDateTime = DateTime.Today.AddDays(UnityEngine.Random.Range(5, 8)).AddHours(UnityEngine.Random.Range(19, 21)).AddMinutes(UnityEngine.Random.Range(0, 60));
        ScheduleLocalNotification(title, content, notificationDateTime);
    }

    public void ScheduleRainMoney()
    {
        string title = titleListRainMoney[UnityEngine.Random.Range(0, titleListRainMoney.Count)];
        string content = contentListRainMoney[UnityEngine.Random.Range(0, contentListRainMoney.Count)];
        // Counts from the current moment rather than from midnight: 4 to 7 hours plus 0 to 58
        // minutes later.
        DateTime notificationDateTime = DateTime.Now.AddHours(UnityEngine.Random.Range(4, 8)).AddMinutes(UnityEngine.Random.Range(0, 59));
        ScheduleLocalNotification(title, content, notificationDateTime);
    }

    public void ScheduleLocalNotification(string title, string content, DateTime notificationDateTime)
    {
        // Converts the absolute time into a delay measured from now; every notification uses a
        // light blue color and the star icon.
        NotificationManager.SendWithAppIcon((notificationDateTime - System.DateTime.Now), title, content, new Color(0, 0.6f, 1), NotificationIcon.Star);
    }

    public void CancelAllNotification()
    {
        NotificationManager.CancelAll();
    }
}
