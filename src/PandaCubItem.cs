/*
 * Spawns a panda cub wearing the player's skin on each use and each reset, and finishes that cub
 * after pandaDuration.
 */
using UnityEngine;

public class PandaCubItem : DurationItem {

	[SerializeField]
	private float pandaDuration;

	[SerializeField]
	private PandaCub pandaCubPrefab;

	public override void Use(Player player) {
		base.Use(player);
		NewPanda(player.GetComponentInChildren<PlayerView>().skin);
	}

	public override void Reset() {
		base.Reset();
		NewPanda(player.GetComponentInChildren<PlayerView>().skin);
	}

	private void NewPanda(Texture skin) {
		// Lane choice: with two or more active cubs, the oldest is finished and its lane reused.
		// With one active cub, the new cub takes the other of 1 and -1. With none, it takes 1.
		int primaryLane = 1;

		if (PandaCub.activeCubs.Count > 1) {
			PandaCub cub = PandaCub.activeCubs.Peek();
			primaryLane = cub.primaryLane;
			cub.Finish();
		} else if (PandaCub.activeCubs.Count == 1) {
			PandaCub cub = PandaCub.activeCubs.Peek();
			if (cub.primaryLane == primaryLane) primaryLane = -1;
		}

		PandaCub pandaCub = Instantiate(pandaCubPrefab);
		pandaCub.primaryLane = primaryLane;
		pandaCub.skin = skin;

		new BelriNia.Delay(pandaDuration, delegate {
			if (pandaCub != null) {
				pandaCub.Finish();
			}
		});
	}

}
