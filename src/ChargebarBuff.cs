/*
 * Fills the enabled charge bar each frame at rate times the square root of the stack count, so 4
 * stacks fill twice as fast as 1.
 */
using UnityEngine;

public class ChargebarBuff : Buff {
    [SerializeField] private float rate;

    private void Update() {
        if(player.chargeBar.enabled) {
            player.chargeBar.AdjustAmount(Time.deltaTime * rate * Mathf.Sqrt(count));
        }
    }
}
