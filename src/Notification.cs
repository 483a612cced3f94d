/*
 * Tracks how a session was started from a Fentaza native notification, and wraps scheduling and
 * cancelling of those notifications. Initialize hooks the click event and resets
 * NotificationSource, which the click handler then overwrites.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentaza.Framework;

public static class Notification
{
    public static string NotificationSource { get; private set; }

    static void OnNativeNotificationClickedEvent(Dictionary<string, string> data)
    {
        string source;
        // A click payload without a source key counts as a normal session.
        if(data.TryGetValue("source", out source))
        {
            NotificationSource = source;
        }
        else
        {
            NotificationSource = "session_source_normal";
        }
    }

    public static void Initialize()
    {
        //remove first then add later to avoid duble subscription
        FentazaSDK.Notification.OnNativeNotificationClickedEvent -= OnNativeNotificationClickedEvent;
        FentazaSDK.Notification.OnNativeNotificationClickedEvent += OnNativeNotificationClickedEvent;
        NotificationSource = "session_source_normal";
    }

    public static void CreateNotification(int id, string title, string message, float seconds, Dictionary<string, string> data = null)
    {
        // seconds is passed as the SDK's date argument; sound, icon and badge number are always
        // enabled.
        FentazaSDK.Notification.CreateNativeNotification(id , title, message, data: data, addSound: true, addIcon : true, addBadgeNumber : true, date : seconds);
    }

    public static void ClearNotification()
    {
        FentazaSDK.Notification.CancelAllScheduledNativeNotification();
    }
}
