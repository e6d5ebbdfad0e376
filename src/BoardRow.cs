/*
 * Holds the transforms of a row's cells, as a serialized array assigned in the Inspector.
 */
using UnityEngine;

public class BoardRow : MonoBehaviour
{
	public Transform[] cells;
}
