/*
 * Declares one onChange event for implementers to raise.
 */
using System;

public interface ValueChangeWatcher {
	event Action onChange;
}
