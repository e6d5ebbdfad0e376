/*
 * When killed, refills any set player's lifebar, plays the optional opening animation and the
 * sound, then shakes.
 */
using UnityEngine;

public class CastleEntrance : HasHealthPiece {
	[SerializeField] private Animation openAnimation;
	[SerializeField] private Key key;
	[SerializeField] private AudioSource sound;

	protected override void OnKilled( HealthEffector killer )
	{
		base.OnKilled( killer );

		if( player != null ) player.lifebar.Refill();

		if( openAnimation != null ) {
			openAnimation.Play();
		}

		sound.Play();

		Juice.FireKickShake( true );
	}
}
