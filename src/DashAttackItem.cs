/*
 * A timed dash that carries the player straight up the board by up to distance rows. Use settles
 * the player's move and view state, clears any stuck debuff, works out the landing row and tweens
 * there. The landing is pulled back past cells whose type is in cancelTypes, and to the row before
 * any Unbreakable that a forward raycast hits. OnComplete restores the map state and releases the
 * particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DashAttackItem : DurationItem
{
    public int distance = 1;
    public Cell.Type[] cancelTypes;

    [SerializeField]
    private ParticleSystem particles;

    private PlayerView playerView;
    private HashSet<Cell.Type> _cancelTypes;

    private HealthEffector healthEffector;

    protected override void Awake()
    {
        base.Awake();

        _cancelTypes = new HashSet<Cell.Type>(cancelTypes);
    }

    public override void Use(Player player)
    {
        SetPlayer(player);

        player.FinishMove();
        player.SetMapState(false, false);
        playerView = player.GetComponentInChildren<PlayerView>();
        playerView.FinishFlip();
        playerView.SetState(PlayerView.State.Attacking, values: 0);

        player.SetMoveRotation(Index2.UP);

        StuckDebuff stuckDebuff = player.HasBuff<StuckDebuff>();
        if (stuckDebuff != null)
        {
            stuckDebuff.Complete();
        }

        Dash(player.index + new Index2(0, distance));

        // Must stay after Dash, because DurationItem builds its timer from duration when Use runs
        // and Dash has just rescaled duration.
        base.Use(player);
    }

    private void Dash(Index2 endIndex)
    {
        Index2 startIndex = player.index;
        // Steps the target back one row for as long as its cell exists and has a cancel type.
        // Example: start row 5, distance 3, target row 8; if row 8 is a cancel type and row 7 is
        // not, the dash ends on row 7.
        while (endIndex.y > startIndex.y)
        {
            Cell cell = Item.board[Item.board.AsZeroIndex(endIndex)];
            if (cell == null || !_cancelTypes.Contains(cell.type))
            {
                break;
            }
            endIndex.y--;
        }

        //Rescale duration based on distance remaining

        float travelDistance = Vector3.Distance(Item.board.GetCellPosition(endIndex), player.transform.position);
        Ray ray = new Ray(player.transform.position, Vector3.forward);
        RaycastHit[] hits = Physics.RaycastAll(ray, travelDistance);

        for (int i = 0; i < hits.Length; i++)
        {
            Unbreakable unbreakable = hits[i].collider.GetComponent<Unbreakable>();
            if (unbreakable != null)
            {
                // The landing becomes the row just before the Unbreakable. If the Unbreakable is
                // in the next row, the end equals the start.
                endIndex = Item.board.GetPositionCell(unbreakable.transform.position);
                endIndex.y--;
                break;
            }
        }

        int cellRemaining = endIndex.y - startIndex.y;
        // Scales duration by the share of the dash left. Example: duration 0.6, distance 3 and two
        // rows left give 0.4, which is raised to the 0.5 floor; zero rows left also give 0.5.
        duration = Mathf.Max(0.5f, duration * cellRemaining / distance);

        BelriNia.XGameObjectTween.moveTo(player.gameObject, Item.board.GetCellPosition(endIndex), duration, EaseFunctions.easeOutSine, () =>
        {
            // The player or the view may be gone by the time the tween ends.
            if (player != null)
            {
                player.OccupySpace();
                player.FireMoveEnd();
            }
            if (playerView != null)
            {
                playerView.SetState(PlayerView.State.Standing, values: 0);
            }
        });
    }

    protected override void OnComplete()
    {
        if (player != null)
        {
            player.SetMoveRotation(Index2.UP);
            player.SetMapState(true, false);
        }
        if (particles != null)
        {
            XParticleSystem.Release(particles);
        }

        base.OnComplete();
    }
}
