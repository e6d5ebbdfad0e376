/*
 * Holds a boolean that Toggle flips, notifying listeners with the new value unless called
 * silently. Toggle does nothing and returns false while enabled is false. SetToggled flips only
 * when the requested value differs, and returns whether it did.
 */
using System;
using UnityEngine;

public class Toggler {
	private bool _toggled;

	public Toggler( Action<bool> onToggle = null, bool startState = true )
	{
		this._toggled = startState;

		if( onToggle != null )
			this.onToggle += onToggle;
	}

	public event Action<bool> onToggle;
	public bool toggled { get { return _toggled; } }
	public bool enabled = true;

	public bool Toggle( bool silently = false )
	{
		if( !enabled )
			return false;

		_toggled = !_toggled;

		if( onToggle != null && !silently )
			onToggle( _toggled );

		return true;
	}

	public bool SetToggled( bool toggled, bool silently = false )
	{
		if( toggled != this._toggled )
			return Toggle( silently );

		return false;
	}

	public void AddToggleListener( Action<bool> onToggle )
	{
		this.onToggle += onToggle;
	}
}
