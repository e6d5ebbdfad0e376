/*
 * While active, intercepts health effects on the player. An effect from a projectile plays a hit
 * sound, and the projectile is either fired back toward its source's cell or knocked aside.
 * Effects with no effector or no projectile return true unchanged.
 */
using UnityEngine;

public class Helmet : Buff {
    [SerializeField] private bool returnToSender;

    public override void Use(Player onPlayer) {
        base.Use(onPlayer);

        player.hasHealth.beforeHealthEffected += BeforeHealthEffected;
    }

    protected override void OnComplete() {
        player.hasHealth.beforeHealthEffected -= BeforeHealthEffected;

        base.OnComplete();
    }

    private bool BeforeHealthEffected(HealthEffector effector, int delta) {
        if(effector == null) {
            return true;
        }

        Projectile projectile = effector.GetComponent<Projectile>();

        if(projectile != null) {
            Singleton<SoundEffects>.instance.PlaySound("big sword hit", projectile.transform.position);

            if(returnToSender && projectile.source != null) {
                Piece piece = projectile.source.GetComponent<Piece>();
                Vector3 sourcePosition = board.GetCellPosition(piece.index);

                // Halves the flight time, switches the projectile to the WEAPON layer, and fires
                // it from the player along the vector to the source piece's cell.
                projectile.duration *= 0.5f;
                projectile.distance = sourcePosition - projectile.transform.position;
                projectile.gameObject.layer = Layers.WEAPON;
                projectile.collideInTransit = false;
                projectile.Fire(player.gameObject, board);

                Animation animation = projectile.GetComponent<Animation>();

                if(animation.isPlaying) {
                    XAnimation.SetNormalizedTime(animation, 0);
                }
            }
            else {
                projectile.Finish();

                // Knocks the projectile 0.9 units sideways on its local x axis and turns it that
                // way. The value is flipped to -0.9 when Random.value exceeds 0.4, about 60
                // percent of the time.
                float x = 0.9f;

                if(Random.value > 0.4f) {
                    x *= -1;
                }

                projectile.transform.Translate(x, 0, 0.3f);
                projectile.transform.forward = new Vector3(x, 0, 0.3f);
            }

            return false;
        }

        return true;
    }
}
