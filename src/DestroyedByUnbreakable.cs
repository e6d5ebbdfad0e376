/*
 * Empty component with no fields or methods. Its only role is to be present on a GameObject as a
 * type that can be looked up.
 */
using UnityEngine;

public class DestroyedByUnbreakable : MonoBehaviour {}
