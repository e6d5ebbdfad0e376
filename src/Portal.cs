/*
 * Lets the player select one PortalDestination, keeping only that one marked selected, then pay
 * its cost so the LevelGenerator skips ahead to that destination's difficulty. Use succeeds once
 * per portal; later calls return early.
 */
using UnityEngine;

public class Portal : MonoBehaviour {
    [SerializeField]
    private LevelGenerator levelGenerator;

    public PortalDestination selectedDestination { get; private set; }
    public PortalDestination usedDestination { get; private set; }

    public void Select(PortalDestination destination) {
        if (selectedDestination != null) {
            selectedDestination.selected = false;
        }
        selectedDestination = destination;
        if (destination != null) {
            destination.selected = true;
        }
    }

    public void Use() {
        PortalDestination destination = selectedDestination;
        Save save = Storage.instance.save;
        // Nothing happens without a selection, after a destination was used, or without access to
        // its difficulty; a shortfall in coins only pulses the cost text.
        if (destination == null || usedDestination != null || !save.HasPortalAccess(destination.difficulty)) {
            return;
        }
        if (!save.CanAfford(destination.cost)) {
            destination.PulseCostText();
            return;
        }

        save.Deduct(destination.cost);
        Analytics.LogCoinsSpent(destination.name, GetType().ToString(), destination.cost);
        // The rows still to be generated continue from the start of the destination's level.
        levelGenerator.SetSkippedRows(levelGenerator.GetEstimatedRowIndex(destination.difficulty) - levelGenerator.rowsGenerated);
        usedDestination = destination;
    }
}
