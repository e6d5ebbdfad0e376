/*
 * When killed, refills any set player's lifebar, switches the listed objects off and on, plays the
 * sound and shakes.
 */
using UnityEngine;

public class CastleExit : HasHealthPiece {
	[SerializeField] private AudioSource sound;
	[SerializeField] private GameObject[] turnOffObjects;
	[SerializeField] private GameObject[] turnOnObjects;

	protected override void OnKilled( HealthEffector killer )
	{
		base.OnKilled( killer );

		if( player != null ) player.lifebar.Refill();

		// Deactivation runs first, so an object in both arrays ends up active.
		foreach( var g in turnOffObjects ) XGameObject.Deactivate( g );
		foreach( var g in turnOnObjects ) XGameObject.Activate( g );
	    sound.Play();

		Juice.FireKickShake( true );
	}
}
