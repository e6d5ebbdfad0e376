using UnityEngine;

public class ChickenCluck : DurationItem
{
	private PlayerView playerView;

	public override void Use(Player player)
	{
		base.Use(player);

		// Random.value lies in [0, 1], so the yaw is between -60 and +60 degrees; for example,
		// 0.75 gives 30.
		player.transform.Rotate(new Vector3(0, Random.value * 120 - 60, 0));

		playerView = player.GetComponentInChildren<PlayerView>();
		playerView.SetState(PlayerView.State.Special);
	}

	protected override void OnComplete()
	{
		// playerView is only set in Use.
		if (playerView != null)
		{
			playerView.SetState(PlayerView.State.Standing);
		}

		base.OnComplete();
	}
}
