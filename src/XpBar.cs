/*
 * Animates the XP gained after a run. Initialize records the starting, run and boost XP, and Play
 * tweens xp from start to the total. Each tween step calls UpdateText, which refreshes the level,
 * XP texts, both progress bars and the boost panel. A TextChangeWatcher added to the level text
 * plays the level-up effects when the level changes. Another watcher plays a tick sound,
 * rate-limited by a cooldown, whose pitch rises with the tween's progress. Initialize must run
 * before Play or any text update, since they read stats.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class XpBar : MonoBehaviour
{
	[SerializeField]
	private ProgressBar2 progressBar;

	[SerializeField]
	private ProgressBar2 progressBarBonus;

	[SerializeField]
	private Text lvlText;

	[SerializeField]
	private Text xpText;

	[SerializeField]
	private Text xpCapText;

	[SerializeField]
	private AudioSource sound;

	[SerializeField]
	private TextChangeWatcher soundTextChangeWatcher;

	[SerializeField]
	private Image foreground;

	[SerializeField]
	private Image foregroundBonus;

	[SerializeField]
	private Image characterIcon;

	[SerializeField]
	private BoostPanelSimple boostPanel;

	private BelriNia.Tween tween;

	private CharacterStats stats;

	private long xp;

	private long startXp;

	private long runXp;

	private long boostXp;

	private long endXp;

	[SerializeField]
	private float minDuration = 4f;

	[SerializeField]
	private float maxDuration = 10f;

	[SerializeField]
	private int maxDurationXp = 500;

	[SerializeField]
	private float minSoundCooldown = 0.05f;

	[SerializeField]
	private float startSoundPitch = 1f;

	[SerializeField]
	private float endSoundPitch = 2f;

	/// <summary>
	/// Counts down every frame; a tick may play only after it falls below zero.
	/// </summary>
	private float soundCooldown;

	/// <summary>
	/// Holds the level number and, at maximum XP, the appended maximum label.
	/// </summary>
	private string lvlString = string.Empty;

	private const string LVL_TXT_FORMAT = "LVL {0:0}";

	private const string XP_CAP_FORMAT = " / {0:0}";

	private const string MAX_TEXT = " - {0}";

	public bool playing => tween != null && tween.isRunning;

	public float progress => (!playing) ? 0f : tween.progress;

	public float runXpProgress
	{
		get
		{
			// Fraction of the run portion covered so far: start 100, run 50 and xp 125 give 0.5;
			// it is 0 whenever no tween is running.
			float value = Mathf.InverseLerp(startXp, startXp + runXp, xp);
			return (!playing) ? 0f : value;
		}
	}

	private void Start()
	{
		soundTextChangeWatcher.onChange += delegate
		{
			if (sound != null && soundCooldown < 0f)
			{
				// Resetting the cooldown limits ticks to one per minSoundCooldown seconds; pitch
				// rises from startSoundPitch to endSoundPitch along an easeInCubic curve of the
				// tween's progress.
				soundCooldown = minSoundCooldown;
				sound.pitch = Mathf.Lerp(startSoundPitch, endSoundPitch, EaseFunctions.easeInCubic(progress));
				sound.Play();
			}
		};
		Singleton<i18n>.instance.onLanguageChange += UpdateText;
	}

	private void Update()
	{
		soundCooldown -= Time.deltaTime;
	}

	private void OnDestroy()
	{
		if (tween != null)
		{
			tween.Stop(false);
		}
		// Removes the level watcher that Play adds, if one was added.
		TextChangeWatcher watcher = lvlText.gameObject.GetComponent<TextChangeWatcher>();
		if (watcher != null)
		{
			watcher.onChange -= OnLvlChange;
		}
		Singleton<i18n>.instance.onLanguageChange -= UpdateText;
	}

	private void OnLvlChange()
	{
		Singleton<SoundEffects>.instance.PlaySound("lvl up", transform.position);
		lvlText.GetComponent<TransformPulser>().Pulse();
		GetComponent<Animation>().Play();
	}

	public void Initialize(long startXp, long runXp, long boostXp, CharacterStats stats, Sprite icon)
	{
		this.stats = stats;
		this.startXp = startXp;
		xp = startXp;
		this.runXp = runXp;
		this.boostXp = boostXp;
		endXp = startXp + runXp + boostXp;
		characterIcon.sprite = icon;
		characterIcon.SetNativeSize();
		progressBar.startProgress = stats.GetLevelProgress(startXp);
		// Both bars start at the same fill, so they separate only once xp passes the run's end.
		progressBarBonus.startProgress = progressBar.startProgress;
		UpdateText();
	}

	public void Play(Action onComplete = null)
	{
		// With no run XP, nothing animates, even when boostXp is nonzero; the texts are refreshed
		// and onComplete is called at once.
		if (runXp == 0L)
		{
			UpdateText();
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		// Duration grows with total gained XP: with the defaults, 250 XP gives t 0.5 and 7
		// seconds, and 500 or more gives the 10-second cap.
		float t = Mathf.InverseLerp(0f, maxDurationXp, runXp + boostXp);
		float tweenDuration = Mathf.Lerp(minDuration, maxDuration, t);
		lvlText.gameObject.AddComponent<TextChangeWatcher>().onChange += OnLvlChange;
		xp = startXp;
		tween = new BelriNia.Tween(new BelriNia.LongValueUpdater(startXp, endXp, delegate(long _xp)
		{
			xp = _xp;
			UpdateText();
		}), tweenDuration, EaseFunctions.easeOutQuart, delegate
		{
			// Sets the main bar's final fill to the run-end progress.
			progressBar.progress = stats.GetLevelProgress(startXp + runXp);
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	public void Finish()
	{
		if (tween != null)
		{
			tween.Finish();
		}
	}

	private void UpdateText()
	{
		int level = stats.GetLevel(xp);
		long runEndXp = startXp + runXp;
		lvlString = level.ToString();
		if (AtMaxXp())
		{
			xpText.enabled = false;
			xpCapText.enabled = false;
			progressBar.progress = 1f;
			progressBarBonus.progress = 1f;
			foreground.color = Color.black;
			foregroundBonus.color = Color.black;
			lvlString += string.Format(MAX_TEXT, i18n.GetString("breakdown_label_maximum_xp"));
		}
		else
		{
			xpText.text = stats.GetLevelXp(xp).ToString();
			// Assumes level is a valid index into levelXpRequirements.
			long levelXpMax = stats.levelXpRequirements[level];
			xpCapText.text = string.Format(XP_CAP_FORMAT, levelXpMax);
			// The main bar tracks xp only up to the run's end. Past that, it is hidden once boost
			// XP reaches a level above the run-end level, while the bonus bar keeps following xp
			// so the gap between them shows the boost.
			if (xp <= runEndXp)
			{
				progressBar.progress = stats.GetLevelProgress(xp);
			}
			else if (level > stats.GetLevel(runEndXp))
			{
				XGameObject.Deactivate(foreground.gameObject);
			}
			progressBarBonus.progress = stats.GetLevelProgress(xp);
		}
		lvlText.text = string.Format(LVL_TXT_FORMAT, lvlString);
		if (boostPanel != null)
		{
			// The boost panel appears only once xp moves into the boost portion.
			boostPanel.gameObject.SetActive(xp > runEndXp);
		}
	}

	public bool AtMaxXp()
	{
		return xp >= stats.maxXp;
	}
}
