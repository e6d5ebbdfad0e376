/// <summary>
/// Exposes two read-only flags, isReady and isComplete, for implementers to report.
/// </summary>
public interface StateComponent {
	bool isReady { get; }
	bool isComplete { get; }
}
