/*
 * A cooldown-gated item source: Use restarts the cooldown and, if the player accepts the prefab,
 * hands the player a fresh copy of it, while Update counts the time down.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour {

	[SerializeField]
	private Item _itemPrefab;
	public Item itemPrefab {
		get { return _itemPrefab; }
		set {
			_itemPrefab = value;
			if (onItemChange != null) {
				onItemChange();
			}
		}
	}

	public float cooldown;

	public float time { get; private set; }

	/// <summary>
	/// Goes from 1 right after use to 0 when ready; with a cooldown of 0, InverseLerp returns 0.
	/// </summary>
	public float timeNormalized { get { return Mathf.InverseLerp(0f, cooldown, time); } }

	public event System.Action onItemChange;

	public bool canBeUsed { get { return time <= 0f; } }

	void Update () {
		if (time > 0f) {
			time -= Time.deltaTime;
		}
	}

	public void Use(Player player) {
		if (!canBeUsed) return;

		// The cooldown restarts even when the player refuses the item.
		time = cooldown;
		if (player.CanUseItem(itemPrefab)) {
			player.UseItem(Instantiate(itemPrefab));
		}
	}

}
