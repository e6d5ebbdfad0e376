/*
 * Rhythm trap cell carrying eight per-beat on/off flags, which are handed to the spawned piece's
 * RhythmToggle.
 */
using System;

[Serializable]
public class RhythmTrapCell : Cell
{
	public bool[] onBeats
	{
		get;
		set;
	}

	public RhythmTrapCell()
		: base(Type.RhythmTrap)
	{
		onBeats = new bool[8];
	}

	public override void AdjustPiece(Piece piece)
	{
		RhythmToggle rhythmToggle = piece.GetComponent<RhythmToggle>();
		// The piece must have a RhythmToggle.
		rhythmToggle.SetBeats(onBeats);
	}
}
