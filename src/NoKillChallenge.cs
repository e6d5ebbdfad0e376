/*
 * Tracks the longest stretch of player moves made between enemy kills. Moves are counted from
 * onMoveStart, each Enemy.onKilled closes a stretch, and at run end the challenge completes if the
 * longest stretch reaches the target.
 */
using System;
using UnityEngine;

[Serializable]
public class NoKillChallenge : Challenge
{
    public int movesRequired
    {
        get;
        private set;
    }

    /// <summary>
    /// Not reset at run start, so the best stretch from an earlier run still counts; moves is reset
    /// each run.
    /// </summary>
    private int highestMoves = 0;
    private int moves = 0;

    public NoKillChallenge(int movesRequired, ChallengeReward reward) : base(reward, "challenge_description_no_kill", Colors.RichTextBlue(movesRequired))
    {
        this.movesRequired = movesRequired;
    }

    public override void BeforeRunStart(Player player, Save save)
    {
        base.BeforeRunStart(player, save);

        Enemy.onKilled += OnKill;
        player.onMoveStart += OnMove;
        moves = 0;
    }

    private void OnMove(Index2 delta)
    {
        moves++;
    }

    private void OnKill(Enemy killed, HealthEffector killer)
    {
        highestMoves = Mathf.Max(highestMoves, moves);
        moves = 0;
    }

    public override void AfterRunEnd(Player player, Save save)
    {
        base.AfterRunEnd(player, save);

        // Closes the stretch still open at run end. Example: 10 moves, a kill, then 30 moves
        // before the run ends gives 30, which meets a target of 25.
        highestMoves = Mathf.Max(highestMoves, moves);

        if (highestMoves >= movesRequired)
        {
            OnComplete(save);
        }

        Enemy.onKilled -= OnKill;
        if (player != null)
        {
            player.onMoveStart -= OnMove;
        }
    }
}
