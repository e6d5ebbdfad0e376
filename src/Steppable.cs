/// <summary>
/// Implementers take a Step with a time value, report completion through IsComplete and carry a
/// settable dontRemoveOnLoad flag.
/// </summary>
public interface Steppable {
	void Step(float time);
	bool IsComplete();
	bool dontRemoveOnLoad { get; set; }
}
