using UnityEngine;

/// <summary>
/// Set of GroundRows for transitioning between two different Environments.
/// </summary>
public class TransitionRow : MonoBehaviour 
{
	/// <summary>
	/// Each entry takes one board row, in order, when the transition is placed.
	/// </summary>
	public GroundRow[] groundRows;
}
