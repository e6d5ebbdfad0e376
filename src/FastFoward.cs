/*
 * Moves the tagged player forward along world z while speed is positive. It switches the player's
 * map state off during the move and back on once speed drops to zero.
 */
using UnityEngine;

public class FastFoward : MonoBehaviour {
  private float previousSpeed;
  private Player player;

  public float speed { get; set; }

  void Update() {
    // Looks up the player by tag every frame, but keeps only the first player it finds.
    GameObject findPlayer = GameObject.FindWithTag("Player");
    if (player == null && findPlayer != null) {
      player = findPlayer.GetComponent<Player>();
    }

    if (player == null) {
      return;
    }

    if (speed > 0) {
      player.SetMapState(false, false);
      player.transform.Translate(0, 0, speed * Time.deltaTime, Space.World);
      player.CalculateIndex();
    }
    else if (previousSpeed > 0) {
      player.SetMapState(true, false);
      player.OccupySpace();
    }

    previousSpeed = speed;
  }
}
