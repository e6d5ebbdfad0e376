/*
 * Moves this object toward the centroid of its targets plus offset, per axis, either at once or by
 * smoothing. Step does the work: Start registers with the assigned stepper, which then calls it,
 * and Update calls it only when no stepper is set. Because of ExecuteInEditMode it also runs in
 * the editor.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FollowMulti : MonoBehaviour, Steppable
{
	public List<Transform> targets;
	public Vector3 offset;
	public bool followX = true;
	public bool followY = true;
	public bool followZ = true;
	public bool smooth;
	public float smoothForce;
	public float smoothTheshold;
	public Stepper stepper;

	public bool dontRemoveOnLoad { get; set; }

	void Start()
	{
		if (stepper != null)
			stepper.Add(this);
	}

	void Update()
	{
		if (stepper == null)
			Step(Time.deltaTime);
	}

	public void Step(float time)
	{
		if (!enabled)
			return;

		if (targets == null || targets.Count < 1)
			return;

		Vector3 pos = transform.position;
		if (targets [0] == null)
			return;

		//Find centroid
		Vector3 centroid = targets [0].position;
		// Running mean: lerping by 1/(i+1) weights each new target equally, e.g. x at 0, 3 and 6
		// gives 1.5 and then 3.
		for (int i = 1; i < targets.Count; i++)
		{
			centroid = Vector3.Lerp(centroid, targets [i].position, 1.0f / (i + 1));
		}

		//Smoothish
		if (smoothTheshold > 0.0f && Vector3.Distance(centroid + offset, transform.position) > smoothTheshold)
		{
			pos = centroid + offset; //Snap
		}

		if (followX)
		{
			if (smooth)
				pos.x = Mathf.Lerp(pos.x, centroid.x + offset.x, smoothForce * time);
			else
				pos.x = centroid.x + offset.x;
		}
		if (followY)
		{
			if (smooth)
				pos.y = Mathf.Lerp(pos.y, centroid.y + offset.y, smoothForce * time);
			else
				pos.y = centroid.y + offset.y;
		}
		if (followZ)
		{
			if (smooth)
				pos.z = Mathf.Lerp(pos.z, centroid.z + offset.z, smoothForce * time);
			else
				pos.z = centroid.z + offset.z;
		}

		transform.position = pos;
	}

	public bool IsComplete()
	{
		return false;
	}
}
