/*
 * Three repeat modes for a loop: plain looping and two ping-pong forms.
 */
namespace BelriNia {
	public enum LoopType {
		Loop,
		PingPong,
		PingPongEase
	}
}
