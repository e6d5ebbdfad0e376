/*
 * Drives a player's voxel models: a move start flips the view through the animator and shows the
 * next jump model, then a delay timed to the player's move duration picks a handstand, attack,
 * special or standing model; death detaches a death model that drifts, flashes and releases
 * particles. With the view hidden, flips play a clip on the icon instead. SetState only records
 * the state while a flip delay runs, and OnFlipComplete then applies it.
 */
using UnityEngine;
using System;

public class PlayerView : MonoBehaviour {

	public enum State {
		Standing,
		Attacking,
		Special
	}

	public bool flipped { get; set; }
	[SerializeField] private UnityEngine.Color[] _uiColors;
	public GameObject[] jumpModels;
	int jumpModelIndex;
	public GameObject[] standModels;
	GameObject currentStandModel;
	int standModelIndex;
	public GameObject[] standAttackModels;
	int attackModelIndex;
	public GameObject[] handstandModels;
	int handstandModelIndex;
	public GameObject specialModel;
	public GameObject deathModel;
	[SerializeField] SpriteRenderer icon;
	[SerializeField] Sprite _smallIcon;
	[SerializeField] Sprite _mediumIcon;
	[SerializeField] private VoxelParticles deathParticles;
	public bool useSpecialForStartView;

	public bool visible { set { gameObject.SetActive(value); }}

	[SerializeField] Player player;
	public Animator animator;

	public string specialSound;
	[SerializeField] string deathSound;

	BelriNia.Delay flipDelay;
	State state;

	Animation iconAnimation;

	const string FLIP_LEFT_CLIP = "flip_2d_left";
	const string FLIP_RIGHT_CLIP = "flip_2d_right";
	const float CLIP_LENGTH = 0.5f;
	string iconClip = FLIP_LEFT_CLIP;

	public Sprite smallIcon {
		get {
			return _smallIcon;
		}
		set {
			_smallIcon = value;
		}
	}

	public Sprite mediumIcon {
		get {
			return _mediumIcon;
		}
	}

	public UnityEngine.Color[] uiColors {
		get {
			return _uiColors;
		}
	}

	public Texture skin {
		get {
			// Reads back only the first stand model's texture, while the setter writes to every
			// model list, the death model and any child VoxelParticles.
			return standModels[0].GetComponent<Renderer>().material.mainTexture;
		}
		set {
			if (value == null) {
				return;
			}
			foreach (var jump in jumpModels) {
				jump.SetTexture(value);
			}
			foreach (var stand in standModels) {
				stand.SetTexture(value);
			}
			foreach (var attack in standAttackModels) {
				attack.SetTexture(value);
			}
			foreach (var hand in handstandModels) {
				hand.SetTexture(value);
			}
			if (specialModel != null) {
				specialModel.SetTexture(value);	
			} 
			deathModel.SetTexture(value);

			var deathParticles = GetComponentInChildren<VoxelParticles>(true);
			if (deathParticles != null) {
				deathParticles.texture = value as Texture2D;
			}
		}
	}

	public void SetPlayer(Player player) {
		this.player = player;
		if (player.hasHealth != null) {
			player.hasHealth.onKilled += OnKilled;
		}
		player.onMoveStart += OnMoveStart;
	}

	public Player GetPlayer() {
		return player;
	}

	void Awake() {
		currentStandModel = standModels[0];
		if (useSpecialForStartView) {
			SetState(State.Special, false);
		}
		if (icon != null) {
			iconAnimation = icon.transform.parent.GetComponent<Animation>();
		}
		if (player != null) {
			SetPlayer(player);
		}
	}

	void OnDestroy() {
		if (player != null) {
			if (player.hasHealth != null) {
				player.hasHealth.onKilled -= OnKilled;
			}
			player.onMoveStart -= OnMoveStart;
		}
		if (scaleTween != null && scaleTween.isRunning) {
			scaleTween.Stop(false);
		}
		if (flipDelay != null && flipDelay.isRunning) {
			flipDelay.Stop(false);
		}
	}

	float deathMoveDistance = 0.5f;

