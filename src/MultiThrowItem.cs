/*
 * Moves the player if set, then detaches each child throw item and has the player use it, and
 * destroys the container.
 */
using UnityEngine;

public class MultiThrowItem : PlayerMoveItem {

	private ThrowItem[] items;

	protected override void Awake() {
		base.Awake();
		items = GetComponentsInChildren<ThrowItem>();
	}

	public override void Use(Player player) {
		base.Use(player);

		for (int i = 0; i < items.Length; i++) {
			// Unparenting first keeps the children alive when this object is destroyed below.
			items[i].transform.parent = null;
			player.UseItem(items[i], false);
		}

		Destroy(gameObject);
	}

}
