/*
 * One toggle in a language picker. It shows its own language's label font and stays on only while
 * that language is active. Turning it on changes the app language through the settings panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageToggle : MonoBehaviour {
	[SerializeField] private SystemLanguage language;
	[SerializeField] private Text text;

	private ToggleButton toggle;

	private void Awake () {
		toggle = GetComponent<ToggleButton>();
		if(text == null) {
			text = GetComponentInChildren<Text>();
		}
		// The label uses its own language's font, so each option stays readable whatever language
		// is active.
		text.font = i18n.GetFontForLanguage(language);

		// Syncs the toggle state right away, then follows later language changes until destroyed.
		OnLanguageChange();
		Singleton<i18n>.instance.onLanguageChange += OnLanguageChange;
	}

	private void OnDestroy () {
		Singleton<i18n>.instance.onLanguageChange -= OnLanguageChange;
	}

	private void OnLanguageChange () {
		toggle.isOn = Singleton<i18n>.instance.language == language;
	}

	public void OnToggle (bool toggled) {
		// Only turning on acts; a toggle turning off needs no action, since another language was
		// chosen.
		if (toggled) {
			Singleton<SettingsPanel>.instance.SetLanguage(language);
		}
	}
}
