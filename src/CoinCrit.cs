/*
 * PointCrit subtype that adds no behaviour of its own.
 */
using UnityEngine;

public class CoinCrit : PointCrit {
}
