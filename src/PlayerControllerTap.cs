/*
 * Wires four UI event triggers to pointer-down actions. The left and right screen areas queue
 * diagonal moves and the other two use the weapon or the special, and each handler marks its event
 * used.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PlayerControllerTap : PlayerController {

	[SerializeField]
	private EventTrigger leftScreenTrigger;
	[SerializeField]
	private EventTrigger rightScreenTrigger;
	[SerializeField]
	private EventTrigger weaponTrigger;
	[SerializeField]
	private EventTrigger specialTrigger;

	public override void SetPlayer (Player player, Controllable controllable) {
		base.SetPlayer(player, controllable);
		player.hasHealth.onKilled += OnPlayerKilled;
		AddPointerDownTrigger(leftScreenTrigger, (eventData) => {
			Move(new Index2(-1, 1));
			eventData.Use();
		});
		AddPointerDownTrigger(rightScreenTrigger, (eventData) => {
			Move(new Index2(1, 1));
			eventData.Use();
		});
		AddPointerDownTrigger(weaponTrigger, (eventData) => {
			UseWeapon();
			eventData.Use();
		});
		AddPointerDownTrigger(specialTrigger, (eventData) => {
			UseSpecial();
			eventData.Use();
		});
	}

	/// <summary>
	/// Removes every entry from the four triggers, so taps after death no longer reach the player.
	/// </summary>
	void OnPlayerKilled (HealthEffector killer) {
		leftScreenTrigger.triggers.Clear();
		rightScreenTrigger.triggers.Clear();
		weaponTrigger.triggers.Clear();
		specialTrigger.triggers.Clear();
	}

	/// <summary>
	/// Unhooks the death handler so the player's health stops calling into this destroyed
	/// controller.
	/// </summary>
	void OnDestroy () {
		if (player != null) {
			player.hasHealth.onKilled -= OnPlayerKilled;
		}
	}

	/// <summary>
	/// Appends a new pointer-down entry, leaving the trigger's existing entries in place.
	/// </summary>
	void AddPointerDownTrigger (EventTrigger eventTrigger, UnityAction<BaseEventData> call) {
		var pointerDown = new EventTrigger.Entry();
		pointerDown.callback.AddListener(call);
		pointerDown.eventID = EventTriggerType.PointerDown;
		eventTrigger.triggers.Add(pointerDown);
	}
}
