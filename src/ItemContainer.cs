/*
 * Holds a reference to an item slot; its Update does nothing.
 */
using UnityEngine;

public class ItemContainer : MonoBehaviour {

	public ItemSlot itemSlot;

	void Update () {
	}

}
