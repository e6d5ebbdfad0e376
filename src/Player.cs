/*
 * Moves one player piece around a grid board and tracks what the player gains along the way. Each
 * move request is checked, tweened to a target cell, and then the piece occupies that cell and
 * fires the move-end event. Kills reported through static events add to kill counts, streaks,
 * coins, chests, points and buffs, and crit buffs can double coins or points. UseBuff and UseItem
 * look up buffs and retained items by exact runtime type, so a repeat of a type stacks onto or
 * resets the entry that is already there. Move only runs after both Update and FixedUpdate have
 * ticked since the last accepted move.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Player : HasHealthPiece, Controllable
{
	/// <summary>
	/// When true, the step sound plays in FireMoveEnd; when false, it plays in OnMoveStart.
	/// </summary>
	public bool stepSoundAtEnd;
	public float startingEnergy = 2f;
	/// <summary>
	/// Length in seconds of each tween started by Move. ChangeMove instead reuses whatever time the
	/// current tween had left.
	/// </summary>
	public float duration = 1f;
	public float moveDistance = 1f;
	public EaseSelection moveEase;
  public Inventory inventory;
	public ComboTracker comboTracker;
	public bool canBeControlled = true;
  public string specialSound;
  [SerializeField]
  private Character _type;
  public Character type {
    get { return _type; }
  }
  [SerializeField]
  private string _characterName;
  public string characterName {
    get { return _characterName; }
  }

  [SerializeField]
  private string deathSound;

  public enum Gender {
    Male,
    Female,
    None
  }
  [SerializeField]
  private Gender _gender;
  public Gender gender {
    get { return _gender; }
  }

  /// <summary>
  /// ClampMoveEnd keeps a target row no lower than furthestRow minus this. With furthest row 10, a
  /// target at y 5 becomes y 7.
  /// </summary>
  private const int MAX_BACKWARD_MOVES = 3;
  /// <summary>
  /// Subtracted from distance before asking for the level index used as a points bonus. Distance 6
  /// looks up row 2, and distance 3 is floored to row 0.
  /// </summary>
  private const int LEVEL_ROWS_TO_ENTRANCE = 4;

  /// <summary>
  /// The delta of the last started move. The parameterless FinishMove passes it to effectors.
  /// </summary>
  public Index2 currentMoveDelta { get; set; }
	/// <summary>
	/// The flattened forward direction recorded in the previous FixedUpdate, with y set to zero.
	/// </summary>
	public Vector3 previousFrameDirection { get; private set; }
	/// <summary>
	/// Move needs both flags set again after each accepted move. This allows at most one accepted
	/// move per rendered frame and per physics step.
	/// </summary>
	private bool updated;
	private bool fixedUpdated;
	private Vector3 direction;
	private Lifebar _lifebar;
  /// <summary>
  /// Unhooks the old bar before hooking the new one, so only the current bar's depletion calls
  /// Kill.
  /// </summary>
  public Lifebar lifebar {
    get { return _lifebar; }
    set {
      if (_lifebar != null) {
        _lifebar.onDepletion -= OnLifebarDepletion;
      }
      _lifebar = value;
      _lifebar.onDepletion += OnLifebarDepletion;
    }
  }
  public ChargeBar chargeBar { get; set; }

  public List<RetainedItem> retainedItems { get; private set; }
  public List<Buff> buffs { get; private set; }
  public bool hasCoinBuff { get; set; }

  public int chestsCollected { get; set; }
  public int brownChestsCollected { get; set; }

  public LevelGenerator levelGenerator { get; set; }

  public SphereCollider collider;

  public event Func<Index2, bool> beforeMove;
  public event Action<Index2> onMoveStart;
  public event Action onMoveEnd;
  public event Action onAttack;
  public event Action beforeTeleport;
  public event Action<Item> onUseItem;
  public event Action<int, Vector3, bool> onCollectCurrecy;
  public event Action<int, Vector3> onCollectKey;
  public event Action<int, Vector3, Vector3, bool> onCollectPoints;
	public event Action<Buff> onBuffAdded;
	public event Func<MoveEffectorPiece, bool> beforeMoveEffector;

  /// <summary>
  /// The target cell of the running or most recent move, already clamped when clamping was
  /// requested.
  /// </summary>
  private Index2 _moveEnd;
  private BelriNia.Tween move;
  /// <summary>
  /// Built in Awake to switch the collider on and off for SetMapState.
  /// </summary>
  private Toggler mapStateToggle;
  private BelriNia.Tween tempmove;
  private float previousMoveTime = 0f;
  private float previousAttackTime = 0f;
  /// <summary>
  /// The highest row this piece has occupied, starting at 3. OccupySpace raises it and ClampMoveEnd
  /// reads it.
  /// </summary>
  private int _furthestRow = 3;
  private bool _usingItem;

  public bool isMoving {
    get { return move != null && move.isRunning; }
  }
  public bool isMovingOffBoard {
    // True when the size of the target column exceeds halfWidth. With halfWidth 2, a target x of
    // -3 or 3 counts as off the board.
    get { return Mathf.Abs(_moveEnd.x) > board.halfWidth; }
  }
  public bool hasTarget {
    // Converts the target cell to the board's zero-based indexing before checking for an enemy
    // there.
    get { return (board[board.AsZeroIndex(_moveEnd)]) is EnemyCell; }
  }

  public bool usingItem {
  	get { return _usingItem; }
  }

  public float timeSinceAttack {
    get { return Time.time - previousAttackTime; }
  }

  public float timeSinceMove {
    get { return Time.time - previousMoveTime; }
  }

  public int killCount { get; private set; }
  public long points { get; private set; }
  /// <summary>
  /// Rows travelled, counted from one. With 10 skipped rows and index.y 4, this is 15.
  /// </summary>
  public int distance { get { return skippedRows + index.y + 1; } }
  public int skippedRows { get; set; }
  public event Action onKillStreakChange;
  public int bestKillStreak { get; private set; }
  public int coins { get; private set; }
  public int currentKillStreak { get; private set; }
  public float moveProgress {
    get { return move == null
        ? 0
        : move.progress;
        }
  }
  public int furthestRow { get { return _furthestRow; } }
  /// <summary>
  /// While a tween runs this is the target cell; otherwise it is the current cell.
  /// </summary>
  public Index2 moveEnd { get { return isMoving
        ? _moveEnd
        : index;
        }
  }

  /// <summary>
  /// The toggler starts enabled and only touches the collider when one is assigned. The piece's own
  /// sound handler is added to onMoveStart here, and both lists are created so later lookups always
  /// find a list.
  /// </summary>
  protected override void Awake () {
    base.Awake();
    mapStateToggle = new Toggler(toggled => {
      if (collider != null) collider.enabled = toggled;
    }, true);
    onMoveStart += OnMoveStart;
    buffs = new List<Buff>();
    retainedItems = new List<RetainedItem>();
  }

  /// <summary>
  /// Picks the weapon and special prefabs from the skill tree using the stat indices. Only the Main
  /// scene instantiates the stat buffs, each at the player's position, marked silent, and passed
  /// through UseBuff so duplicates stack.
  /// </summary>
  public void Initialize(CharacterStats stats, BaseScene.Scene scene) {
    inventory.weaponSlot.itemPrefab = inventory.skillTree.weapons[stats.primaryAbility];
    inventory.specialSlot.itemPrefab = inventory.skillTree.specials[stats.specialAbility];

    if (scene == BaseScene.Scene.Main) {
      var bufftree = stats.GetBuffs();
      foreach (var tree in bufftree) {
        var buff = Instantiate(inventory.skillTree.buffLists[tree.Key].buffs[tree.Value], transform.position, Quaternion.identity);
        buff.silent = true;
        UseBuff(buff);
      }
    }

  }

  protected override void Start () {
    base.Start();
    OccupySpace();
  }

  void Update () {
    updated = true;
  }

  /// <summary>
  /// Flags that a physics step has passed for Move and shifts the last flattened facing into
  /// previousFrameDirection.
  /// </summary>
  void FixedUpdate () {
    fixedUpdated = true;
    previousFrameDirection = direction;
    direction = transform.forward;
    direction.y = 0;
  }

  /// <summary>
  /// These are static events, so each subscription is mirrored in OnDisable. Otherwise a disabled
  /// piece would keep counting kills.
  /// </summary>
  void OnEnable () {
    Killable.onAnyKilled += OnKill;
    Enemy.onKilled += OnEnemyKill;
    Enemy.onEscaped += OnEnemyEscaped;
  }

  void OnDisable () {
    Killable.onAnyKilled -= OnKill;
    Enemy.onKilled -= OnEnemyKill;
    Enemy.onEscaped -= OnEnemyEscaped;
  }

  void OnLifebarDepletion () {
    Kill();
  }

  /// <summary>
  /// Clears this piece's own event subscribers, detaches from the lifebar and stops any running
  /// tween.
  /// </summary>
  void OnDestroy () {
    player = null;
    onMoveStart = null;
    onMoveEnd = null;
    onAttack = null;
    onUseItem = null;
    onCollectCurrecy = null;
    onCollectPoints = null;
    beforeTeleport = null;
	onBuffAdded = null;
    beforeMoveEffector = null;
    if (lifebar != null) lifebar.onDepletion -= OnLifebarDepletion;
    if (move != null) {
      move.Stop(false);
    }
  }

  /// <summary>
  /// Every enemy kill adds to killCount and to the streak, and bestKillStreak keeps the highest
  /// streak seen.
  /// </summary>
  void OnEnemyKill (Enemy enemy, HealthEffector effector) {
    killCount++;
    currentKillStreak++;
    bestKillStreak = Mathf.Max(bestKillStreak, currentKillStreak);
    if (onKillStreakChange != null) {
      onKillStreakChange();
    }
  }

  /// <summary>
  /// Only escapes flagged missBreaksCombo reset the combo and the streak. The change event fires
  /// only when a non-zero streak was cleared.
  /// </summary>
  void OnEnemyEscaped (Enemy enemy) {
    if (enemy.missBreaksCombo) {
      comboTracker.Reset();
      bool wasZero = currentKillStreak == 0;
      currentKillStreak = 0;
      if (!wasZero && onKillStreakChange != null) onKillStreakChange();
    }
  }

  /// <summary>
  /// Destroys the currency object even when nothing was taken. The event fires only for positive
  /// amounts, and its flag is set by a coin buff or a crit; taking 5 on a crit adds 10.
  /// </summary>
  public void CollectCurrency (Currency currency) {
    int taken = currency.Take();
    bool hasCoinBuff = this.hasCoinBuff;
    // Coin crits are looked up apart from point crits; a successful one doubles the coins taken.
    var buffIndex = FindBuff(typeof(CoinCrit));
    bool crit = buffIndex > -1 && (buffs[buffIndex] as CoinCrit).Proc();
    taken = crit ? taken * 2 : taken;
    coins += taken;
    if (taken > 0 && onCollectCurrecy != null) {
      onCollectCurrecy(taken, currency.transform.position, hasCoinBuff || crit);
    }
    Destroy(currency.gameObject);
  }

  /// <summary>
  /// Every chest adds to chestsCollected. Brown chests are also counted locally and legend chests
  /// are saved to storage, and then the chest object is killed.
  /// </summary>
  public void CollectChest (Chest chest) {
    int collected = chest.Collect();
    chestsCollected += collected;
    switch (chest.type) {
      case Chest.Type.Brown:
        brownChestsCollected += collected;
        break;
      case Chest.Type.Legend:
        Storage.instance.save.AddLegendChests(collected);
        break;
    }
    chest.GetComponent<Killable>().Kill(null, true);
  }

  /// <summary>
  /// Runs for any Killable that dies. Each component is checked on its own, so one object can give
  /// currency, a chest, points and a pickup together.
  /// </summary>
  void OnKill (Killable killable, HealthEffector killer) {
    Currency currency = killable.GetComponent<Currency>();
    if (currency != null) {
      CollectCurrency(currency);
    }
    Chest chest = killable.GetComponent<Chest>();
    if (chest != null) {
      CollectChest(chest);
    }
    Points points = killable.GetComponent<Points>();
    if (points != null) {
      // Base points plus combo minus one plus a level bonus. Collect 10 with combo 3 gives 12, and
      // a crit doubles the whole total, bonuses included.
      int amount = points.Collect() + (comboTracker.amount - 1);
      if (levelGenerator != null) {
        amount += levelGenerator.GetLevelIndexForRow(Mathf.Max(0, distance - LEVEL_ROWS_TO_ENTRANCE));
      }
      bool crit = false;
      var buffIndex = FindBuff(typeof(PointCrit));
      if (buffIndex > -1) {
        crit = (buffs[buffIndex] as PointCrit).Proc();
        amount = crit ? amount * 2 : amount;
      }
      this.points += amount;
      if (onCollectPoints != null) {
        var collectPosition = killable.transform.position;
        Vector3 direction;
        // With a killer, the popup height matches the killer and its direction comes from the
        // killer; otherwise the victim's recorded killed direction is used.
        if (killer != null) {
          collectPosition.y = killer.transform.position.y;
          direction = Killable.GetKillerDirection(killer);
        }
        else {
          direction = killable.killedDirection;
        }
        onCollectPoints(amount, collectPosition, direction, crit);
      }
      // The combo ticks after the amount is computed, so this kill is scored at the combo it
      // found.
      comboTracker.Tick();
    }
    var pickup = killable.GetComponent<Pickup>();
    if (pickup != null) {
      // The pickup's buff goes through UseBuff, so a buff type already held stacks or resets
      // rather than being added twice.
      UseBuff(pickup.Take());
    }
  }

  int FindItemInUse<T> () where T : RetainedItem {
    return FindItemInUse(typeof(T));
  }

  /// <summary>
  /// Compares exact runtime types, so a subclass of itemType does not match. Returns the first
  /// match or -1.
  /// </summary>
  int FindItemInUse (Type itemType) {
    for (int i = 0; i < retainedItems.Count; i++) {
      if (retainedItems[i].GetType() == itemType) {
        return i;
      }
    }
    return -1;
  }

  public T HasItem<T> () where T : RetainedItem {
    int index = FindItemInUse<T>();
    return index < 0
      ? null
      : retainedItems[index] as T;
  }

  int FindBuff<T> () where T : Buff {
    return FindBuff(typeof(T));
  }

  /// <summary>
  /// Same exact-type search over buffs. This is what keeps UseBuff at one entry per buff type.
  /// </summary>
  int FindBuff (Type buffType) {
    for (int i = 0; i < buffs.Count; i++) {
      if (buffs[i].GetType() == buffType) {
        return i;
      }
    }
    return -1;
  }

  public T HasBuff<T> () where T : Buff {
    int index = FindBuff<T>();
    return index < 0
      ? null
      : buffs[index] as T;
  }

  /// <summary>
  /// Yaw comes from atan2(x, y). (0, 1) faces 0°, (1, 1) faces 45° and (-1, 1) faces -45°.
  /// </summary>
  public void SetMoveRotation (Index2 move) {
    var rotAmount = Vector3.zero;
    rotAmount.y = Mathf.Atan2(move.x, move.y) * Mathf.Rad2Deg;
    transform.localRotation = Quaternion.Euler(rotAmount);
  }

  /// <summary>
  /// Redirects a move that is running, so move must not be null. The piece jumps to position, and a
  /// new tween heads to the clamped cell in the time the old tween had left. On completion it
  /// occupies the cell under its actual position.
  /// </summary>
  public void ChangeMove (Vector3 position, Index2 newEnd) {
    Teleport(position);
    var timeRemaining = move.timeRemaining;
    move.Stop(false);
    _moveEnd = ClampMoveEnd(newEnd);
    move = BelriNia.XGameObjectTween.moveTo(gameObject, board.GetCellPosition(_moveEnd), timeRemaining, null, () => {
      OccupySpace();
      FireMoveEnd();
    });
  }

  /// <summary>
  /// Turns an absolute cell into a delta from the current index.
  /// </summary>
  public void MoveTo (Index2 index, float z = 0f, bool setRotation = true, bool clampToFurthestRow = true) {
    Move(index - this.index, z, setRotation, clampToFurthestRow);
  }

  public void Move (Index2 moveDelta) {
    Move(moveDelta, 0f, true, true);
  }

  /// <summary>
  /// The checks run in order: pause, control and frame flags; then a beforeMove veto, which still
  /// stamps the move time; then FinishMove, which can absorb the request while a move is running.
  /// Only then does onMoveStart fire, before the new target is computed.
  /// </summary>
  public void Move (Index2 moveDelta, float z, bool setRotation = true, bool clampToFurthestRow = true) {
    if (App.IsPaused() || !canBeControlled || !updated || !fixedUpdated) {
      return;
    }
    if (beforeMove != null && !beforeMove(moveDelta)) {
      previousMoveTime = Time.time;
      return;
    }
    if (FinishMove(moveDelta)) {
      return;
    }
    if (onMoveStart != null) {
      onMoveStart(moveDelta);
    }
    // Only the row is clamped. With furthest row 10, a delta taking y to 4 ends at y 7, and the
    // column is left unchanged.
    _moveEnd = clampToFurthestRow
      ? ClampMoveEnd(index + moveDelta)
      : index + moveDelta;
    var endPosition = board.GetCellPosition(_moveEnd);
    move = BelriNia.XGameObjectTween.moveTo(gameObject, endPosition, duration, null, () => {
      OccupySpace(_moveEnd, false);
      FireMoveEnd();
    });
    if (setRotation) {
      // Faces the clamped delta, which can differ from the requested moveDelta.
      SetMoveRotation(_moveEnd - index);
    }
    currentMoveDelta = moveDelta;
    previousMoveTime = Time.time;
    // Clearing both flags blocks another accepted move until the next Update and FixedUpdate.
    updated = false;
    fixedUpdated = false;
  }

  public bool FinishMove () {
    return FinishMove(currentMoveDelta);
  }

  /// <summary>
  /// If a tween is running and an approved effector sits at the target, the effector decides. When
  /// OnUnfinishedMove returns false, the request is consumed and true comes back. When there is no
  /// approved effector, the tween is forced to finish, so the next move starts from its target
  /// cell.
  /// </summary>
  public bool FinishMove (Index2 moveDelta) {
    if (move != null && move.isRunning) {
      var effector = GetMoveEffector(_moveEnd);
      if (effector != null && (beforeMoveEffector == null || beforeMoveEffector(effector))) {
        if (!effector.OnUnfinishedMove(index, _moveEnd, moveDelta, move)) {
          previousMoveTime = Time.time;
          return true;
        }
      }
      else {
        move.Finish();
      }
    }
    return false;
  }

  Index2 ClampMoveEnd (Index2 moveEnd) {
    Index2 newMoveEnd = moveEnd;
    newMoveEnd.y = Mathf.Max(_furthestRow - MAX_BACKWARD_MOVES, moveEnd.y);
    return newMoveEnd;
  }

  /// <summary>
  /// Snaps to the board cell under the current position. It does nothing before a board exists.
  /// </summary>
  internal void OccupySpace () {
    if (board != null) OccupySpace(board.GetPositionCell(transform.position), false);
  }

  /// <summary>
  /// Finishes any running tween first so it cannot move the piece afterwards. Then it sets the
  /// index, places the piece (through Teleport when teleport is set) and raises furthestRow.
  /// </summary>
  internal void OccupySpace (Index2 index, bool teleport) {
    if (move != null && move.isRunning) {
      move.Finish();
    }
    this.index = index;
    if (teleport) {
      Teleport(board.GetCellPosition(index));
    } else {
      transform.position = board.GetCellPosition(index);
    }
    _furthestRow = Mathf.Max(index.y, _furthestRow);
  }

  /// <summary>
  /// beforeTeleport listeners run while the piece is still at its old position.
  /// </summary>
  public void Teleport (Vector3 toPosition) {
    if (beforeTeleport != null) beforeTeleport();
    transform.position = toPosition;
  }

  /// <summary>
  /// An item is usable when the charge bar covers its reduced cost and no running retained item of
  /// the same type blocks it by being unable to reset.
  /// </summary>
  public bool CanUseItem (Item item) {
    var isRetainedItem = item is RetainedItem;
    var currentlyRunning = isRetainedItem && FindItemInUse(item.GetType()) > -1;
    var cannotReset = currentlyRunning && !(item as RetainedItem).canReset;
    return chargeBar.HasCharges(ChargeCost(item)) && !cannotReset;
  }

  // The charges an item takes, the special cost reduction counted, for CanUseItem and UseItem alike.
  int ChargeCost (Item item) {
    var chargeCost = item.chargeCost;
    // Only special items get the reduction. Cost 3 with reduction 1 takes 2 charges.
    if (item.type == Item.Type.Special) {
      var costBuff = HasBuff<SpecialCostBuff>();
      if (costBuff != null) {
        chargeCost -= costBuff.reduction;
      }
    }
    return chargeCost;
  }

  /// <summary>
  /// Null buffs and buffs that refuse this player are ignored. For a type already held, the stored
  /// buff either gains the new count or restarts its countdown, and the incoming buff is used with
  /// null and destroyed. A new type is added and removed again when it completes.
  /// </summary>
  public void UseBuff (Buff buff) {
    if (buff == null || !buff.CanBeUsed(this)) {
      return;
    }
    var buffType = buff.GetType();
    var buffIndex = FindBuff(buffType);
    if (buffIndex > -1) {
      if (buffs[buffIndex].hasRoomForStack) {
        buffs[buffIndex].count += buff.count;
      }
      else {
        buffs[buffIndex].ResetCountdown();
      }
      buff.Use(null);
      Destroy(buff.gameObject);
    }
    else {
      buffs.Add(buff);
      buff.onComplete += () => {
        if (buffs != null && buff != null) {
          buffs.Remove(buff);
        }
      };
      buff.Use(this);
      if (onBuffAdded != null) onBuffAdded(buff);
    }
  }

  /// <summary>
  /// Spends the reduced charge cost before using the item and does not call CanUseItem itself. A
  /// retained item whose type is already running resets the running one when allowed, and the new
  /// instance is destroyed.
  /// </summary>
  public void UseItem (Item item, bool ignoreCanBeControlled = false) {
  	_usingItem = true;
    if (App.IsPaused() || (!canBeControlled && !ignoreCanBeControlled)) {
      return;
    }
    if (item == null) {
      return;
    }
    var chargeCost = ChargeCost(item);
    if (chargeCost != 0) {
      chargeBar.AdjustCharges(-chargeCost, false);
    }
    // Weapons go on the weapon layer and every other item type on the player layer.
    item.gameObject.layer = item.type == Item.Type.Weapon ? Layers.WEAPON : Layers.PLAYER;
    if (onUseItem != null) onUseItem(item);
    if (item is RetainedItem) {
      var inUseIndex = FindItemInUse(item.GetType());
      if (inUseIndex > -1) {
        var retainedItem = retainedItems[inUseIndex];
        if (retainedItem.canReset) {
          retainedItem.Reset();
        }
        Destroy(item.gameObject);
      }
      else {
        if (item is RetainedItem) {
          var retainedItem = item as RetainedItem;
          retainedItems.Add(retainedItem);
          // Removes the item from the list once it completes, so its type can be added again
          // later.
          retainedItem.onComplete += () => {
            if (retainedItems != null && retainedItem != null) {
              retainedItems.Remove(retainedItem);
            }
          };
        }
        item.Use(this);
      }
    }
    else {
      item.Use(this);
    }
  }

  /// <summary>
  /// Plays the end step sound if that option is set, notifies listeners, and clears the usingItem
  /// flag that UseItem set.
  /// </summary>
  public virtual void FireMoveEnd () {
    if (stepSoundAtEnd) {
      SoundEffects.instance.PlaySound("step", transform.position);
    }
    if (onMoveEnd != null) onMoveEnd();
    _usingItem = false;
  }

  /// <summary>
  /// Finds nothing while the collider is disabled, as it is off the map. Otherwise it checks a
  /// sphere of the collider's radius at the cell centre and returns the first overlap that has a
  /// MoveEffectorPiece.
  /// </summary>
  internal MoveEffectorPiece GetMoveEffector (Index2 atCell) {
    if (!collider.enabled) return null;
    var colliders = Physics.OverlapSphere(board.GetCellPosition(atCell), collider.radius);
    for (int i = 0; i < colliders.Length; i++) {
      var moveEffector = colliders[i].GetComponent<MoveEffectorPiece>();
      if (moveEffector != null) {
        return moveEffector;
      }
    }
    return null;
  }

  /// <summary>
  /// Registered in Awake. The whip sound plays on every move start, and the step sound only when it
  /// is not set to play at the end.
  /// </summary>
  void OnMoveStart (Index2 delta) {
    if (!stepSoundAtEnd) {
      SoundEffects.instance.PlaySound("step", transform.position);
    }
    SoundEffects.instance.PlaySound("whip", transform.position);
  }

  /// <summary>
  /// Touching anything with HasHealth counts as an attack for timeSinceAttack. A move effector that
  /// is touched moves the player unless beforeMoveEffector vetoes it.
  /// </summary>
  void OnTriggerEnter (Collider collider) {
    var hasHealth = collider.GetComponent<HasHealth>();
    if (hasHealth != null) {
      if (onAttack != null) {
        onAttack();
      }
      previousAttackTime = Time.time;
    }
    var moveEffector = collider.GetComponent<MoveEffectorPiece>();
    if (moveEffector != null) {
      if (beforeMoveEffector == null || beforeMoveEffector(moveEffector)) {
        moveEffector.MovePlayer(index, _moveEnd, move);
      }
    }
  }

  /// <summary>
  /// Stamps the attack time for attacks that do not go through this piece's trigger.
  /// </summary>
  public void OnProxyAttack () {
    previousAttackTime = Time.time;
  }

  /// <summary>
  /// Restores health and puts the piece on the cell at the origin through the teleport path, so
  /// beforeTeleport fires.
  /// </summary>
  public void Reset () {
    hasHealth.Reset();
    transform.position = Vector3.zero;
    OccupySpace(board.GetPositionCell(Vector3.zero), true);
  }

  /// <summary>
  /// Stops the tween and drops all move listeners, including this piece's own sound handler. It
  /// then tells the lifebar about the death, disables the charge bar and clears the coin buff flag.
  /// </summary>
  protected override void OnKilled (HealthEffector killer) {
    base.OnKilled(killer);
    if (move != null) {
      move.Stop(false);
    }
    onMoveStart = null;
    onMoveEnd = null;
    if (lifebar != null) {
      lifebar.OnPlayerKilled();
    }
    if (chargeBar != null) {
      chargeBar.enabled = false;
    }
    hasCoinBuff = false;
  }

  /// <summary>
  /// The collider is enabled only on the map. When requested, the view also follows onMap, and the
  /// search includes inactive children.
  /// </summary>
  public void SetMapState (bool onMap, bool effectVisibility = true) {
    mapStateToggle.SetToggled(onMap);
    if (effectVisibility) {
      GetComponentInChildren<PlayerView>(true).SetVisible(onMap);
    }
  }

  /// <summary>
  /// Pauses or resumes both bars and enables or disables both item slots together.
  /// </summary>
  public void SetTimersEnabled (bool enabled) {
    if (lifebar != null) {
      lifebar.paused = !enabled;
    }
    if (chargeBar != null) {
      chargeBar.paused = !enabled;
    }
    inventory.weaponSlot.enabled = enabled;
    inventory.specialSlot.enabled = enabled;
  }
}
