/*
 * Any trigger contact refills the player's lifebar and removes this piece.
 */
using UnityEngine;

public class LifebarRateResetter : Piece
{
    private void OnTriggerEnter(Collider collider)
    {
        player.lifebar.Refill();
        Destroy(gameObject);
    }
}
