using UnityEngine;

public static class InputUtils
{
	/// <summary>
	/// Returns true if shift is being held down.
	/// </summary>
	public static bool ShiftHeld()
	{
		// Either the left or the right shift key counts.
		return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
	}
}
