/*
 * Debris piece holding voxel positions and color indices. Emit spawns one particle per voxel,
 * skipping some at random. Each particle is colored from texture or the VoxelColors palette. Emit
 * then watches the player's move ends and destroys itself once the player is more than three rows
 * ahead.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoxelParticles : Piece
{
	const int playerDistanceCutoff = 3;

	public float minVelocity, maxVelocity;
	public ParticleSystem particles;
	public Texture2D texture;
	public int textureDensity = 8;
	[SerializeField] float ignoreAmount;
	[SerializeField] List<VoxelParticle> voxelParticles;

	/// <summary>
	/// Becomes true when player.index.y exceeds calculatedIndex.y by more than 3, for example a
	/// player at 10 and this piece at 6.
	/// </summary>
	public bool pastCutoff { get { return player != null && player.index.y - calculatedIndex.y > playerDistanceCutoff; } }

	public void Emit(Vector3 direction)
	{
		float startAngleY = transform.eulerAngles.y;
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
		for (int i = 0; i < voxelParticles.Count; i++)
		{
			// With ignoreAmount 0.25, roughly a quarter of the voxels are skipped at random.
			if (ignoreAmount > 0 && Random.value < ignoreAmount) { continue; }

			Vector3 emitPosition = voxelParticles[i].position;
			// In world simulation space, local voxel positions are transformed, and each particle
			// is rotated about transform.up to this object's yaw. In local space the raw position
			// is used.
			if (particles.main.simulationSpace == ParticleSystemSimulationSpace.World)
			{
				emitPosition = transform.TransformPoint(voxelParticles[i].position);
				emitParams.axisOfRotation = transform.up;
				emitParams.rotation = startAngleY;
			}
			emitParams.randomSeed = (uint)Random.Range(0, int.MaxValue);
			emitParams.position = emitPosition;
			emitParams.velocity = direction * Random.Range(minVelocity, maxVelocity);
			if (texture == null)
			{
				// Color indices are treated as 1-based: color 1 reads palette entry 0.
				emitParams.startColor = VoxelColors.instance[voxelParticles[i].color - 1];
			}
			else
			{
				// With textureDensity 8, color 1 reads pixel x = 7 and color 2 reads x = 15, the
				// last pixel of each block.
				emitParams.startColor = texture.GetPixel((voxelParticles[i].color * textureDensity) - 1, 0);
			}
			particles.Emit(emitParams, 1);
		}
		particles.Play();
		// Cleanup by distance starts only once debris has been emitted. OnDestroy removes this
		// handler.
		if (player != null) { player.onMoveEnd += OnPlayerMoveEnd; }
	}

	void OnDestroy()
	{
		if (player != null)
		{
			player.onMoveEnd -= OnPlayerMoveEnd;
		}
	}

	void OnPlayerMoveEnd()
	{
		if (pastCutoff && gameObject != null) { Destroy(gameObject); }
	}

	public void AddParticle(VoxelParticle particle)
	{
		voxelParticles.Add(particle);
	}

	public void Clear()
	{
		voxelParticles.Clear();
	}

	void OnDrawGizmosSelected()
	{
		Vector3 size = Vector3.one * particles.main.startSize.constant;
		for (int i = 0; i < voxelParticles.Count; i++)
		{
			Vector3 position = transform.TransformPoint(voxelParticles[i].position);
			Gizmos.DrawWireCube(position, size);
		}
	}

	[System.Serializable]
	public struct VoxelParticle
	{
		public Vector3 position;
		public int color;
	}
}
