using UnityEngine;

/// <summary>
/// Collectable currency that is worth more
/// while the player has the coin buff.
/// </summary>
public class Coin : Piece 
{
	[SerializeField] private GameObject view;
	[SerializeField] private GameObject buffedView;
	
	[SerializeField] private Currency currency;
	[SerializeField] private int amount;
	[SerializeField] private int amountBuffed;

	void Update()
	{
		if (player == null)
			return;
		
		// Reapplied every frame so the value and look follow the buff as it starts and ends.
		currency.SetAmount(player.hasCoinBuff ? amountBuffed : amount);
		
		view.SetActive(!player.hasCoinBuff);
		buffedView.SetActive(player.hasCoinBuff);
	}
}
