/*
 * Forwards Unity's trigger enter, exit and stay messages to public delegate fields. Other code can
 * then react to this object's triggers by assigning them.
 */
using System;
using UnityEngine;

public class TriggerEventProvider : MonoBehaviour {
	public Action<Collider> onTriggerEnter;
	public Action<Collider> onTriggerExit;
	public Action<Collider> onTriggerStay;

	private void OnTriggerEnter ( Collider collider )
	{
		if( onTriggerEnter != null )
			onTriggerEnter( collider );
	}

	private void OnTriggerExit ( Collider collider )
	{
		if( onTriggerExit != null )
			onTriggerExit( collider );
	}

	private void OnTriggerStay ( Collider collider )
	{
		if( onTriggerStay != null )
			onTriggerStay( collider );
	}
}
