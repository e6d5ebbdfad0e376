using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A raised button face over its shadow: pressing sinks the face by depth onto the shadow.
public class ShadowButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	[SerializeField] private RectTransform face;
	[SerializeField] private RectTransform shadow;
	[SerializeField] private Vector2 depth = new Vector2(0f, -2f);

	private Vector2 restPosition;

	private void Awake () {
		if (face == null) {
			face = transform as RectTransform;
		}
		CalculateInitialState();
	}

	// Takes the face's current place and size as its rest state and puts the shadow under it.
	public void CalculateInitialState () {
		restPosition = face.anchoredPosition;
		if (shadow != null) {
			shadow.sizeDelta = face.sizeDelta;
			shadow.anchoredPosition = restPosition + depth;
		}
	}

	public void OnPointerDown (PointerEventData eventData) {
		var selectable = GetComponent<Selectable>();
		if (selectable == null || selectable.interactable) {
			face.anchoredPosition = restPosition + depth;
		}
	}

	public void OnPointerUp (PointerEventData eventData) {
		face.anchoredPosition = restPosition;
	}
}
