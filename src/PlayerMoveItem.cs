/*
 * On use, moves the player by moveAmount unless that amount is zero.
 */
using UnityEngine;

public class PlayerMoveItem : Item {

	public Index2 moveAmount;

	public override void Use(Player player) {
		base.Use(player);
		if (moveAmount != Index2.ZERO) player.Move(moveAmount);
	}

}
