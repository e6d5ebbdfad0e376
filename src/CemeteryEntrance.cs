/*
 * When killed, refills any set player's lifebar, plays the optional opening animation, then fires
 * a kick shake.
 */
using UnityEngine;

public class CemeteryEntrance : HasHealthPiece {
	[SerializeField] private Animation openAnimation;
	[SerializeField] private Key key;
	

	protected override void OnKilled( HealthEffector killer )
	{
		base.OnKilled( killer );

		if( player != null ) player.lifebar.Refill();

		if( openAnimation != null ) {
			openAnimation.Play();
		}

		Juice.FireKickShake( true );
	}
}
