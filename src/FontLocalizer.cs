/*
 * Keeps a Text's font matched to the current language's font. It applies the font at Start and
 * again on every language change, unsubscribing on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Text))]
public class FontLocalizer : MonoBehaviour {
	[SerializeField] protected Text text;

	private void Awake () {
		// Falls back to the Text on this object when none is assigned.
		if(text == null) {
			text = GetComponent<Text>();
		}
	}

	protected virtual void Start () {
		Singleton<i18n>.instance.onLanguageChange += OnLanguageChange;
		OnLanguageChange();
	}

	private void OnDestroy () {
		Singleton<i18n>.instance.onLanguageChange -= OnLanguageChange;
	}

	protected virtual void OnLanguageChange () {
		text.font = i18n.font;
	}
}
