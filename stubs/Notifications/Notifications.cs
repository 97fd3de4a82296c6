// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): keeps and prints the scheduled notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Star }

    public static class NotificationManager
    {
        public static readonly List<(TimeSpan Delay, string Title, string Message)> Scheduled = new List<(TimeSpan, string, string)>();

        /// <summary>
        /// Only records and logs; the plugin schedules an Android notification. The returned id is
        /// the list's count.
        /// </summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Scheduled.Add((delay, title, message));
            Debug.Log($"Notification in {delay.TotalHours:0.00} h: {title} | {message}");
            return Scheduled.Count;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications: all cancelled");
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Setup() => Engine.OnReset += Scheduled.Clear;
    }
}
