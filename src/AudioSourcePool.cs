/*
 * A PrefabPool specialized for AudioSource, adding no members of its own.
 */
using UnityEngine;

public class AudioSourcePool : PrefabPool<AudioSource>
{
}
