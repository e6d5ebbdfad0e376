/*
 * Shop list entry that shows a label and the store's localized price. Disabling the component
 * shows a cover image over it, and enabling hides the cover.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GetGoldListItem : MonoBehaviour {
	[SerializeField]
	private Text goldAmountText;

	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Image cover;

	void Awake() {
		// A component that starts disabled gets no OnDisable call, so the cover is applied here.
		if (!enabled) {
			OnDisable();
		}
	}

	void OnEnable() {
		cover.enabled = false;
	}

	void OnDisable() {
		cover.enabled = true;
	}

	public void SetText(string text, ProductMetadata productMetadata) {
		goldAmountText.text = text;
		priceText.text = productMetadata.localizedPriceString;
	}
}
