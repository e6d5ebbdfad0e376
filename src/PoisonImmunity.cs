/*
 * Marker buff with no behaviour, checked for by LifebarPoison's CanBeUsed.
 */
using UnityEngine;

public class PoisonImmunity : Buff {
}
