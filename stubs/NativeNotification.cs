// Stand-in for the phone's local notifications: scheduled ones are kept (one per id) and logged.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public static class NativeNotification
{
    private static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

    // id -> "title: text"
    public static readonly IReadOnlyDictionary<int, string> Scheduled = new ReadOnlyDictionary<int, string>(scheduled);

    public static void ClearNotifications()
    {
        scheduled.Clear();
    }

    public static void SetNotification(int id, string title, string text, TimeSpan delay, Color32 color)
    {
        scheduled[id] = title + ": " + text;
        Debug.Log("Notification " + id + " at " + (DateTime.Now + delay) + ": " + scheduled[id]);
    }
}
