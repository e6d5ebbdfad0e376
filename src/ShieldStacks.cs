/*
 * On use, also spawns a DamageShield from its prefab and applies it to the player silently, so
 * that shield plays no sound, particles or "new" animation.
 */
using UnityEngine;

public class ShieldStacks : Buff {
    [SerializeField] private int _stacksIncrease;
    [SerializeField] private DamageShield shieldBuffPrefab;

    public int stacksIncrease {
        get { return _stacksIncrease; }
    }

    public override void Use(Player onPlayer) {
        base.Use(onPlayer);

        Buff instance = Instantiate(shieldBuffPrefab, transform.position, Quaternion.identity);
        instance.silent = true;

        onPlayer.UseBuff(instance);
    }
}
