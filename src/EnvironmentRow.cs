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
		// Flip only when flippable; the mirror below is picked independently.
		bool flag = Random.value > 0.5f && flippable;
		base.transform.SetParent(parent, worldPositionStays: false);
		base.transform.rotation = ((!flag) ? Quaternion.identity : Quaternion.Euler(0f, 180f, 0f));
		if (mirrorable != null)
		{
			mirrorable.localScale = ((!(Random.value > 0.5f)) ? Vector3.one : new Vector3(-1f, 1f, 1f));
		}
		base.transform.position = position;
		// A flipped row swaps its ground rows back into place and keeps them unrotated.
		if (flag)
		{
			Vector3 position2 = groundRow1.transform.position;
			groundRow1.transform.position = groundRow2.transform.position;
			groundRow2.transform.position = position2;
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
