/*
 * While active, moves each weapon item the player uses onto the COLLECTOR_WEAPON layer. Use hooks
 * onUseItem and OnComplete unhooks it.
 */
using System;
using UnityEngine;

public class CollectorWeapons : Buff {
    public override void Use(Player onPlayer) {
        base.Use(onPlayer);

        onPlayer.onUseItem += OnUseItem;
    }

    protected override void OnComplete() {
        player.onUseItem -= OnUseItem;

        base.OnComplete();
    }

    private void OnUseItem(Item item) {
        if(item.type == Item.Type.Weapon) {
            item.gameObject.layer = Layers.COLLECTOR_WEAPON;
        }
    }
}
