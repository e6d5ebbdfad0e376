/*
 * A one-shot buff that adds a serialized charge amount (3 by default) to the player's charge bar
 * and then completes at once.
 */
using UnityEngine;

public class ChargeAdjustPotion : Buff
{
	[SerializeField] 
	private float charges = 3f;

    public override void Use(Player player)
    {
        base.Use(player);
        player.chargeBar.AdjustChargeAmount(charges);
        OnComplete();
    }
}
