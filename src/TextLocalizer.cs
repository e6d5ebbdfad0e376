using UnityEngine;
using UnityEngine.UI;

// A localized Text: its key's string for the current language, formatted with the parameters, in
// the language's font; refreshed when the language changes.
public class TextLocalizer : FontLocalizer {
	[SerializeField] private string key;

	private object[] parameters;

	public static string GetString (string key, params object[] parameters) {
		string s = i18n.GetString(key);
		return parameters != null && parameters.Length > 0 ? string.Format(s, parameters) : s;
	}

	public void SetKey (string key, params object[] parameters) {
		this.key = key;
		this.parameters = parameters;
		Refresh();
	}

	public void SetParameters (params object[] parameters) {
		this.parameters = parameters;
		Refresh();
	}

	protected override void OnLanguageChange () {
		base.OnLanguageChange();
		Refresh();
	}

	private void Refresh () {
		if (string.IsNullOrEmpty(key)) return;
		if (text == null) text = GetComponent<Text>();
		text.text = GetString(key, parameters);
	}
}
