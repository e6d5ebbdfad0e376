/*
 * A companion piece that hops beside the player in a side lane. Start subscribes to the player's
 * move and death events, places the cub one row behind the player and adds it to the shared
 * activeCubs queue. Each player move sends the cub after the player, and a random cooldown makes
 * it hop in place between moves. Finish removes it from the queue, after which it only hops
 * backwards; a move that would end on an unbreakable cell also finishes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PandaCub : Piece {

	public int primaryLane { get; set; }

	[SerializeField]
	private float moveDuration;
	[SerializeField]
	private float clipLength = 0.5f;
	[SerializeField]
	private float minCooldown = 1f;
	[SerializeField]
	private float maxCooldown = 2f;

	[SerializeField]
	private float viewOffsetZ = 0.5f;

	public Texture skin {
		set {
			if (value == null) return;

			XGameObject.SetTexture(idleModel, value);
			XGameObject.SetTexture(jumpModel, value);
		}
	}

	[SerializeField]
	private List<Cell.Type> cellTypes;

	[SerializeField]
	private GameObject idleModel;

	[SerializeField]
	private GameObject jumpModel;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Transform view;

	[SerializeField]
	private SphereCollider collider;

	private BelriNia.Tween move;
	private Index2 _moveEnd;

	private bool flipped;
	private float cooldown;

	/// <summary>
	/// Static, so every cub shares one queue.
	/// </summary>
	public static Queue<PandaCub> activeCubs = new Queue<PandaCub>(3);
	private bool finished = false;

	Index2 GetWrappedIndex(Index2 index) {
		// Folds the column into -1..1: any x above 1 becomes -1 and any x below -1 becomes 1, e.g.
		// 2 gives -1 and -3 gives 1; with no player the index is returned unchanged.
		if (player == null) return index;

		int x = index.x;

		if (x > 1) { // right of player
			x = -1;
		} else if (x < -1) { // left of player
			x = 1;
		}

		return new Index2(x, index.y);
	}

	protected override void Start() {
		base.Start();

		player.onMoveStart += OnPlayerMoveStart;
		player.hasHealth.onKilled += OnPlayerKilled;

		Index2 playerIndex = GetWrappedIndex(player.moveEnd);
		// A cub whose lane matches the player's column starts in column 0 instead, e.g. lane 1
		// with the player at 1 starts at 0.
		int startX = playerIndex.x == primaryLane ? 0 : primaryLane;
		OccupySpace(new Index2( startX, playerIndex.y - 1 ));
		activeCubs.Enqueue(this);
		Move(Index2.UP);
	}

	void OccupySpace(Index2 index) {
		transform.position = board.GetCellPosition(index);
		CalculateIndex();
	}

	void OnDestroy() {
		// Stops the hop tween, unhooks both player events if the player still exists, and finishes
		// the cub.
		if (move != null) move.Stop(false);

		if (player != null) {
			player.onMoveStart -= OnPlayerMoveStart;
			player.hasHealth.onKilled -= OnPlayerKilled;
		}

		Finish();
	}

	void OnPlayerMoveStart(Index2 playerDelta) {
		if (finished) return;

		FinishMove();

		// x pulls the cub back to its lane; y follows the player's target row, or stays 0 when the
		// player is behind the cub. E.g. lane 1, cub at (1,4), player at (0,5) moving (0,1) gives
		// (0,2).
		Index2 delta = new Index2(primaryLane - index.x, player.index.y < index.y ? 0 : player.index.y + playerDelta.y - index.y);

		// move to opposite side so not to cross over player
		if (GetWrappedIndex(player.index + playerDelta).x == index.x) {
			// A cub on its lane shifts to the middle, e.g. lane 1 from x 1 to 0; otherwise it
			// moves by the lane value, e.g. from 0 to 1.
			if (index.x == primaryLane) {
				delta.x = -primaryLane;
			} else {
				delta.x = primaryLane;
			}
		}

		if (delta != Index2.ZERO) {
			Move(delta);
		}
	}

	void OnPlayerKilled(HealthEffector effector) {
		Finish();
	}

	void FixedUpdate () {
		// Time.deltaTime inside FixedUpdate is the fixed step. Every Move resets the cooldown, so
		// any hop, including one driven by the player, postpones the idle hop.
		cooldown -= Time.deltaTime;
		if (cooldown <= 0f) {
			AutoMove();
		}
	}

	void LateUpdate() {
		// Runs after movement and keeps the view viewOffsetZ ahead of the root along z, leaving x
		// and y as they are.
		Vector3 viewPosition = view.position;
		viewPosition.z = transform.position.z + viewOffsetZ;
		view.position = viewPosition;
	}

	void AutoMove() {
		// A finished cub hops one row down each time; an active one hops in place.
		if (finished) {
			Move(Index2.DOWN);
		} else {
			Move(Index2.ZERO);
		}
	}

	void MoveTo(Index2 index) {
		Move(index - this.index);
	}

	bool SkipCell(Index2 index) {
		// Marks cells the cub won't land on: trap, hole, rhythm trap and slope types. Where the
		// board has no cell object, a Hole component near the position counts instead.
		Index2 i = board.AsZeroIndex(index);
		Cell c = board[i.x, i.y];
		if (c == null) {
			return board.CellHasComponent<Hole>(index, 0.5f);
		} else {
			return c.type == Cell.Type.Trap || c.type == Cell.Type.Hole || c.type == Cell.Type.RhythmTrap || c.type == Cell.Type.Slope;
		}
	}

	void Move(Index2 moveDelta) {
		// Ends any running hop before index is read for the new target.
		FinishMove();

		_moveEnd = index + moveDelta;

		int checkCount = 0;
		// Steps past skipped cells in the move's vertical direction, treating a zero or negative y
		// as downward. It stops at an unbreakable cell or after at most 11 extra steps.
		while (SkipCell(_moveEnd) && board.CellHasComponent<Unbreakable>(_moveEnd, 0.5f) == false) {
			if (moveDelta.y > 0) {
				_moveEnd.y++;
			} else {
				_moveEnd.y--;
			}
			checkCount++;
			if (checkCount > 10) break;
		}

		// Landing on an unbreakable cell ends the cub's run with no hop.
		if (board.CellHasComponent<Unbreakable>(_moveEnd, 0.5f)) {
			Finish();
			return;
		}

		// Only the column is clamped to the board; the row is not.
		_moveEnd.x = Mathf.Clamp(_moveEnd.x, -board.halfWidth, board.halfWidth);

		Vector3 endPosition = board.GetCellPosition(_moveEnd);

		move = BelriNia.XGameObjectTween.moveTo(gameObject, endPosition, moveDuration, null, delegate {
			OccupySpace(_moveEnd);
			Singleton<SoundEffects>.instance.PlaySound("step", transform.position, null, true);
			idleModel.SetActive(true);
			jumpModel.SetActive(false);
		});

		SetMoveRotation(_moveEnd - index);

		Flip();
		// A finished cub hops at the fixed minimum interval; an active one waits a random time
		// between the minimum and the maximum.
		cooldown = finished ? minCooldown : Random.Range(minCooldown, maxCooldown);
	}

	void FinishMove() {
		if (move != null && move.isRunning) move.Finish();
	}

	public void SetMoveRotation(Index2 move) {
		if (move == Index2.ZERO) {
			// A zero move adds a random turn of up to ±30° to the current heading. Otherwise the
			// cub faces the move, and Atan2(x, y) gives 0° for straight up and 90° for right.
			transform.Rotate(0f, Random.value * 60f - 30f, 0f);
		} else {
			Vector3 euler = Vector3.zero;
			euler.y = Mathf.Atan2(move.x, move.y) * Mathf.Rad2Deg;
			transform.localRotation = Quaternion.Euler(euler);
		}
	}

	public void Flip() {
		flipped = !flipped;

		// clipLength / moveDuration fits the clip to the hop, e.g. 0.5 / 0.25 gives 2 before the
		// stepper conversion.
		animator.speed = Stepper.defaultStepper.SecondsToStepperTime(1f / moveDuration * clipLength);
		animator.SetBool("instant", false);
		animator.SetBool("flipped", flipped);
		idleModel.SetActive(false);
		jumpModel.SetActive(true);
	}

	/// <summary>
	/// Takes this cub out of the active cubs; the flag keeps it to once per cub.
	/// </summary>
	public void Finish() {
		if (finished == true) return;
		// Queue cannot remove an arbitrary element, so the queue is rebuilt without this cub.
		activeCubs = new Queue<PandaCub>(System.Linq.Enumerable.Where(activeCubs, c => c != this));
		finished = true;
	}

}
