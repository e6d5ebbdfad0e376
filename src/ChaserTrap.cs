/*
 * Once the gravestone reference reads null (Unity reports destroyed objects as null), checks every
 * frame whether to spawn: when the player stands on another cell than the trap, or at once with a
 * level 2 GhostAmulet. Spawn runs once: no amulet gives a Chaser aimed at the player, a level 2
 * amulet a fired friendly Projectile, a lower amulet nothing; the component then removes itself.
 */
using UnityEngine;
using BelriNia;

/// <summary>
/// Trap that spawns a ghost which follows the player.
/// </summary>
public class ChaserTrap : Piece
{
	[SerializeField] private Chaser ghostPrefab;
	[SerializeField] private Projectile friendlyGhostPrefab;
	[SerializeField] private Killable gravestone;
	
	bool didSpawn;
	
	void Update()
	{
		if (gravestone == null)
			TrySpawn();
	}
	
	void TrySpawn()
	{
		if (player == null)
			return;
		
		GhostAmulet amulet = player.HasBuff<GhostAmulet>();
		bool isSpecial = amulet != null && amulet.isLvl2;
		bool shouldSpawn = board.GetPositionCell(player.transform.position) != index || isSpecial;
		
		if (shouldSpawn)
			Spawn(amulet);
	}
	
	void Spawn(GhostAmulet amulet)
	{
		if (didSpawn)
			return;
		
		didSpawn = true;
		
		if (amulet == null)
		{
			// Spawn chaser ghost.
			Chaser ghost = Instantiate<Chaser>(ghostPrefab, transform.position, Quaternion.identity);
			ghost.transform.forward = player.transform.position - transform.position;
			ghost.target = player.transform;
		}
		else if (amulet.isLvl2)
		{
			// Spawn level 2 ghost.
			Projectile ghost = Instantiate<Projectile>(friendlyGhostPrefab, transform.position, Quaternion.identity);
			ghost.Fire(gameObject, board, null);
		}
		
		Destroy(this);
	}
}
