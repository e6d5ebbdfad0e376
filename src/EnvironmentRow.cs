/*
 * Places an environment row under a parent with a random look. It may rotate the row 180 degrees
 * about Y and may mirror one child on X. When rotated, it swaps the two ground rows' world
 * positions and unrotates them.
 */
using UnityEngine;

public class EnvironmentRow : MonoBehaviour
{
	public GroundRow groundRow1;

	public GroundRow groundRow2;

	[SerializeField]
	protected Transform mirrorable;

	[SerializeField]
	private bool flippable = true;

	public virtual void Initialize(Vector3 position, Transform parent)
	{
		// Flips only when flippable is set, and then about half the time.
		bool flipped = Random.value > 0.5f && flippable;
		transform.SetParent(parent, worldPositionStays: false);
		transform.rotation = flipped ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.identity;
		if (mirrorable != null)
		{
			mirrorable.localScale = Random.value > 0.5f ? new Vector3(-1f, 1f, 1f) : Vector3.one;
		}
		transform.position = position;
		// The 180-degree turn would also turn and reverse the ground rows, so their positions are
		// swapped back and their rotations reset to identity.
		if (flipped)
		{
			Vector3 groundRow1Position = groundRow1.transform.position;
			groundRow1.transform.position = groundRow2.transform.position;
			groundRow2.transform.position = groundRow1Position;
			groundRow1.transform.rotation = Quaternion.identity;
			groundRow2.transform.rotation = Quaternion.identity;
		}
	}

	public void ResetGround()
	{
		groundRow1.Reset();
		groundRow2.Reset();
	}
}
