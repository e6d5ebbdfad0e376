/*
 * Shows the player's currency and animates changes, listening to Save's static currency and
 * failed-credit-check events. A gain at or above animateCutoff reuses one Tween to count up from
 * the old value to the new one, playing throttled coin sounds. Smaller gains and all losses update
 * the text at once and play a single coin or crit sound. A failed credit check plays a sound and
 * pulses the text.
 */
using UnityEngine;
using UnityEngine.UI;
using BelriNia;

public class CurrencyView : MonoBehaviour {
	public Text text;
	[SerializeField] private ValueChangeWatcher valueWatcher;
	[SerializeField] BaseScene scene;
	[SerializeField] float animateDurationMin = 3;
	[SerializeField] float animateDurationMax = 12;
	/// <summary>
	/// Gains of 10 or more animate; smaller gains and any decrease are applied instantly.
	/// </summary>
	public const int animateCutoff = 10;
	[SerializeField] float minSoundCooldown = 0.1f;
	[SerializeField] float maxSoundCooldown = 0.3f;
	float soundCooldown = 0;

	[SerializeField] float wideScreenX = -18;

	Tween tween;
	IntValueUpdater tweenUpdater;

	int critStreak = 0;

	private void Awake() {
		// These are static events, so the matching unsubscribe in OnDestroy stops destroyed views
		// from still being called.
		Save.onCurrencyTransaction += OnCurrencyTransaction;
		Save.onCreditCheckFail += OnCreditCheckFail;
	}

	private void Start() {
		text.text = Storage.instance.save.currency.ToString();

		// Sounds are throttled by soundCooldown, which grows from minSoundCooldown to
		// maxSoundCooldown as the tween advances (easeInQuart), so coin ticks thin out toward the
		// end.
		tweenUpdater = new IntValueUpdater(0, 0, delegate(int newCurrency) {
			text.text = newCurrency.ToString();
			if (soundCooldown <= 0) {
				PlayCoinSound();
				soundCooldown = Mathf.Lerp(minSoundCooldown, maxSoundCooldown, EaseFunctions.easeInQuart(tween.progress));
			}
		});
		tween = new Tween(tweenUpdater, animateDurationMax, EaseFunctions.easeOutQuart, PlayCoinSound, true);
		// The tween stays paused until the first large gain; RetainAfterComplete lets the same
		// tween be Reset for each later animated transaction.
		tween.Pause();
		Stepper.defaultStepper.RetainAfterComplete(tween);

		if (App.isWideScreen) {
			var rt = GetComponent<RectTransform>();
			var pos = rt.anchoredPosition;
			pos.x = wideScreenX;
			rt.anchoredPosition = pos;
		}
	}

	private void Update() {
		soundCooldown -= Time.deltaTime;
	}

	private void OnDestroy() {
		Save.onCurrencyTransaction -= OnCurrencyTransaction;
		Save.onCreditCheckFail -= OnCreditCheckFail;
	}

	private void OnCurrencyTransaction (int previousCurrency, int newCurrency, bool crit) {
		if (tween == null || text == null) {
			return;
		}

		var delta = newCurrency - previousCurrency;
		var shouldAnimate = delta >= animateCutoff;
		if (shouldAnimate) {
			// Duration scales with the gain: delta 50 or less gives 3 s, 2000 or more gives 12 s,
			// and 1025 gives 0.5 → 7.5 s.
			tween.SetDuration(Mathf.Lerp(animateDurationMin, animateDurationMax, Mathf.InverseLerp(50f, 2000f, delta)), false);
			tweenUpdater.setFromToValues(previousCurrency, newCurrency, false);
			tween.Reset();
		} else {
			if (tween != null && tween.isRunning) {
				// Finishes any running count-up so it cannot overwrite the value written below.
				tween.Finish();
			}
			if (crit) {
				// Consecutive crits raise the crit sound's pitch, and any non-crit resets the
				// streak.
				critStreak++;
			} else {
				critStreak = 0;
			}
			PlayCoinSound(crit);
			text.text = newCurrency.ToString();
		}
	}
	
	private void PlayCoinSound () {
		PlayCoinSound(false);
	}
	private void PlayCoinSound (bool crit) {
		// While a count-up is running, the animated coin sound is used whatever the crit flag.
		if (tween.isRunning) {
			Singleton<SoundEffects>.instance.PlaySound("coins animated", transform.position);
		} else {
			if (crit) {
				var soundEffect = Singleton<SoundEffects>.instance.GetSoundEffect("coin crit");
				// Pitch rises 0.05 per streak step from 0.9: a streak of 1 gives 0.95, and 6 or
				// more hits the 1.2 cap.
				soundEffect.pitch = Mathf.Min(0.9f + 0.05f * critStreak, 1.2f);
				Singleton<SoundEffects>.instance.PlaySound(soundEffect, transform.position);
			} else {
				Singleton<SoundEffects>.instance.PlaySound("coins", transform.position);
			}
		}
	}

	private void OnCreditCheckFail () {
		Singleton<SoundEffects>.instance.PlaySound("credit check fail", transform.position);

		// Pulses every TransformPulser on the text object.
		var pulsers = text.GetComponents<TransformPulser> ();
		foreach (var pulser in pulsers) {
			pulser.Pulse ();
		}
	}
}
