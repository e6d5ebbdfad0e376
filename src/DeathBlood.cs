/*
 * Plays a blood particle burst where an enemy or the assigned player dies. One particle system is
 * moved to each death position. The settings toggle turns the whole object on or off.
 */
using UnityEngine;

public class DeathBlood : MonoBehaviour {
  [SerializeField]
  private ParticleSystem particles;

  public Player player { get; set; }

  void Start() {
    // The player's death is only subscribed if player is assigned before Start runs.
    Enemy.onKilled += OnEnemyKilled;
    if (player != null) {
      player.hasHealth.onKilled += OnPlayerKilled;
    }

    SettingsPanel.onBloodSet += OnBloodSet;
  }

  private void OnBloodSet(bool on) {
    gameObject.SetActive(on);
  }

  void OnDestroy() {
    Enemy.onKilled -= OnEnemyKilled;
    SettingsPanel.onBloodSet -= OnBloodSet;
  }

  private void OnEnemyKilled(Enemy enemy, HealthEffector killer) {
    Vector3 direction;
    if (killer != null) {
      // The burst points along the killer's forward direction, or straight up when there is no
      // killer.
      direction = killer.transform.forward;
    }
    else {
      direction = Vector3.up;
    }

    transform.position = enemy.transform.position;
    transform.forward = direction;
    particles.Play();
  }

  private void OnPlayerKilled(HealthEffector killer) {
    // A player killed by an object carrying a Hole component gets no blood.
    if (killer != null && killer.GetComponent<Hole>() != null && player != null) {
      return;
    }

    transform.position = player.transform.position;
    transform.forward = Vector3.up;
    var emission = particles.emission;
    // These emission and cone settings stay on the particle system for later enemy bursts.
    emission.rateOverTime = 100;
    var shape = particles.shape;
    shape.angle = 20;
    particles.Play();
  }
}
