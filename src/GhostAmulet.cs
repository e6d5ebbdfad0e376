using UnityEngine;

public class GhostAmulet : Buff {
    /// <summary>
    /// Set per prefab; only read through isLvl2.
    /// </summary>
    [SerializeField] private bool lvl2;
    public bool isLvl2 {
        get { return lvl2; }
    }
}
