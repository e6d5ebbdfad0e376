/*
 * Initialize copies the player's totals and shows zeros, and must come before Play, which tweens
 * every count up with an ease-out curve, then shows the best marker and hands onComplete to the XP
 * bar, or calls it itself when there is no bar. Finish jumps both to their end, and playing stays
 * true until the count and the bar are both done.
 */
using System;
using BelriNia;
using UnityEngine;
using UnityEngine.UI;

// End-of-run tally: counts the run's score, distance, gold and best kill streak up from zero, marks
// a new best score, then plays the XP bar.
public class StatsBreakdown : MonoBehaviour {
	[SerializeField] private Text scoreText;
	[SerializeField] private Text distanceText;
	[SerializeField] private Text goldText;
	[SerializeField] private Text killStreakText;
	[SerializeField] private GameObject newBest;
	[SerializeField] private XpBar xpBar;
	[SerializeField] private float countDuration = 1.5f;

	private long points, distance, gold, killStreak;
	private bool isNewBest;
	private Tween count;

	public bool playing {
		get { return (count != null && count.isRunning) || (xpBar != null && xpBar.playing); }
	}

	public void Initialize (Save save, CharacterStats stats, long startingXp, Player player, long bonusXp, bool isFirstRun, long newPoints) {
		points = player.points;
		distance = player.distance;
		gold = player.coins;
		killStreak = player.bestKillStreak;
		// A first run never gets the marker; any other run needs newPoints above zero.
		isNewBest = !isFirstRun && newPoints > 0;
		SetCounts(0f);
		if (newBest != null) newBest.SetActive(false);
		// The run's points are its XP; the boost XP comes on top.
		if (xpBar != null) xpBar.Initialize(startingXp, points, bonusXp, stats, player.GetComponentInChildren<PlayerView>().mediumIcon);
	}

	public void Play (Action onComplete) {
		count = new Tween(new FloatValueUpdater(SetCounts), countDuration, EaseFunctions.easeOutCubic, () => {
			SetCounts(1f);
			if (newBest != null) newBest.SetActive(isNewBest);
			if (xpBar != null) {
				xpBar.Play(onComplete);
			} else if (onComplete != null) {
				onComplete();
			}
		});
	}

	public void Finish () {
		if (count != null && count.isRunning) count.Finish();
		if (xpBar != null) xpBar.Finish();
	}

	private void OnDestroy () {
		if (count != null) count.Stop(false);
	}

	private void SetCounts (float progress) {
		SetCount(scoreText, points, progress);
		SetCount(distanceText, distance, progress);
		SetCount(goldText, gold, progress);
		SetCount(killStreakText, killStreak, progress);
	}

	private static void SetCount (Text text, long value, float progress) {
		// Math.Round rounds halves to even, so a value of 5 at progress 0.5 shows 2, not 3.
		if (text != null) text.text = ((long)Math.Round(value * (double)progress)).ToString();
	}
}
