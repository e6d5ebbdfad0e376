/*
 * On Awake it picks a random buff prefab and spawns it disabled, as a child 0.4 units above this
 * piece. Take fires onTake, detaches and enables the buff, destroys the pickup and returns the
 * buff.
 */
using System;
using UnityEngine;

public class Pickup : Piece
{
    public Buff[] buffPrefabs;

    private Buff buff { get; set; }

    public event Action<Pickup> onTake;

    protected void Awake()
    {
        // Integer Random.Range excludes its upper bound, so each index from 0 to Length minus 1
        // can be chosen.
        var buffPrefab = buffPrefabs[UnityEngine.Random.Range(0, buffPrefabs.Length)];
        var spawnPosition = transform.TransformPoint(new Vector3(0f, 0.4f, 0f));
        buff = Instantiate(buffPrefab, spawnPosition, Quaternion.identity);
        buff.enabled = false;
        buff.transform.parent = transform;
    }

    public virtual Buff Take()
    {
        if (onTake != null)
        {
            onTake(this);
        }
        buff.transform.parent = null;
        buff.enabled = true;
        Destroy(gameObject);
        return buff;
    }
}
