/*
 * On the first collider to enter, plays a sound, refills the player's lifebar if there is a
 * player, fires Juice.FireKickShake and starts a looping Delay. That Delay spawns one bat every
 * cooldown seconds at a random emit location until numBats bats exist.
 */
using UnityEngine;
using BelriNia;

public class BatSwarmTrigger : Piece
{
    [SerializeField]
    private int numBats;

    [SerializeField] 
    private float cooldown;

    [SerializeField] 
    private AnimationCurve curve;

    [SerializeField]
    private Bat batPrefab;

    [SerializeField]
    private Key key;

    [SerializeField]
    private Transform[] emitLocations;

    private bool triggered;
    private Delay delay;

    private int numEmitted;

	void OnTriggerEnter(Collider collider)
	{
        // triggered latches after the first entry, so later entries do nothing.
        if (triggered)
            return;

        Singleton<SoundEffects>.instance.PlaySound("bat swarm", transform.position);

		if (player != null)
		{
            player.lifebar.Refill();
		}

        triggered = true;

        delay = new Delay(cooldown, Emit, LoopType.Loop, -1, true);

        Juice.FireKickShake(false);
	}

    void Emit()
    {
        var location = emitLocations[Random.Range(0, emitLocations.Length)];

        Instantiate(batPrefab, location.position, location.rotation);

        numEmitted++;

        // The count check stops the loop after numBats spawns; OnDestroy also stops it if the
        // piece is destroyed first.
        if (numEmitted >= numBats)
        {
            delay.Stop(false);
        }
    }

    void OnDestroy()
    {
        if (delay != null)
            delay.Stop(false);
    }
}
