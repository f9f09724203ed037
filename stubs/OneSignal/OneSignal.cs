// Stand-in for the OneSignal push SDK: no push service, no push ever arrives; calls are logged and callbacks kept so a test can call them.
using System.Collections.Generic;
using UnityEngine;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public delegate void IdsAvailable(string playerID, string pushToken);

    public static NotificationReceived notificationDelegate;
    public static IdsAvailable idsAvailableDelegate;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        notificationDelegate = inNotificationDelegate;
        Debug.Log("OneSignal.Init " + appId + " (no push service)");
    }

    public static void EnableInAppAlertNotification(bool enable)
    {
        Debug.Log("OneSignal.EnableInAppAlertNotification " + enable);
    }

    /// <summary>No registration happens, so the ids never become available; the callback is kept.</summary>
    public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
    {
        idsAvailableDelegate = inIdsAvailableDelegate;
        Debug.Log("OneSignal.GetIdsAvailable: not registered");
    }
}
