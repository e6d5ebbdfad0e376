/*
 * Sinks the player into the ground, and handles move attempts by how far the sink has gone. Early
 * in the sink a move ends the debuff; later the move returns false and the sink restarts. Use
 * hooks beforeMove and starts the tween halfway. OnComplete unhooks it, finishes the tween and
 * puts the player back at height 0.
 */
using UnityEngine;

public class StuckDebuff : Buff {
    [SerializeField] private string stuckJumpSound;
    [SerializeField] private float sinkDistance = 1.0f / 4.0f;
    [SerializeField] private float sinkDuration = 2.0f;
    private BelriNia.Tween tween;

    public override void Use(Player player = null) {
        base.Use(player);

        if(player != null) {
            player.beforeMove += BeforeMove;
        }

        player.OccupySpace();

        PlayerView view = player.GetComponentInChildren<PlayerView>();
        view.FinishFlip();

        tween = BelriNia.XGameObjectTween.moveBy(player.gameObject, new Vector3(0, -sinkDistance, 0), sinkDuration, EaseFunctions.easeOut, null, true, false);
        Stepper.defaultStepper.RetainAfterComplete(tween);
        // Starts halfway, so with a sinkDuration of 2 the player begins one second into the sink.
        tween.SetTime(sinkDuration * 0.5f);
    }

    public void SetProgress(float progress) {
        tween.SetTime(sinkDuration * progress);
    }

    public bool BeforeMove(Index2 moveDelta) {
        // Below 60 percent progress the debuff completes and the move returns true. Otherwise it
        // plays the stuck sounds, resets the sink tween and returns false.
        if(tween.progress < 0.6f) {
            OnComplete();
            return true;
        }
        else {
            Singleton<SoundEffects>.instance.PlaySound("whip", transform.position);
            Singleton<SoundEffects>.instance.PlaySound("stuck jump", transform.position);

            tween.Reset();
            return false;
        }
    }

    protected override void OnComplete() {
        if(player != null) {
            player.beforeMove -= BeforeMove;
        }

        tween.Finish();
        // The tween was retained after completion in Use, so it is handed back to the stepper for
        // removal here.
        Stepper.defaultStepper.ScheduleRemoval(tween);

        Vector3 position = player.transform.position;
        position.y = 0;
        player.transform.position = position;

        base.OnComplete();
    }
}
