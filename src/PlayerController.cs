/*
 * Base for input sources that turn input into Move, UseWeapon and UseSpecial calls. Nothing
 * happens until SetPlayer supplies both the player and the controllable. Moves are queued and
 * passed to the controllable on the next FixedUpdate, and only the latest queued delta is sent.
 */
using UnityEngine;

public abstract class PlayerController : MonoBehaviour {

  protected Player player;
  protected Controllable controllable;
  private Index2 queuedMove = Index2.ZERO;

  public virtual void SetPlayer (Player player, Controllable controllable) {
    this.player = player;
    this.controllable = controllable;
  }

  void FixedUpdate () {
    if (player == null) {
      return;
    }
    // Index2.ZERO marks an empty queue, so a zero delta is never sent.
    if (queuedMove != Index2.ZERO) {
      controllable.Move(queuedMove);
      queuedMove = Index2.ZERO;
    }
  }

  protected bool canUseWeapon {
    get {
      if (player == null) {
        return false;
      }
      var slot = player.inventory.weaponSlot;
      return controllable.CanUseItem(slot.itemPrefab) && slot.canBeUsed;
    }
  }

  protected bool canUseSpecial {
    get {
      if (player == null) {
        return false;
      }
      var slot = player.inventory.specialSlot;
      return controllable.CanUseItem(slot.itemPrefab) && slot.canBeUsed;
    }
  }

  protected void UseWeapon () {
    if (canUseWeapon && this.isActiveAndEnabled) {
      player.inventory.weaponSlot.Use(player);
    }
  }

  protected void UseSpecial () {

    if (canUseSpecial && this.isActiveAndEnabled) {
      player.inventory.specialSlot.Use(player);
      // The character's special sound plays only when the special item has no use sound of its
      // own.
      if (string.IsNullOrEmpty(player.inventory.specialSlot.itemPrefab.useSound)) {
        SoundEffects.instance.PlaySound(player.specialSound, player.transform.position, null, true);
      }
    }
  }

  public virtual void Move (Index2 moveDelta) {
    if (!this.isActiveAndEnabled) return;
    queuedMove = moveDelta;
  }

}
