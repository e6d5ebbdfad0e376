/*
 * Sends a gremlin up each column of the board, from -halfWidth to halfWidth, starting in the
 * item's row, each on its own delay, then destroys the item.
 */
using UnityEngine;

public class GremlinsItem : Item {

	public float gremlinFlipDuration = 0.5f;

	public float gremlinCooldown = 1f;

	public float waveCooldown = 1f;

	public Gremlin gremlinPrefab;
	private int gremlinsSent;
	public int distance = 5;

	public override void Use(Player player) {
		base.Use(player);
		for (int i = -board.halfWidth; i <= board.halfWidth; i++) {
			// base.Use placed the item on the player, so every column starts in the player's row.
			Index2 fromCell = new Index2(i, board.GetPositionCell(transform.position).y);

			new BelriNia.Delay(gremlinsSent == 0 ? 0f : Random.Range(0f, gremlinCooldown), () => {
				// With distance 5 the gremlin gets a forward vector of length 15.
				SendGremlin(fromCell, Vector3.forward * distance * 3f);
			});
		}

		Destroy(gameObject);
	}

	void SendGremlin(Index2 fromCell, Vector3 distance) {
		Vector3 cellPosition = board.GetCellPosition(fromCell);

		Gremlin instance = Instantiate(gremlinPrefab, cellPosition, Quaternion.identity);

		instance.flipDuration = gremlinFlipDuration;
		// Flip duration varies by up to ±20%, e.g. 0.5 lands between 0.4 and 0.6.
		float variation = gremlinFlipDuration * 0.2f;
		instance.flipDuration += Random.Range(-variation, variation);

		instance.distance = distance;

		gremlinsSent += 1;
	}

}
