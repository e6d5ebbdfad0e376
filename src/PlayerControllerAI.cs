/*
 * Every moveCooldown seconds, queues a diagonal forward move, left or right with equal odds.
 * Reloads the scene when the player is killed.
 */
using UnityEngine;

public class PlayerControllerAI : PlayerController {

  public MainScene scene;
  public float moveCooldown = 1f;
  private float cooldown = 0f;

  public override void SetPlayer (Player player, Controllable controllable) {
    base.SetPlayer(player, controllable);
    player.hasHealth.onKilled += (killer) => {
      scene.Reload();
    };
  }

  void Update () {
    cooldown += Time.deltaTime;
    if (cooldown < moveCooldown) {
      return;
    }
    cooldown = 0f;
    if (Random.value < 0.5f) {
      Move(new Index2(-1, 1));
    }
    else {
      Move(new Index2(1, 1));
    }
  }

}
