/*
 * Piece that waits until the player comes within runTriggerDistance rows behind it. It then
 * enables its Lifetime and repeatedly hops one row forward and one column sideways, with the hops
 * timed by a looping delay curve. Each hop is a tween to the next cell's position that recomputes
 * the index when it lands. Killing it or ending its lifetime hands both particle systems to
 * XParticleSystem.Release, and OnDestroy stops the delay and any hop.
 */
using UnityEngine;

public class Whisp : Piece
{
	[SerializeField]
	private float moveDuration;

	[SerializeField]
	private int runTriggerDistance;

	[SerializeField]
	private AnimationCurve moveWaitCurve;

	[SerializeField]
	private EaseSelection moveEase;

	[SerializeField]
	private ParticleSystem trailParticles;

	[SerializeField]
	private ParticleSystem deathParticles;

	private bool running;

	private BelriNia.Delay moveDelay;

	private BelriNia.Tween move;

	private void Awake()
	{
		GetComponent<Killable>().onKilled += delegate
		{
			XParticleSystem.Release(trailParticles);
			XParticleSystem.Release(deathParticles);
		};
		GetComponent<Lifetime>().beforeDeath += delegate
		{
			XParticleSystem.Release(trailParticles);
			XParticleSystem.Release(deathParticles);
		};
	}

	private void Update()
	{
		// With runTriggerDistance 5, a whisp on row 20 starts when the player reaches row 15; the
		// running flag keeps this from re-triggering.
		if (!running && player != null && index.y - player.index.y <= runTriggerDistance)
		{
			running = true;
			GetComponent<Lifetime>().enabled = true;
			moveDelay = new BelriNia.Delay(moveWaitCurve, Move, BelriNia.LoopType.Loop);
		}
	}

	private void Move()
	{
		// An unfinished hop is completed first, so the index is current before the next target is
		// chosen.
		if (move != null && move.isRunning)
		{
			move.Finish();
		}
		Vector3 cellPosition = board.GetCellPosition(GetNextCell());
		move = BelriNia.XGameObjectTween.moveTo(gameObject, cellPosition, moveDuration, EaseFunctions.getEaseForSelection(moveEase), delegate
		{
			CalculateIndex();
		});
	}

	private Index2 GetNextCell()
	{
		// Column 0 steps randomly left or right, column 1 steps to -1, and any other column steps
		// to +1.
		int sideStep = ((index.x != 0) ? ((index.x != 1) ? 1 : (-1)) : ((Random.value > 0.5f) ? 1 : (-1)));
		return index + new Index2(sideStep, 1);
	}

	private void OnDestroy()
	{
		running = false;
		if (moveDelay != null && moveDelay.isRunning)
		{
			moveDelay.Stop(false);
		}
		if (move != null && move.isRunning)
		{
			move.Stop(false);
		}
	}
}
