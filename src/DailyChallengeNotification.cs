/*
 * Notification for an active daily challenge. Each frame it closes if the challenge has not
 * started, then sets the title and text. The title says "new" until the challenge is viewed, then
 * counts down to one day after the start. The text shows the challenge description plus any
 * progress string. Closing marks a started challenge as viewed and flags the save as significantly
 * changed.
 */
using UnityEngine;

public class DailyChallengeNotification : Notification {
	[SerializeField] private TextLocalizer titleText;

	public override void Close () {
		base.Close ();

		var challenge = Storage.instance.save.dailyChallenge;
		// Only a started challenge is marked viewed, so closing early does not hide the "new"
		// title later.
		if (challenge.hasStarted) {
			challenge.viewed = true;
		}
		Storage.instance.save.MarkSignificantChange();
	}

	private void Update () {
		var save = Storage.instance.save;
		var challenge = save.dailyChallenge;
		if (!challenge.hasStarted) {
			Close ();
		}

		// A challenge lasts one day from its start time.
		var timeRemaining = save.dailyChallenge.startTime + System.TimeSpan.FromDays(1d) - System.DateTime.Now;
		if (Storage.instance.save.dailyChallenge.viewed) {
			titleText.SetKey("challenge_time_remaining_format", Mathf.FloorToInt((float)timeRemaining.TotalHours), timeRemaining.Minutes, timeRemaining.Seconds);
		} else {
			titleText.SetKey("challenge_new_daily");
		}

		SetTextKey(challenge.descriptionKey, challenge.descriptionParams);
		var progressSuffix = challenge.GetProgressString();
		// A progress string such as 3/10 becomes " (3/10)"; null adds nothing.
		progressSuffix = progressSuffix == null ? string.Empty : string.Format(" ({0})", progressSuffix);

		// SetTextKey resets the text above each frame, so the suffix is appended once per frame,
		// not accumulated.
		text.text += progressSuffix;
	}
}
