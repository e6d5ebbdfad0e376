/*
 * Applies the value for a progress fraction, where 1 is the end value.
 */
namespace BelriNia {
	public interface ValueUpdater {
		void updateValue(float percent);
	}
}
