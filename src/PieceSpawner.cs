/*
 * Instantiates board pieces from prefabs assigned on this component, at a given world position
 * with no rotation. It spawns either a random enemy from its list or the single trap, timed trap,
 * health or currency prefab.
 */
using UnityEngine;

public class PieceSpawner : MonoBehaviour
{
    public Piece[] enemies;
    public Piece trap;
    public Piece timedTrap;
    public Piece health;
    public Piece currency;

    public Piece SpawnEnemy(Vector3 atPosition)
    {
        // Integer Random.Range excludes its upper bound, so every entry of enemies is equally
        // likely.
        return Instantiate(enemies[Random.Range(0, enemies.Length)], atPosition, Quaternion.identity);
    }

    public Piece SpawnTrap(Vector3 atPosition)
    {
        return Instantiate(trap, atPosition, Quaternion.identity);
    }

    public Piece SpawnTimedTrap(Vector3 atPosition)
    {
        return Instantiate(timedTrap, atPosition, Quaternion.identity);
    }

    public Piece SpawnHealthPickup(Vector3 atPosition)
    {
        return Instantiate(health, atPosition, Quaternion.identity);
    }
    
    public Piece SpawnCurrency(Vector3 atPosition)
    {
        return Instantiate(currency, atPosition, Quaternion.identity);
    }
}
