/*
 * Ground sprites for one board row; TurnOff hides the sprite at column x, Reset shows all again.
 */
using UnityEngine;

public class GroundRow : MonoBehaviour
{
	public SpriteRenderer[] cells;

	public void Reset()
	{
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i].enabled = true;
		}
	}

	public void TurnOff(int x) 
	{
		cells[x].enabled = false;
	}
}
