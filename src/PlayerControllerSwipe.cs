/*
 * Turns left and right swipes into diagonal forward moves. Handlers attach in OnEnable and detach
 * in OnDisable, so a disabled controller receives no swipes.
 */
using UnityEngine;

public class PlayerControllerSwipe : PlayerController {
	public SwipeGesture swipeUp;
	public SwipeGesture swipeRight;
	public SwipeGesture swipeLeft;

	void OnEnable () {
		swipeUp.onSwipe += OnSwipeUp;
		swipeRight.onSwipe += OnSwipeRight;
		swipeLeft.onSwipe += OnSwipeLeft;
	}

	void OnDisable () {
		swipeUp.onSwipe -= OnSwipeUp;
		swipeRight.onSwipe -= OnSwipeRight;
		swipeLeft.onSwipe -= OnSwipeLeft;
	}

	void OnSwipeUp (Vector2 distance, SwipeGesture.Direction direction) {
	}

	void OnSwipeLeft (Vector2 distance, SwipeGesture.Direction direction) {
		Move(new Index2(-1, 1));
	}

	void OnSwipeRight (Vector2 distance, SwipeGesture.Direction direction) {
		Move(new Index2(1, 1));
	}

}