	void OnKilled (HealthEffector effector) {
		Vector3 killedDirection;
		if (effector != null) {
			// Points from the killer to this view, flattened to the ground; a zero result falls
			// back to backwards.
			killedDirection = transform.position - effector.transform.position;
		} else {
			killedDirection = deathParticles.transform.forward;
		}
		killedDirection.y = 0f;
		if (killedDirection.sqrMagnitude == 0) {
			killedDirection = -transform.forward;
		}
		killedDirection.Normalize();
		transform.forward = -killedDirection;

		float duration = player.lifebar == null ? 4f : player.lifebar.depletionDuration;
		var hole = effector == null ? null : effector.GetComponent<Hole>();
		// A hole sends the model straight down 10 units over 10 s, and deathMoveDistance keeps 10
		// afterwards.
		if (hole != null) {
			killedDirection = Vector3.down;
			deathMoveDistance = 10f;
			duration = 10f;
		}

		// Target is the direction times the distance plus 0.25 up (0.5 back, 0.25 up by default);
		// on arrival particles are released along the direction and the model is destroyed.
		BelriNia.XGameObjectTween.moveBy(deathModel.gameObject, killedDirection * deathMoveDistance + new Vector3(0f, 0.25f, 0f), duration, EaseFunctions.easeOut, () => {
			if (deathParticles != null) {
				XParticleSystem.Release(deathParticles, killedDirection);
			}
			if (deathModel != null) {
				Destroy(deathModel.gameObject);
			}
		});
		
		if (deathModel != null) {
			deathModel.gameObject.SetActive(true);
			deathModel.transform.parent = null;
			if (hole == null) {
				// Duration 4 gives a 0.667 s interval and 0.333 as the second argument; hole
				// deaths skip the flash.
				float flashInterval = duration / 6f;
				deathModel.GetComponent<ColorFlashMesh>().Flash(4, flashInterval / 2f, flashInterval);
			}
		}

		if (scaleTween != null && scaleTween.isRunning) {
			scaleTween.Stop(true);
		}

		if (gameObject.activeInHierarchy) {
			var soundEffect = SoundEffects.instance.GetSoundEffect(this.deathSound);
			// The sound effect is shared, so a hole's mixer group is swapped in only for this
			// PlaySound and then restored.
			var originalMixerGroup = soundEffect.mixerGroup;
			if (hole != null) {
				soundEffect.mixerGroup = hole.mixerGroup;
			}
			SoundEffects.instance.PlaySound(soundEffect, transform.position);
			soundEffect.mixerGroup = originalMixerGroup;
		}
	}

	void OnMoveStart (Index2 delta) {
		Flip(delta);
	}

	public void FinishFlip() {
		if (flipDelay != null && flipDelay.isRunning) {
			flipDelay.Finish();
		}
	}

	public void Flip(Index2 delta) {
		if (gameObject.activeSelf) {
			flipped = !flipped;

			// Any earlier delay is stopped before the new one replaces it, which calls
			// OnFlipComplete after the move duration.
			if (flipDelay != null) {
				flipDelay.Stop(true);
			}

			flipDelay = new BelriNia.Delay(player.duration, OnFlipComplete);

			// Without the instant flag the animator plays the flip; SetState sets it for a snap.
			animator.SetBool("instant", false);
			animator.SetBool("flipped", flipped);
			currentStandModel.SetActive(false);

			jumpModels[jumpModelIndex].SetActive(false);
			jumpModelIndex++;
			// Jump models cycle: with 3 models index 2 wraps to 0.
			if (jumpModelIndex >= jumpModels.Length) {
				jumpModelIndex = 0;
			}
			jumpModels[jumpModelIndex].SetActive(true);
		} else if (iconAnimation != null && iconAnimation.gameObject.activeSelf) {
			iconAnimation.Stop();

			iconAnimation.SetDuration(Stepper.defaultStepper.StepperTimeToSeconds(player.duration));

			// Negative x plays the right clip, positive x the left, and zero keeps the last clip.
			if (delta.x != 0) {
				iconClip = delta.x < 0 ? FLIP_RIGHT_CLIP : FLIP_LEFT_CLIP;
			}

			iconAnimation.Play(iconClip);
		}
	}

	void OnFlipComplete () {
		// Return to idle or attack state – avoid null exceptions if game is over
		if (player == null) {
			return;
		}

		float timeToPlayAttackPose = Stepper.defaultStepper.StepperTimeToSeconds(0.5f);
		var timeSinceAttack = player.timeSinceAttack;

		// The attack pose shows if the player attacked within half a stepper unit in seconds, or
		// MarkForAttack was called; otherwise Special persists and any other state becomes
		// Standing.
		bool showAttackPose = timeSinceAttack < timeToPlayAttackPose || state == State.Attacking;
		SetState(showAttackPose ? State.Attacking : (state == State.Special ? State.Special : State.Standing), flipped);
		// Resetting after SetState consumes the attack mark.
		state = State.Standing;
	}

