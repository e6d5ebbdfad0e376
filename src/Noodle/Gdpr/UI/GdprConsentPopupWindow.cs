/*
 * Shows a localized consent popup and reports the resulting tracking permission to a callback.
 * ShowIfRequired waits on a temporary runner object until Gdpr has initialized, then either opens
 * the popup or calls back at once with the current permission. The Yes and No buttons store
 * consent in Gdpr, destroy the window and fire OnClose, which Show turns into the caller's
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Noodle.Gdpr.Localization;

namespace Noodle.Gdpr.UI
{
	public class GdprConsentPopupWindow : MonoBehaviour
	{
		public LocalizationSettings Localization;
		
		[SerializeField] Text TitleLabel;
		[SerializeField] Text MessageLabel;
		[SerializeField] Text AgeLabel;
		[SerializeField] Text PrivacyButtonLabel;
		[SerializeField] Text YesButtonLabel;
		[SerializeField] Text NoButtonLabel;
		
		public UnityEvent OnClose = new UnityEvent();

		public static void ShowIfRequired(Action<bool> onDone)
		{
			var coroutineRunner = new GameObject("GdprPopupCoroutineRunner", typeof(CoroutineRunner));
			DontDestroyOnLoad(coroutineRunner);
			coroutineRunner.GetComponent<CoroutineRunner>().StartCoroutine(ShowIfRequiredCoroutine(coroutineRunner, onDone));
		}
		
		static IEnumerator ShowIfRequiredCoroutine(GameObject coroutineRunner, Action<bool> onDone)
		{
			// Waiting first means IsConsentPromptRequired and IsTrackingAllowed are read only
			// after the applicability flag is stored, so neither throws.
			yield return new WaitUntil(() => Gdpr.IsInitialized);
			try
			{
				if (Gdpr.IsConsentPromptRequired)
				{
					Show(onDone);
				}
				else
				{
					if (onDone != null)
					{
						onDone(Gdpr.IsTrackingAllowed);
					}
				}
			}
			finally
			{
				Destroy(coroutineRunner);
			}
		}
		
		public static void Show(Action<bool> onClose)
		{
			Show(null, onClose);
		}
		
		public static void Show(string languageCode, Action<bool> onClose)
		{
			var popupPrefab = Resources.Load<GdprConsentPopupWindow>("Noodle/GdprConsentPopupWindow");
			if (popupPrefab == null)
			{
				Debug.LogError("[GdprLocalization] GdprConsentPopupWindow prefab not found. Popup won't show.");
				// Without the prefab, the callback is never invoked.
				return;
			}
			
			var popup = Instantiate(popupPrefab);
			DontDestroyOnLoad(popup.gameObject);
			
			popup.SetLanguage(languageCode);
			popup.OnClose.AddListener(() =>
			{
				if (onClose != null)
				{
					onClose(Gdpr.IsTrackingAllowed);
				}
			});
		}

		void OnEnable()
		{
			// Buttons receive clicks only through an EventSystem, so one is added to the popup
			// when the scene has none.
			if (EventSystem.current == null)
			{
				var eventSystem = gameObject.AddComponent<EventSystem>();
				gameObject.AddComponent<StandaloneInputModule>();
				eventSystem.UpdateModules();
			}
		}
		
		public void SetLanguage(string languageCode)
		{
			Localization.SetLanguage(languageCode);
			Localization.SetLabel(TitleLabel, "gdpr_title");
			Localization.SetLabel(MessageLabel, "gdpr_message");
			Localization.SetLabel(AgeLabel, "gdpr_age_consent_message");
			Localization.SetLabel(PrivacyButtonLabel, "gdpr_privacy_button");
			Localization.SetLabel(YesButtonLabel, "gdpr_allow_button");
			Localization.SetLabel(NoButtonLabel, "gdpr_dontallow_button");
		}

		public void PrivacyButtonClicked()
		{
			Application.OpenURL("http://www.publisher.example/privacy-policy");
		}
		
		public void YesButtonClicked()
		{
			// Consent is stored before OnClose fires, so the callback reads the new
			// IsTrackingAllowed value. Destroy takes effect at the end of the frame, so Invoke
			// still runs.
			Gdpr.IsTrackingAllowed = true;
			Destroy(gameObject);
			OnClose.Invoke();
		}

		public void NoButtonClicked()
		{
			Gdpr.IsTrackingAllowed = false;
			Destroy(gameObject);
			OnClose.Invoke();
		}
	}
}

namespace Noodle.Gdpr
{
    /// <summary>
    /// Empty component that gives static code a MonoBehaviour to start coroutines on.
    /// </summary>
    public class CoroutineRunner : MonoBehaviour { }
}
