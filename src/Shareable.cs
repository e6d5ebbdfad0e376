/*
 * Produces share information and hands two strings to the onComplete callback.
 */
using System;

public interface Shareable {
	void CreateShareInfo(Action<string, string> onComplete);
}
