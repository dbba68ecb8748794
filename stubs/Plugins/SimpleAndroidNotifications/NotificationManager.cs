// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications), written from the game's callers.
// Nothing reaches a device: each notification sent is logged and kept in NotificationManager.Sent,
// and the ones not cancelled in Pending (stand-in only, for checks); Host.OnReset clears both.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Clock,
        Event,
        Heart,
        Message,
        Star,
    }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }

    public static class NotificationManager
    {
        /// <summary>Stand-in only: every notification sent, in order.</summary>
        public static readonly List<NotificationParams> Sent = new List<NotificationParams>();

        /// <summary>Stand-in only: the notifications sent and not cancelled.</summary>
        public static readonly List<NotificationParams> Pending = new List<NotificationParams>();

        static NotificationManager()
        {
            Host.OnReset += () =>
            {
                Sent.Clear();
                Pending.Clear();
            };
        }

        public static int SendCustom(NotificationParams notificationParams)
        {
            Sent.Add(notificationParams);
            Pending.Add(notificationParams);
            Debug.Log("Notification " + notificationParams.Id + " in " + notificationParams.Delay + ": " + notificationParams.Title + " / " + notificationParams.Message);
            return notificationParams.Id;
        }

        public static void CancelAll()
        {
            Pending.Clear();
            Debug.Log("Notifications all cancelled");
        }
    }
}
