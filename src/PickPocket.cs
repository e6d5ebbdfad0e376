/*
 * While active, each enemy kill may grant the player extra coins spawned at the enemy's position.
 * The handler is hooked to the static Enemy.onKilled event from Use until OnComplete.
 */
using System;
using UnityEngine;

public class PickPocket : Buff {
    [SerializeField] private float probability;
    [SerializeField] private float trippleProbability;
    [SerializeField] private float quadrupleProbability;
    [SerializeField] private Currency coinPrefab;

    public override void Use(Player onPlayer) {
        base.Use(onPlayer);
        Enemy.onKilled += OnEnemyKilled;
    }

    protected override void OnComplete() {
        Enemy.onKilled -= OnEnemyKilled;
        base.OnComplete();
    }

    private void OnEnemyKilled(Enemy enemy, HealthEffector effector) {
        Vector3 position = enemy.transform.position;

        // Each check draws a fresh random value. The first to pass, in the order shown, decides 3,
        // 2 or 1 coins.
        if(UnityEngine.Random.value < quadrupleProbability) {
            CollectCoins(3, position);
        }
        else if(UnityEngine.Random.value < trippleProbability) {
            CollectCoins(2, position);
        }
        else if(UnityEngine.Random.value < probability) {
            CollectCoins(1, position);
        }
    }

    public void CollectCoins(int number, Vector3 position) {
        for(int i = 0; i < number; i++) {
            // Coins are 0.32 seconds apart after a 0.25 second delay, so 3 coins arrive at 0.25,
            // 0.57 and 0.89 seconds.
            new BelriNia.Delay(i * 0.32f + 0.25f, () => {
                CollectCoin(position);
            }, true);
        }
    }

    private void CollectCoin(Vector3 position) {
        // A coin that comes due after the player is gone is skipped.
        if(player == null) {
            return;
        }

        Currency coin = Instantiate(coinPrefab, position, Quaternion.identity);
        player.CollectCurrency(coin);
    }
}
