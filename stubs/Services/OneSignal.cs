// Stand-in for the OneSignal push service: it keeps and prints what the game sets, and sends no
// notification.
using System;
using System.Collections.Generic;

public static class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
	public static string appId;
	public static bool subscribed;
	public static NotificationReceived notificationReceived;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived handler)
	{
		OneSignal.appId = appId;
		notificationReceived = handler;
		Console.WriteLine("Push: initialised for " + appId);
	}

	public static void SetSubscription(bool enable)
	{
		subscribed = enable;
		Console.WriteLine("Push: subscription " + (enable ? "on" : "off"));
	}
}
