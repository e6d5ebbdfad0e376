/*
 * Sets the player's hasCoinBuff flag when the buff is used on a player and clears it again when
 * the buff completes.
 */
using UnityEngine;

public class BigCoinBuff : Buff {
    public override void Use(Player onPlayer) {
        base.Use(onPlayer);

        if(player != null) {
            player.hasCoinBuff = true;
        }
    }

    protected override void OnComplete() {
        if(player != null) {
            player.hasCoinBuff = false;
        }

        base.OnComplete();
    }
}
