/*
 * A pickup that yields its amount on the first Take; every later call returns 0.
 */
using UnityEngine;

public class Key: MonoBehaviour {

    [SerializeField]
    int amount;

    bool _taken;

    public bool taken {
        get {
            return _taken;
        }
    }

    public int Take()
    {
        if(taken) {
            return 0;
        }

        _taken = true;

        return amount;
    }
}
