/*
 * Tracks the colliders inside this trigger: it adds one on enter, removes one entry on exit, and
 * clears the list when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerList : MonoBehaviour {
	private List<Collider> colliders;

	private void Awake()
	{
		colliders = new List<Collider>();
	}

	private void OnTriggerEnter( Collider collider )
	{
		colliders.Add( collider );
	}

	private void OnTriggerExit( Collider collider )
	{
		colliders.Remove( collider );
	}

	private void OnDisable()
	{
		colliders.Clear();
	}

	public bool HasTrigger( Collider collider )
	{
		return colliders.Contains( collider );
	}

	public List<Collider> current { get { return colliders; } }

	public int count {
		get {
			// Entries that compare equal to null, such as destroyed colliders, are pruned before
			// counting. The current property returns the list without pruning.
			colliders.RemoveAll( (Collider item) => {
				return item == null;
			});

			return colliders.Count;
		}
	}
}
