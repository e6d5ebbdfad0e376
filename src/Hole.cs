/*
 * Component that only exposes an audio mixer group set in the inspector.
 */
using UnityEngine;
using UnityEngine.Audio;
using BelriNia;

public class Hole : MonoBehaviour 
{
	public AudioMixerGroup mixerGroup;
	
}
