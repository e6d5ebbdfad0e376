/// <summary>
/// Immutable wrapper around a single float beat value.
/// </summary>
public struct SimpleBeat {
	public readonly float beat;

	public SimpleBeat(float beat) {
		this.beat = beat;
	}
}
