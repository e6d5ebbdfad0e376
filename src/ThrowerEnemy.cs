/*
 * An enemy that throws a projectile at the cell the player is about to enter or has just reached.
 * The cell must be in its column, with a row distance inside the throw range. Targeted cells go
 * into a static set shared by all throwers, so no cell is hit twice. The set is dropped when any
 * thrower is destroyed. A Helmet on the player turns the trail and target marker green.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThrowerEnemy : Enemy
{
    public string throwSound;
    public Projectile projectilePrefab;
    public GameObject targetIndicatorPrefab;
    public Color indicatorFrom;
    public Color indicatorTo;
    public Vector3 startPosition;
    public int minThrowRange = 2;
    private NumberRange throwRange;

    private static HashSet<Index2> _thrownCells;

    private static HashSet<Index2> thrownCells
    {
        get {
            if (_thrownCells == null)
            {
                _thrownCells = new HashSet<Index2>();
            }
            return _thrownCells;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The range is tested against this enemy's row minus the target's row, so only cells with
        // a smaller y count. A target one row away falls below the default minimum of 2.
        throwRange = new NumberRange(minThrowRange, visionRange);
    }

    protected override void OnPlayerMoveStart(Index2 delta)
    {
        base.OnPlayerMoveStart(delta);
        // No throw is made while the player shares this enemy's cell.
        if (player.index == index) return;
        // At move start the landing cell is predicted by adding the delta, so the throw leads the
        // player.
        Index2 nextIndex = player.index + delta;
        var isInThrowRange = nextIndex.x == index.x && throwRange.Contains(index.y - nextIndex.y);
        if (isInThrowRange && !thrownCells.Contains(nextIndex))
        {
            TryAttack(nextIndex);
        }
    }

    protected override void OnPlayerMoveEnd()
    {
        base.OnPlayerMoveEnd();
        var isInThrowRange = player.index.x == index.x && throwRange.Contains(index.y - player.index.y);
        if (isInThrowRange && !thrownCells.Contains(player.index))
        {
            TryAttack(player.index);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the static field here resets the set for every thrower; the getter creates a
        // new empty set on next use.
        _thrownCells = null;
    }

    protected override void Attack(Index2 target)
    {
        base.Attack(target);
        // The cell is recorded before firing, so the move start and move end checks for the same
        // cell do not throw twice.
        thrownCells.Add(target);
        Projectile projectile = Instantiate(projectilePrefab);
        projectile.transform.position = transform.position + startPosition;
        Vector3 targetCell = board.GetCellPosition(target);
        // This is the vector from the spawn point, offset by startPosition, to the target cell's
        // world position.
        projectile.distance = targetCell - projectile.transform.position;
        Singleton<SoundEffects>.instance.PlaySound(throwSound, targetCell);
        projectile.Fire(gameObject, board);

        Helmet helmet = player.HasBuff<Helmet>();
        if (helmet != null)
        {
            // The green colours are written into the fields, so this enemy's later throws keep
            // them even without the helmet.
            indicatorFrom = Color.green;
            indicatorTo = XColor.GetTransparent(indicatorFrom);
            TrailRenderer renderer = projectile.GetComponentInChildren<TrailRenderer>();
            renderer.startColor = indicatorFrom;
            renderer.endColor = indicatorTo;
        }
        GameObject indicator = Instantiate(targetIndicatorPrefab, targetCell, Quaternion.identity);
        // The indicator fades from indicatorFrom to indicatorTo over projectile.duration.
        XSpriteRenderer.ColorFromTo(
            indicator.GetComponentInChildren<SpriteRenderer>(),
            indicatorFrom,
            indicatorTo,
            projectile.duration,
            EaseFunctions.easeInCubic
        );
    }
}
