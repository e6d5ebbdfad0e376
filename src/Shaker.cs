/*
 * Jitters a transform's local position around a stored anchor with Perlin noise each frame. A
 * tween started by Shake, ShakeUp or ShakeDown can ease the amplitude (randomMotion) and speed
 * (randomMotionFranticness). Start captures the anchor, so while motion is active, any local
 * position set elsewhere is overwritten every frame.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {
	public float perlinOffset;
	public float randomMotion = 1f;
	public float randomMotionFranticness = 1f;

	public bool shakeX = true;
	public bool shakeY = true;
	public bool shakeZ;

	private Vector3 anchor;

	private BelriNia.Tween shakeTween;

	private void Start ()
	{
		ResetAnchor();
	}

	private void Update ()
	{
		if( randomMotion > 0f && randomMotionFranticness > 0f )
			UpdatePosition();
	}

	private void UpdatePosition()
	{
		// Each axis samples the noise at its own time lag (0, 0.5 or 1), so the axes move
		// independently. Subtracting 0.5 centres the roughly 0..1 noise: noise 0.8 with
		// randomMotion 2 moves the axis by 0.6.
		var time = (Time.time + perlinOffset) * randomMotionFranticness;
		var offsetTime1 = time - 0.5f;
		var offsetTime2 = time - 1f;

		var toPosition = anchor;

		if( shakeX )
			toPosition.x += (-0.5f + Mathf.PerlinNoise (time, time)) * randomMotion;

		if( shakeY )
			toPosition.y += (-0.5f + Mathf.PerlinNoise (offsetTime1, offsetTime1)) * randomMotion;

		if( shakeZ )
			toPosition.z += (-0.5f + Mathf.PerlinNoise (offsetTime2, offsetTime2)) * randomMotion;

		transform.localPosition = toPosition;
	}

	public void SetRandomMotion( float randomMotion )
	{
		this.randomMotion = randomMotion;
		UpdatePosition();
	}

	public void ShakeUp( float duration, float motion, Ease ease = null, System.Action onComplete = null )
	{
		Shake( duration, 0f, motion, randomMotionFranticness, randomMotionFranticness, ease, onComplete );
	}

	public void ShakeDown( float duration, float motion, Ease ease = null, System.Action onComplete = null )
	{
		Shake( duration, motion, 0f, randomMotionFranticness, randomMotionFranticness, ease, onComplete );
	}

	public void Shake( float duration, float fromMotion, float toMotion, float fromFranticness, float toFranticness, Ease ease = null, System.Action onComplete = null )
	{
		if( shakeTween != null ) {
			// If a shake is still running with more motion than both requested ends, the new shake
			// is skipped. Its onComplete is still scheduled after duration.
			if( shakeTween.isRunning && randomMotion > fromMotion && randomMotion > toMotion ) {
				if( onComplete != null )
					new BelriNia.Delay( duration, onComplete, true );
				return;
			}

			shakeTween.Stop( false );
		}

		// A new random offset moves sampling to a different region of the noise for this shake.
		perlinOffset = Random.value * 1000f;
		randomMotion = fromMotion;

		shakeTween = new BelriNia.Tween( new BelriNia.FloatValueUpdater( 0f, 1f, (newAmount) => {
			randomMotion = Mathf.Lerp( fromMotion, toMotion, newAmount );
			randomMotionFranticness = Mathf.Lerp( fromFranticness, toFranticness, newAmount );
		}), duration, ease, null, true);

		if( onComplete != null )
			new BelriNia.Delay( duration, onComplete, true );
	}

	public void Finish()
	{
		if( enabled && shakeTween != null && shakeTween.isRunning )
			shakeTween.Finish();
	}

	public void SetAnchor( Vector3 localPosition )
	{
		this.anchor = localPosition;
	}

	public void ResetAnchor()
	{
		SetAnchor( transform.localPosition );
	}
}
