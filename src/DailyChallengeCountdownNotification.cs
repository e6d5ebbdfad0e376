/*
 * Countdown notification shown before the daily challenge starts. Each frame it redraws the
 * remaining hours, minutes and seconds and closes once the challenge has started. Its toggle
 * mirrors and changes the notifications setting.
 */
using UnityEngine;

public class DailyChallengeCountdownNotification : Notification {
	[SerializeField] private ToggleButton toggle;

	private bool initialized = false;

	public override void OnShown () {
		toggle.gameObject.SetActive(false);
		base.OnShown();

		// The initialized flag keeps this programmatic isOn change from writing back to settings
		// through OnToggleChange.
		toggle.isOn = Singleton<SettingsPanel>.instance.GetNotificationsEnabled();

		initialized = true;
	}

	private void Update () {
		var challenge = Storage.instance.save.dailyChallenge;
		if (challenge.hasStarted) {
			Close();
		}
		var timeToStart = challenge.startTime - System.DateTime.Now;
		// Whole total hours are used instead of the hours component, so waits over a day show as
		// 26 h rather than 2 h.
		var hours = Mathf.FloorToInt((float)timeToStart.TotalHours);
		SetTextKey("challenge_daily_countdown_format", hours, timeToStart.Minutes, timeToStart.Seconds);
	}

	public void OnToggleChange (bool toggled) {
		Click();

		if (!initialized) {
			return;
		}

		Singleton<SettingsPanel>.instance.SetNotifications(toggled);
	}
}
