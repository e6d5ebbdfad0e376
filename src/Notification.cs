using System;
using UnityEngine;
using UnityEngine.UI;

// One message shown by NotificationPanel. Its buttons call Click (the action) and CloseClick (the
// dismiss button); Close takes it off the panel.
public class Notification : MonoBehaviour {
	public Text text;

	public bool clicked { get; private set; }

	public event Action onClick;
	public event Action onClose;
	public event Action onCloseClick;

	private bool closed;

	public virtual void OnShown () {
	}

	public virtual void Click () {
		clicked = true;
		if (onClick != null) onClick();
	}

	public void CloseClick () {
		if (onCloseClick != null) onCloseClick();
		Close();
	}

	// Hidden before onClose is raised, so the panel no longer counts it and can show the next one.
	public virtual void Close () {
		if (closed) return;
		closed = true;
		gameObject.SetActive(false);
		if (onClose != null) onClose();
		Destroy(gameObject);
	}

	public void SetTextKey (string key, params object[] args) {
		if (text != null) text.text = TextLocalizer.GetString(key, args);
	}
}
