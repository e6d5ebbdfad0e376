/*
 * Makes the shop button's animation shine whenever the selected character has free skill slots or
 * the save has a free chest ready.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour {

    #region Serialized Fields

    [SerializeField]
    private Animator animator;

    #endregion

    #region Member Variables

    private CharacterStats stats;

    #endregion

    #region System Cycles

    void Update() {
        // Without stats set, only a ready free chest makes it shine.
        var shining = stats != null && stats.SkillSlotsAvailable() > 0;
        var save = Storage.instance.save;
        // The animator is updated only while its object is active in the hierarchy.
        if (animator.gameObject.activeInHierarchy) {
            animator.SetBool("shining", shining || save.freeChestReady);
        }
    }

    #endregion

    #region Public Methods

    public void SetCharacterStats(CharacterStats stats) {
        this.stats = stats;
    }

    #endregion
}
