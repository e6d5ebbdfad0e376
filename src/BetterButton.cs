using UnityEngine.EventSystems;
using UnityEngine.UI;

// A Button that acts on the press rather than on release, like the game's tap triggers, so an
// item fires the moment the thumb lands.
public class BetterButton : Button {
	public override void OnPointerDown (PointerEventData eventData) {
		base.OnPointerDown(eventData);
		if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) {
			onClick.Invoke();
		}
	}

	public override void OnPointerClick (PointerEventData eventData) {
	}
}
