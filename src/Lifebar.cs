/*
 * Heart-shaped life bar that drains over time and refills on enemy kills. Each frame, while not
 * paused, progress drops by rate, which depends on level, levelProgress and poison. SetAmount
 * clamps the value, drives the heart beat speed and warning flash from warningCurve, and triggers
 * depletion at zero. Enemy.onKilled is subscribed while enabled. Depletion disables the component,
 * raises onDepletion and swaps the heart for its pop animation. HeartAnimationTrigger feeds beat
 * events back in to play warning beats.
 */
using UnityEngine;
using BelriNia;

public class Lifebar : MonoBehaviour {
	[SerializeField] private ProgressBar progressBar;
	[SerializeField] private UnityEngine.UI.Image poisonedBackground;
	[SerializeField] private LifebarAudio lifebarAudio;

	[SerializeField] private Gradient warningFlashGradient;

	[SerializeField] private UnityEngine.UI.Image foreground;
	[SerializeField] private Color foregroundPulseColor;
	[SerializeField] private Animator heartAnimator;
	[SerializeField] private Animator warningFlashAnimator;
	[SerializeField] private UnityEngine.UI.Image warningFlashImage;
	[SerializeField] private Animator heartPopAnimator;
	public UnityEngine.UI.Image highlight;

	/// <summary>
	/// Rates are per second and negative; maxRate drains faster than minRate.
	/// </summary>
	public float minRate = -0.07f;
	public float maxRate = -0.15f;
	[SerializeField] private float ratePerDifficulty = -0.01f;
	public float depletionDuration = 4f;

	/// <summary>
	/// A positive curve value at the current progress means the bar is in warning; it also sets
	/// beat speed and flash color.
	/// </summary>
	[SerializeField] private AnimationCurve warningCurve = AnimationCurve.Linear(0, 1, 1, 1);
	[SerializeField] private float beatSpeedMin = 1;
	[SerializeField] private float beatSpeedMax = 3;

	[SerializeField] private float poisonedRateMultiplier = 1.5f;

	public AnimationCurve amountPerKillCurve;
	[SerializeField] private float amountPerKillDifficultyMax;
	public int startRow;

	public Animation kickback;

	public event System.Action onDepletion;

	private Tween foregroundPulse;

	private Color originalForegroundColor;

	private bool _paused;
	/// <summary>
	/// Pausing also freezes the heart animator.
	/// </summary>
	public bool paused {
		get {
			return _paused;
		}
		set {
			_paused = value;
			heartAnimator.enabled = !value;
		}
	}

	private LifebarBuff _buff;
	public LifebarBuff buff {
		get {
			return _buff;
		}
		set {
			_buff = value;
		}
	}

	private int _poisoned;
	/// <summary>
	/// A count, not a flag: the bar counts as poisoned while it is above zero.
	/// </summary>
	public int poisoned {
		set {
			_poisoned = value;
			poisonedBackground.enabled = isPoisoned;
		}
	}
	public bool isPoisoned {
		get {
			return _poisoned > 0;
		}
	}

	public bool isWarning {
		get {
			return warnAmount > 0;
		}
	}

	public float progress {
		get {
			return progressBar.progress;
		}
	}
	public float warnAmount {
		get {
			return warningCurve.Evaluate(progress);
		}
	}

	public bool depleted {
		get {
			// Exact zero is reachable because SetAmount clamps to [0,1].
			return progress == 0;
		}
	}

	public float rate {
		get {
			// For example, with minRate -0.07, maxRate -0.15 and levelProgress 0.5, the base is
			// -0.11. Level 3 at -0.01 per level gives -0.14, and poison ×1.5 gives -0.21 per
			// second.
			float difficultyModifier = level * ratePerDifficulty;
			float r = Mathf.Lerp(minRate, maxRate, levelProgress) + difficultyModifier;
			if (isPoisoned) {
				r *= poisonedRateMultiplier;
			}
			return r;
		}
	}

