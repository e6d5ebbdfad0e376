using UnityEngine;

[RequireComponent(typeof(Projectile))]
public class GremlinThrowItem : ThrowItem {

	public float gremlinFlipDuration = 0.5f;

	public Vector3[] gremlinDistances;

	public Gremlin gremlinPrefab;

	/// <summary>
	/// Spawns one gremlin at the centre of fromCell, heading along distance with the thrown item's
	/// flip duration.
	/// </summary>
	void SendGremlin(Index2 fromCell, Vector3 distance) {
		Vector3 cellPosition = board.GetCellPosition(fromCell);

		Gremlin instance = Instantiate(gremlinPrefab, cellPosition, Quaternion.identity);
		instance.flipDuration = gremlinFlipDuration;
		instance.distance = distance;
	}

	public override void Use(Player player) {
		base.Use(player);
		gameObject.SetActive(true);
		transform.position = player.transform.position + throwStart;
		// SpawnGremlins runs when the projectile lands.
		projectile.Fire(player.gameObject, board, SpawnGremlins);
	}

	private bool spawned = false;
	/// <summary>
	/// If the item is destroyed after its throw but before landing, the gremlins still spawn where
	/// it is, though not when the scene is being left; the flag keeps them from spawning twice.
	/// </summary>
	void OnDestroy() {
		if (spawned == false && player != null && !App.quitingOrLoadingScene) SpawnGremlins();
	}

	void SpawnGremlins() {
		spawned = true;

		// Gremlins start from the cell under the thrown item, not the player.
		Index2 landingCell = board.GetPositionCell(transform.position);
		for (int i = 0; i < gremlinDistances.Length; i++) {
			SendGremlin(landingCell, gremlinDistances[i]);
		}

		Destroy(gameObject);
	}

}
