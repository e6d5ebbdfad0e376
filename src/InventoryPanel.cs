/*
 * Routes the inventory color set to the weapon button, special button and charge bar. On wide
 * screens it also resizes and repositions the side buttons and lifts the icons at Start.
 */
using UnityEngine;

public class InventoryPanel : MonoBehaviour {
	[SerializeField] private ItemButton weaponButton;
	[SerializeField] private ItemButton specialButton;
	[SerializeField] private ChargeBar chargeBar;
	[SerializeField] private RectTransform buttonLeft;
	[SerializeField] private RectTransform buttonRight;
	[SerializeField] private RectTransform[] icons;

	public Color[] colors {
		get {
			return chargeBar.colors;
		}
		// Uses index 0 for the weapon button and 2 for the special button and passes the whole
		// array to the charge bar, so it needs at least three entries.
		set {
			weaponButton.SetColor(value[0]);
			specialButton.SetColor(value[2]);
			chargeBar.SetColors(value);
		}
	}

	private void Start () {
		if (App.isWideScreen) {
			buttonLeft.sizeDelta = new Vector2(33, 28);
			buttonLeft.anchoredPosition = new Vector2(-5, 0);
			// The shadow button's initial state is recalculated after the resize so it uses the
			// new size and position.
			buttonLeft.GetComponentInParent<ShadowButton>().CalculateInitialState();

			buttonRight.sizeDelta = new Vector2(33, 28);
			buttonRight.anchoredPosition = new Vector2(5, 0);
			buttonRight.GetComponentInParent<ShadowButton>().CalculateInitialState();

			foreach (var icon in icons) {
				var position = icon.anchoredPosition;
				position.y = 4;
				icon.anchoredPosition = position;
			}
		}
	}
}