	private void OnEnable () {
		Enemy.onKilled += OnKill;

		// Plays a big beat each time the bar is enabled.
		heartAnimator.SetTrigger("big beat");
	}

	private void OnDisable () {
		Enemy.onKilled -= OnKill;
	}

	private void Start () {
		// On each reset, the foreground fades from the pulse color back to its starting color over
		// 2 seconds. It stays paused and retained until AddAmount resets it.
		foregroundPulse = new Tween(new ColorValueUpdater(foregroundPulseColor, foreground.color, delegate(Color color) {
			foreground.color = color;
		}), 2, EaseFunctions.easeOut, null, true);
		Stepper.defaultStepper.RetainAfterComplete(foregroundPulse);
		foregroundPulse.Pause();
	}

	private void Update () {
		if (paused) {
			return;
		}

		float newAmount = progressBar.progress + rate * Time.deltaTime;
		SetAmount(newAmount);

		if(heartAnimator.isActiveAndEnabled) {
			heartAnimator.SetBool("poisoned", isPoisoned);
		}
	}

	/// <summary>
	/// Set by the caller; Lerp clamps levelProgress to [0,1], while level scales the difficulty
	/// term without limit.
	/// </summary>
	public int level {get;set;}
	public float levelProgress {get;set;}

	public void OnPlayerKilled () {
		paused = true;
		heartAnimator.StopPlayback();
	}

	private float amountPerKillLevelProgress {
		get {
			// Maps level onto [0,1], reaching 1 at amountPerKillDifficultyMax.
			return Mathf.InverseLerp(0, amountPerKillDifficultyMax, level);
		}
	}

	private float amountPerKill {
		get {
			var amountOnKill = amountPerKillCurve.Evaluate(amountPerKillLevelProgress);
			// A kill restores the full curve value on an empty bar and a third of it on a full
			// one. For example, curve 0.3 and easedProgress 0.5 give Lerp(0.099, 0.3, 0.5) ≈ 0.2.
			return Mathf.Lerp(amountOnKill * 0.33f, amountOnKill, (1f - progressBar.easedProgress));
		}
	}

	private void SetAmount (float amount) {
		amount = Mathf.Clamp01(amount);
		progressBar.progress = amount;

		float speed = Mathf.Lerp(beatSpeedMin, beatSpeedMax, warnAmount);
		heartAnimator.SetFloat("speed", speed);

		warningFlashAnimator.gameObject.SetActive(isWarning);
		if (isWarning) {
			warningFlashImage.color = warningFlashGradient.Evaluate(EaseFunctions.easeInSine(warnAmount));
			warningFlashAnimator.SetFloat("speed", speed);
		}

		// isActiveAndEnabled stops depletion from firing again, because OnDepletion disables this
		// component.
		if (amount <= 0 && isActiveAndEnabled) {
			OnDepletion();
		}
	}

	public void OnKill (Enemy enemy, HealthEffector killer) {
		AddAmount(amountPerKill);
	}

	private void OnDepletion () {
		enabled = false;
		if (onDepletion != null) {
			onDepletion();
		}
		heartAnimator.gameObject.SetActive(false);
		heartPopAnimator.gameObject.SetActive(true);
	}

	public void Refill () {
		// The value is clamped to 1 in SetAmount, so this fills the bar completely and, being
		// above amountPerKill, plays the kickback.
		AddAmount(100000);
	}

	public void AddAmount (float amount) {
		// Only additions at least as large as a kill's value play the kickback, pulse and big
		// beat.
		if (amount >= amountPerKill) {
			kickback.Play();
			if (foregroundPulse != null) {
				foregroundPulse.Reset();
			}
			heartAnimator.SetTrigger("big beat");
		}
		SetAmount(progressBar.progress + amount);
	}

	public void OnBeat () {
		// Beat sounds and flashes play only while the bar is in warning.
		if (isWarning) {
			lifebarAudio.Beat();
			warningFlashAnimator.SetTrigger("flash");
		}
	}

	public void OnBeatDown () {
		if (isWarning) {
			lifebarAudio.Beat();
		}
	}
}
