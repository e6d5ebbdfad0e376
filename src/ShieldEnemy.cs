/*
 * An enemy that slides back and plays a shield sound on its first hit. Once its health falls to 1
 * or less, its move effector component is destroyed.
 */
using UnityEngine;

public class ShieldEnemy : Enemy
{
    public MoveEffectorPiece moveEffector;
    public VoxelParticles hitParticles;
    public float slideOnHitAmount = -0.4f;
    public float slideDuration = 1f;
    public string shieldHitSound;
    private bool hit;

    protected override void OnHealthEffected(HealthEffector effector, int amount)
    {
        base.OnHealthEffected(effector, amount);
        if (hasHealth.health <= 1)
        {
            Destroy(moveEffector);
        }
        // Only the first hit slides the view; later hits stop here.
        if (hit) return;
        hit = true;
        var hitDirection = effector.transform.forward;
        Player player = effector.GetComponent<Player>();
        if (player != null)
        {
            // When the hitter is the player, the direction comes from its move delta, with grid y
            // turned into negative world z.
            hitDirection = new Vector3(player.currentMoveDelta.x, 0f, -player.currentMoveDelta.y).normalized;
        }
        hitDirection.y = 0f;
        hitDirection.Normalize();

        // Only the child named view moves, by slideOnHitAmount along the direction; the default of
        // -0.4 slides it against that direction.
        BelriNia.XGameObjectTween.moveBy(transform.Find("view").gameObject, hitDirection * slideOnHitAmount,
            slideDuration, EaseFunctions.easeOutCubic);
        Singleton<SoundEffects>.instance.PlaySound(shieldHitSound, transform.position);
    }
}
