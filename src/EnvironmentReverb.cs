/*
 * Fades the mixer's reverb volume to match the environment of the row the player stands on. Start
 * subscribes to the player's move-end event. After each move, the level at the player's row gives
 * an environment index, and only a change starts a new one-second tween toward that environment's
 * reverb level. OnDestroy unsubscribes, stops the tween and drops the parameter to -80.
 */
using UnityEngine;
using UnityEngine.Audio;

public class EnvironmentReverb : Piece
{
	[SerializeField]
	private GameBoardView boardView;

	[SerializeField]
	private AudioMixer mixer;

	private const string reverbVolumeParam = "reverb volume";

	private const float transitionTime = 1f;

	private BelriNia.Tween tween;

	private int environment;

	private int previousEnvironment;

	protected override void Start()
	{
		base.Start();
		// -1 matches no environment index, so the first completed move always counts as a change.
		previousEnvironment = -1;
		if (player != null)
		{
			player.onMoveEnd += OnPlayerMove;
		}
	}

	private void OnDestroy()
	{
		if (player != null)
		{
			player.onMoveEnd -= OnPlayerMove;
		}
		if (tween != null)
		{
			tween.Stop(false);
		}
		mixer.SetFloat(reverbVolumeParam, -80f);
	}

	private void OnPlayerMove()
	{
		if (board != null && player != null)
		{
			environment = board.GetLevelAtRow(player.index.y).environmentType;
			if (environment != previousEnvironment)
			{
				OnEnvironmentChange(previousEnvironment, environment);
				previousEnvironment = environment;
			}
		}
	}

	private void OnEnvironmentChange(int fromEnvironment, int toEnvironment)
	{
		// Stops the previous fade so two tweens never write the parameter at once; the new fade
		// starts from the mixer's current value.
		if (tween != null)
		{
			tween.Stop(false);
		}
		if (boardView != null)
		{
			// The environment's reverb passes through easeOutCubic and then maps linearly onto
			// -80..0, so an eased result of 0.5 gives -40; toEnvironment must be a valid index
			// into environments.
			float t = EaseFunctions.easeOutCubic(boardView.environments[toEnvironment].reverb);
			float end = Mathf.Lerp(-80f, 0f, t);
			mixer.GetFloat(reverbVolumeParam, out float currentVolume);
			tween = new BelriNia.Tween(new BelriNia.FloatValueUpdater(currentVolume, end, delegate(float newVolume)
			{
				mixer.SetFloat(reverbVolumeParam, newVolume);
			}), transitionTime);
		}
	}
}
