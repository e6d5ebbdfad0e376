/*
 * Hooks the Killable's onKilled in Awake and unhooks it in OnDestroy; on kill it emits ten glitter
 * particles and releases the system. Collect returns 1 on its first call and 0 afterwards.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Prize and focus of the level!
/// </summary>
public class Chest : MonoBehaviour
{
	[SerializeField] private Killable killable;
	[SerializeField] private ParticleSystem glitter;
	
	public Type type { get { return _type; } }
	[SerializeField] private Type _type;
	
	private bool collected;

	public enum Type
	{
		Brown,
		Legend
	}
	
	private void Awake()
	{
		killable.onKilled += OnKilled;
	}

	private void OnDestroy()
	{
		killable.onKilled -= OnKilled;
	}

	public int Collect()
	{
		if (collected)
			return 0;
		
		collected = true;
		return 1;
	}
	
	void OnKilled(HealthEffector killer)
	{
		glitter.Emit(10);
		XParticleSystem.Release(glitter, true);
	}
}
