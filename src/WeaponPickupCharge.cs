/*
 * While active, each projectile item the player uses that completes without being destroyed gets
 * an enlarged green shadow and leaves a pickup on its board cell. Taking that pickup destroys the
 * projectile.
 */
using UnityEngine;

public class WeaponPickupCharge : Buff {
    [SerializeField] private Pickup pickupPrefab;

    public override void Use(Player onPlayer) {
        base.Use(onPlayer);
        player.onUseItem += OnUseItem;
    }

    protected override void OnComplete() {
        player.onUseItem -= OnUseItem;
        base.OnComplete();
    }

    private void OnUseItem(Item item) {
        Projectile projectile = item.GetComponent<Projectile>();

        if(projectile != null) {
            projectile.onCompleteNotDestroyed += () => {
                BlobShadow shadow = projectile.GetComponentInChildren<BlobShadow>(true);
                shadow.color = Color.green;
                shadow.dynamicSize = true;
                // The shadow grows by half, so a size of 2 becomes 3.
                shadow.size *= 1.5f;

                Index2 cell = board.GetPositionCell(projectile.transform.position);
                Pickup pickup = Instantiate(pickupPrefab, board.GetCellPosition(cell), Quaternion.identity);
                pickup.onTake += (Pickup p) => {
                    // Checks for null because the projectile may already have been destroyed when
                    // the pickup is taken.
                    if(projectile != null) {
                    Destroy(projectile.gameObject);
                    }
                };
            };
        }
    }
}
