/*
 * While active, every enemy kill starts a short lifebar adjustment that eases to zero over
 * killFadeDuration. A new kill, or the player's death, stops the running one. Use subscribes to
 * the player's death and to the static Enemy.onKilled event, and OnComplete removes both.
 */
using UnityEngine;

public class LifebarBuff : Buff {
    private BelriNia.Tween fade;

    [SerializeField] private float ratePercentIncrease = 0.2f;
    [SerializeField] private float killFadeDuration = 1.0f;

    public override void Use(Player onPlayer) {
        base.Use(onPlayer);

        player.hasHealth.onKilled += OnPlayerKilled;
        Enemy.onKilled += OnKill;
    }

    private void OnPlayerKilled(HealthEffector killer) {
        if(fade != null && fade.isRunning) {
            fade.Stop(true);
        }
    }

    private void OnKill(Enemy enemy, HealthEffector killer) {
        if(player == null || player.lifebar == null) {
            return;
        }

        if(fade != null && fade.isRunning) {
            fade.Stop(true);
        }

        // With a lifebar rate of 10 and ratePercentIncrease 0.2, the value starts at -2 per second
        // and eases to 0. Each frame it is added as Time.deltaTime times the current value.
        fade = new BelriNia.Tween(new BelriNia.FloatValueUpdater(-player.lifebar.rate * ratePercentIncrease, 0, (rateAmount) => {
            if(player != null && player.lifebar != null) {
                player.lifebar.AddAmount(Time.deltaTime * rateAmount);
            }
        }), killFadeDuration, EaseFunctions.easeIn, null, true);
    }

    protected override void OnComplete() {
        player.hasHealth.onKilled -= OnPlayerKilled;
        Enemy.onKilled -= OnKill;

        if(fade != null && fade.isRunning) {
            fade.Stop(true);
        }

        base.OnComplete();
    }
}
