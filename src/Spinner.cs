using UnityEngine;

public class Spinner : MonoBehaviour {
	/// <summary>
	/// Degrees per second on each axis, multiplied by speed.
	/// </summary>
	public Vector3 angle = new Vector3( 0f, 360f, 0f );
	public float speed = 1f;

	public Space space = Space.Self;

	private Vector3 startAngle;

	private bool reversed;

	private void Start()
	{
		if( space == Space.Self )
			startAngle = transform.localEulerAngles;
		else
			startAngle = transform.eulerAngles;
	}

	private void Update ()
	{
		// Reversing flips the sign without changing the stored speed.
		var speed = reversed ? -this.speed : this.speed;
		transform.Rotate( angle * Time.deltaTime * speed, space );
	}

	/// <summary>
	/// Restores the rotation captured in Start, in the same space.
	/// </summary>
	public void Reset()
	{
		if( space == Space.Self )
			transform.localEulerAngles = startAngle;
		else
			transform.eulerAngles = startAngle;
	}

	public void SetReversed( bool reversed )
	{
		this.reversed = reversed;
	}

	public bool IsReversed()
	{
		return reversed;
	}

	public void SetRotation( Vector3 eulerAngles )
	{
		// Always sets world rotation, whatever the space setting.
		transform.eulerAngles = eulerAngles;
	}
}
