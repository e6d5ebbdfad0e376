/*
 * Poison debuff that keeps the player's lifebar poisoned value equal to its stack count. It also
 * plays an animation above the player's cell on use. CanBeUsed rejects players who have
 * PoisonImmunity.
 */
using UnityEngine;

public class LifebarPoison : Buff {
    [SerializeField] private Animator animationPrefab;

    public override bool CanBeUsed(Player player) {
        return player != null && player.HasBuff<PoisonImmunity>() == null;
    }

    public override void Use(Player player = null) {
        base.Use(player);

        if(player != null) {
            player.lifebar.poisoned = count;
        }

        PlayAnimation(player);
    }

    protected override void OnCountChange(int delta) {
        base.OnCountChange(delta);

        if(player != null) {
            // Also runs after the last stack is removed, which sets poisoned to 0.
            player.lifebar.poisoned = count;
        }
    }

    private void PlayAnimation(Player player) {
        if(player == null) {
            return;
        }

        Animator instance = Instantiate(animationPrefab);

        Vector3 cellPosition = board.GetCellPosition(board.GetPositionCell(player.transform.position), false);
        cellPosition.y = 2;

        instance.transform.position = cellPosition;
    }
}