	void Update() {
		if (flipDelay != null && flipDelay.GetDuration() != player.duration) {
			flipDelay.SetDuration(player.duration);
		}
		// Fits the 0.5 s flip clip to one move: a duration of 0.25 gives a rate of 2 before
		// stepper conversion.
		animator.speed = Stepper.defaultStepper.SecondsToStepperTime(1f / player.duration * CLIP_LENGTH);

	}

	public void MarkForAttack () {
		state = State.Attacking;
	}

	public void SetState(State state, params int[] values) {
		// The first optional value is a model index; without one, -1 cycles through the models.
		SetState(state, flipped, values.Length > 0 ? values[0] : -1);
	}

	public void SetState(State state, bool flipped, int modelIndex = -1) {
		this.state = state;
		// The state is stored even when the request is ignored, so OnFlipComplete uses it.
		if (flipDelay != null && flipDelay.isRunning) {
			// Ignore requests while moving
			return;
		}

		this.flipped = flipped;
		animator.SetBool("instant", true);
		animator.SetBool("flipped", flipped);
		// Evaluates the animator now so the snapped flip shows this frame.
		animator.Update(0.0001f);
		currentStandModel.SetActive(false);

		bool useModelIndex = modelIndex != -1;
		foreach (var jump in jumpModels) {
			jump.SetActive(false);
		}
		
		if (flipped && handstandModels.Length > 0) {
			currentStandModel = handstandModels[useModelIndex ? modelIndex : handstandModelIndex];
			// An explicit index becomes the counter itself, so index 1 shows model 1 and the next
			// cycled call shows model 1 again.
			handstandModelIndex = useModelIndex ? modelIndex : handstandModelIndex + 1;
			if (handstandModelIndex >= handstandModels.Length) {
				handstandModelIndex = 0;
			}
		} else if (state == State.Attacking || state == State.Special) {

			if (state == State.Special && specialModel != null) {
				// A resting player without a HexDebuff turns to face up for the special pose.
				if (player.isMoving == false && player.HasBuff<HexDebuff>() == null) {
					player.SetMoveRotation(Index2.UP);
				}
				currentStandModel = specialModel;
			} else {
				currentStandModel = standAttackModels[useModelIndex ? modelIndex : attackModelIndex];
				attackModelIndex = useModelIndex ? modelIndex : attackModelIndex + 1;
				if (attackModelIndex >= standAttackModels.Length) {
					attackModelIndex = 0;
				}
			}
		} else {
			currentStandModel = standModels[useModelIndex ? modelIndex : standModelIndex];
			standModelIndex = useModelIndex ? modelIndex : standModelIndex + 1;
			if (standModelIndex >= standModels.Length) {
				standModelIndex = 0;
			}
		}
		currentStandModel.SetActive(true);
	}

	public void SetVisible(bool visible) {
		this.visible = visible;
	}

	public void SetStandIndex(int index) {
		standModelIndex = index;
	}

	public void ShowIcon(bool showIcon, Material material) {
		gameObject.SetActive(!showIcon);
		if (iconAnimation != null) {
			iconAnimation.gameObject.SetActive(showIcon);
			if (material != null) {
				iconAnimation.GetComponentInChildren<SpriteRenderer>(true).material = material;
			}
		}
	}

	public Sprite GetIconSprite () {
		return icon.sprite;
	}

	BelriNia.Tween scaleTween;

	public void ScaleToSize (float size, float duration) {
		// A running scale tween is stopped first, and the new one starts from the current scale.
		if (scaleTween != null && scaleTween.isRunning) {
			scaleTween.Stop(true);
		}
		scaleTween = new BelriNia.Tween(
			new BelriNia.Vector3ValueUpdater(transform.localScale, Vector3.one * size, (scale) => {
				transform.localScale = scale;
			}), 
			duration, 
			EaseFunctions.easeOut
		);
	}

	public void SetDeathMoveDistance (float distance) {
		deathMoveDistance = distance;
	}
}
