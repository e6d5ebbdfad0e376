/*
 * Base cell: a type tag and a spawn probability that defaults to 1. AdjustPiece is an empty hook
 * that subclasses override to configure the spawned piece.
 */
using System;
using UnityEngine;

[Serializable]
public class Cell
{
	public enum Type
	{
		Enemy,
		Coin,
		Pickup,
		Trap,
		RhythmTrap,
		Slope,
		ShieldEnemy,
		ProjectileEnemy,
		ChaserTrap,
		StickyTrap,
		DebuffEnemy,
		Heal,
		EmptyTarget,
		Hole,
		Chest,
		HexerEnemy
	}

	public Type type
	{
		get;
		set;
	}

	public float probability
	{
		get;
		set;
	}

	public Cell(Type type, float probability = 1f)
	{
		this.type = type;
		this.probability = probability;
	}

	public virtual void AdjustPiece(Piece piece)
	{
	}

	public override string ToString()
	{
		return type.ToString();
	}
}
