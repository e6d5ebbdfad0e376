/*
 * Temporarily replaces the player's look and items. Use hides the player view, puts a hex view in
 * its place that reuses the player's animator with another controller, and swaps the weapon and
 * special item prefabs. The originals are kept in fields so that OnComplete can restore the
 * hierarchy, the controller, the trail target and the items. OnComplete then destroys the hex view
 * and drains the charge bar. Use must run before OnComplete, because the restore reads those
 * fields.
 */
using UnityEngine;

public class HexDebuff : Buff {
    [SerializeField] private PlayerView hexViewPrefab;
    [SerializeField] private string jumpSound;
    [SerializeField] private Item weaponItemPrefab;
    [SerializeField] private Item specialItemPrefab;
    [SerializeField] private RuntimeAnimatorController animatorController;

    private PlayerView playerView;
    private PlayerView hexView;
    private RuntimeAnimatorController playerAnimatorController;
    private Item playerWeaponItem;
    private Item playerSpecialItem;

    /// <summary>
    /// Allowed only for a non-null player who has no HexDebuff yet.
    /// </summary>
    public override bool CanBeUsed(Player onPlayer) {
        return onPlayer != null && onPlayer.HasBuff<HexDebuff>() == null;
    }

    public override void Use(Player player = null) {
        // Without a player, nothing is attached or swapped.
        if(player == null) {
            return;
        }

        base.Use(player);

        playerView = player.GetComponentInChildren<PlayerView>();
        FollowMulti follow = player.GetComponentInChildren<PlayerTrailGenerator>().GetComponent<FollowMulti>();

        playerView.SetVisible(false);

        playerWeaponItem = player.inventory.weaponSlot.itemPrefab;
        playerSpecialItem = player.inventory.specialSlot.itemPrefab;

        player.inventory.weaponSlot.itemPrefab = weaponItemPrefab;
        player.inventory.specialSlot.itemPrefab = specialItemPrefab;

        playerAnimatorController = playerView.animator.runtimeAnimatorController;

        hexView = Instantiate(hexViewPrefab);
        hexView.SetPlayer(playerView.GetPlayer());
        hexView.animator = playerView.animator;
        hexView.smallIcon = playerView.smallIcon;

        // The hex view takes the player view's place under the same parent, and the player view is
        // detached until completion.
        hexView.transform.parent = playerView.transform.parent;
        playerView.transform.parent = null;

        hexView.transform.localPosition = Vector3.zero;
        hexView.transform.localRotation = Quaternion.identity;

        hexView.name = playerView.name;

        hexView.animator.runtimeAnimatorController = animatorController;
        // Rebind lets the shared animator pick up the newly assigned controller.
        hexView.animator.Rebind();

        // Points the trail follower at the hex view instead of the hidden player view.
        follow.targets.Clear();
        follow.targets.Add(hexView.transform);
    }

    protected override void OnComplete() {
        playerView.transform.parent = hexView.transform.parent;
        hexView.transform.parent = null;

        playerView.transform.localPosition = Vector3.zero;
        playerView.transform.localRotation = Quaternion.identity;

        playerView.SetVisible(true);

        playerView.animator.runtimeAnimatorController = playerAnimatorController;
        playerView.animator.Rebind();
        // Turns the restored view toward the player's current move direction.
        playerView.Flip(player.currentMoveDelta);
        
        FollowMulti follow = player.GetComponentInChildren<PlayerTrailGenerator>().GetComponent<FollowMulti>();
        follow.targets.Clear();
        follow.targets.Add(playerView.transform);

        player.inventory.weaponSlot.itemPrefab = playerWeaponItem;
        player.inventory.specialSlot.itemPrefab = playerSpecialItem;

        Destroy(hexView.gameObject);
        Singleton<SoundEffects>.instance.PlaySound(playerView.specialSound, player.transform.position);
        // Drains the charge bar with a large negative adjustment.
        player.chargeBar.AdjustCharges(-999, false);

        base.OnComplete();
    }
}
