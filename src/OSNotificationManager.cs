using System;
using System.Collections.Generic;
using UnityEngine;

// The game's local-notification scheduler (the daily challenge reminder).
public class OSNotificationManager : Singleton<OSNotificationManager> {
	public enum OSNotificationType { DailyChallenge }

	public class OSNotification {
		public OSNotificationType notificationType;
		public DateTime fireDate;
	}

	public static event Action<OSNotification> OnNotificationReceived;

	// Device stand-in: the OS notification service is absent, so the scheduled notifications are
	// kept in this list, each call is logged, and a due one is handed to OnNotificationReceived as
	// the OS hands it to the running app.
	private readonly List<OSNotification> scheduled = new List<OSNotification>();

	public void RegisterForLocalNotifications () {
		Debug.Log("[OSNotificationManager] RegisterForLocalNotifications");
	}

	public bool HasScheduledNotificationOfType (OSNotificationType type) {
		return scheduled.Exists(n => n.notificationType == type);
	}

	// Fires when the save's daily challenge starts.
	public void ScheduleDailyChallengeNotification () {
		var fireDate = Storage.instance.save.dailyChallenge.startTime;
		scheduled.RemoveAll(n => n.notificationType == OSNotificationType.DailyChallenge);
		scheduled.Add(new OSNotification { notificationType = OSNotificationType.DailyChallenge, fireDate = fireDate });
		Debug.Log("[OSNotificationManager] ScheduleDailyChallengeNotification at " + fireDate);
	}

	public void CancelLocalNotifications () {
		scheduled.Clear();
		Debug.Log("[OSNotificationManager] CancelLocalNotifications");
	}

	private void Update () {
		var due = scheduled.FindAll(n => DateTime.Now >= n.fireDate);
		foreach (var notification in due) {
			scheduled.Remove(notification);
			Debug.Log("[OSNotificationManager] Received " + notification.notificationType);
			if (OnNotificationReceived != null) OnNotificationReceived(notification);
		}
	}
}
