/*
 * Shield buff whose stacks absorb incoming damage, one point per stack. It borrows its icons from
 * any ShieldStacks buff on the player and raises its stack cap by that buff's stacksIncrease. It
 * plays a shield animation above the player's board cell when stacks are gained or lost.
 */
using UnityEngine;

public class DamageShield : Buff {
    [SerializeField] private Animator shieldAnimationPrefab;

    public override void Use(Player onPlayer = null) {
        if(onPlayer != null) {
            Buff stacks = onPlayer.HasBuff<ShieldStacks>();

            if(stacks != null) {
                _icon = stacks.GetIcon();
                _iconBackground = stacks.GetGrayscaleIcon();
            }
        }

        if(onPlayer != null && !silent) {
            PlayAnimation(onPlayer, "new");
        }

        base.Use(onPlayer);
    }

    public override int maxStacks {
        get {
            if(player == null) {
                return base.maxStacks;
            }
            else {
                ShieldStacks stacks = player.HasBuff<ShieldStacks>();
                return base.maxStacks + (stacks == null ? 0 : stacks.stacksIncrease);
            }
        }
    }

    public virtual int OnHealthEffect(int amount, HealthEffector effector = null) {
        //if shield is off dont protect player
        Projectile projectile = effector != null ? effector.GetComponent<Projectile>() : null;
        bool reflectProjectile = (projectile != null && player != null && player.HasBuff<Helmet>() != null);

        // Healing, a disabled component, and projectiles hitting a player who has a Helmet all
        // pass through unchanged.
        if(!enabled || amount > 0 || reflectProjectile) {
            return amount;
        }

        // Damage is negative. With 3 stacks, -5 damage returns -2 and leaves 0 stacks, while -2
        // damage returns 0 and leaves 1 stack.
        int damageNegation = Mathf.Min(amount + count, 0);
        count = Mathf.Max(0, count + amount);
        return damageNegation;
    }

    protected override void OnCountChange(int delta) {
        base.OnCountChange(delta);

        if(delta > 0) {
            PlayAnimation(player, "new");
        }
        else {
            PlayAnimation(player, "break");
            Singleton<SoundEffects>.instance.PlaySound("shield hit", transform.position);
        }
    }

    private void PlayAnimation(Player player, string state) {
        if(player == null) {
            return;
        }

        // Snaps to the player's cell position and lifts it to height 2.
        Vector3 cellPosition = board.GetCellPosition(board.GetPositionCell(player.transform.position), false);
        cellPosition.y = 2;

        Animator instance = Instantiate(shieldAnimationPrefab);
        instance.transform.position = cellPosition;
        instance.SetTrigger(state);
    }
}
