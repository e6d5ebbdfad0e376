/// <summary>
/// Names thirteen easing curves: Linear plus four in, four out and four in-out variants.
/// </summary>
public enum EaseSelection {
	Linear,
	EaseInSine,
	EaseIn,
	EaseInCubic,
	EaseInQuart,
	EaseOutSine,
	EaseOut,
	EaseOutCubic,
	EaseOutQuart,
	EaseInOutSine,
	EaseInOut,
	EaseInOutCubic,
	EaseInOutQuart
}
