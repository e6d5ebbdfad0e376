/*
 * Two-dimensional cyclic coordinate descent IK. Each LateUpdate runs iterations passes. A pass
 * walks from endTransform's parent up to this object, turning each joint so the end effector
 * points toward the target, then applies that joint's LimitRotation if one was found in Start.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class SimpleCCD : MonoBehaviour {
	public Transform target;
	public Transform endTransform;
	public int iterations = 5;
	[Range(0.01f, 1f)]
	public float damping = 1f;

	private Dictionary<Transform, LimitRotation> rotationLimiters;

	private void Start()
	{
		rotationLimiters = new Dictionary<Transform, LimitRotation>();
		foreach( var limiter in GetComponentsInChildren<LimitRotation>(true) )
			rotationLimiters.Add( limiter.transform, limiter );
	}

	private void LateUpdate()
	{
		if( target == null || endTransform == null )
			return;

		for( int i = 0; i < iterations; i++ )
			CalculateIK();
	}

	private void CalculateIK()
	{
		var current = endTransform.parent;

		do {
			RotateTowardsTarget( current );

			if( current == transform )
				break;

			current = current.parent;

		} while( true );

	}

	private void RotateTowardsTarget( Transform transform )
	{
		var targetDir = (Vector2)transform.InverseTransformPoint( target.position );
		var effectorDir = (Vector2)transform.InverseTransformPoint( this.endTransform.position );

		// The turn is computed in the joint's local XY plane and scaled by damping through a Lerp
		// from identity, so damping 0.5 applies roughly half the turn per pass.
		transform.right = Quaternion.Lerp( Quaternion.identity, Quaternion.FromToRotation( effectorDir, targetDir ), damping ) * transform.right;

		LimitRotation limiter;
		if( rotationLimiters.TryGetValue( transform, out limiter ) )
			limiter.Limit();
	}

}
