/*
 * Buff that carries a public reduction value and has no behaviour.
 */
using UnityEngine;

public class SpecialCostBuff : Buff {
    public int reduction;
}
