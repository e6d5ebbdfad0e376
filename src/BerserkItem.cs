/*
 * A timed item that, while active, puts a serialized special-slot prefab and charge fill rate on
 * the player, recolours the inventory panel and grants three charges. On completion it puts back
 * the saved originals, takes the panel colours from the player's view and removes the three
 * charges. OnComplete relies on fields that only Use fills in.
 */
using UnityEngine;

public class BerserkItem : DurationItem
{
	[SerializeField] 
	private Item temporarySpecial;
	[SerializeField] 
	private float temporaryChargeFillRate;

	private Item originalSpecialPrefab;
	private float originalChargeFillRate;

	private InventoryPanel inventoryPanel;
	private PlayerView playerView;

	Color[] uiColors;

	protected override void Awake()
	{
		base.Awake();
		uiColors = new Color[]{uiColor, uiColor, uiColor};
	}

	public override void Use(Player player)
	{
		// Read before base.Use and before SetItemProperties overwrites them, so OnComplete can
		// restore them.
		originalChargeFillRate = player.chargeBar.fillRate;
		originalSpecialPrefab = player.inventory.specialSlot.itemPrefab;

		base.Use(player);

		playerView = player.GetComponentInChildren<PlayerView>();

		SetItemProperties(temporarySpecial, temporaryChargeFillRate);

		inventoryPanel = GameObject.FindGameObjectWithTag("ui canvas").transform.Find("level ui").Find("inventory panel").GetComponent<InventoryPanel>();
		inventoryPanel.colors = uiColors;

		// Balanced by AdjustCharges(-3) in OnComplete.
		player.chargeBar.AdjustCharges(3);
	}

	protected override void OnComplete()
	{
		SetItemProperties(originalSpecialPrefab, originalChargeFillRate);
		inventoryPanel.colors = playerView.uiColors;

		player.chargeBar.AdjustCharges(-3);
		base.OnComplete();
	}

	private void SetItemProperties(Item specialPrefab, float chargeFillRate)
	{
		player.inventory.specialSlot.itemPrefab = specialPrefab;
		player.chargeBar.fillRate = chargeFillRate;
	}
}
