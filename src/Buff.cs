/*
 * Base MonoBehaviour for stackable player effects that can also be offered for purchase. Use
 * attaches the buff to a player, consumes its world pickup view, may start a repeating timer that
 * removes one stack per interval, and plays a sound unless silent. Every change to count goes
 * through the clamping setter, which calls OnCountChange; that method resets the timer, may play a
 * sound, and calls OnComplete when the count reaches zero. OnComplete raises onComplete and
 * destroys the object. Subclasses override Use and OnComplete to hook and unhook player events.
 */
using UnityEngine;
using System;

public abstract class Buff : MonoBehaviour, Purchasable {
    [SerializeField] protected int _maxStacks = 1;

    [SerializeField] protected string descriptionKey;
    [SerializeField] protected string[] descriptionParameters;

    [SerializeField] private int _count = 1;

    [SerializeField] protected Sprite _icon;
    [SerializeField] protected Sprite _iconBackground;

    [SerializeField] private string sound;
    [SerializeField] private GameObject view;

    [SerializeField] private bool autoDecrement;
    [SerializeField] private float autoDecrementTime;
    [SerializeField] private bool playSoundOnDecrement = true;

    [SerializeField] private int _purchaseCost;
    [SerializeField] private int _requiredLevel;

    private BelriNia.Delay decrementer;

    protected Player player;
    /// <summary>
    /// Shared by all buffs. The first Awake that finds an object tagged board caches its GameBoard,
    /// and later instances skip the lookup.
    /// </summary>
    protected static GameBoard board;

    public int purchaseCost {
        get { return _purchaseCost; }
    }

    public int requiredLevel {
        get { return _requiredLevel; }
    }

    public string description {
        get {
            string text = i18n.GetString(descriptionKey);

            if(descriptionParameters != null && descriptionParameters.Length > 0) {
                text = string.Format(text, descriptionParameters);
            }

            return text;
        }
    }

    public virtual int maxStacks {
        get { return _maxStacks; }
    }

    public bool silent { get; set; }

    public int count {
        get { return _count; }
        set {
            if(_count != value) {
                // Clamps to the range 0 to maxStacks. With maxStacks 3 and count 2, setting 5
                // stores 3 and passes a delta of +1, and setting -4 stores 0 and passes a delta of
                // -2. At count 3, setting 5 still calls OnCountChange, with a delta of 0.
                int newCount = Mathf.Min(Mathf.Max(0, value), maxStacks);
                int countDelta = newCount - _count;
                _count = newCount;
                OnCountChange(countDelta);
            }
        }
    }

    public bool hasRoomForStack {
        get { return _count < maxStacks; }
    }

    public float normalizedTime {
        // Returns 1 minus the timer's progress, so a buff with no decrement timer reports 1.
        get { return decrementer == null ? 1 : 1 - decrementer.progress; }
    }

    public Sprite GetIcon() {
        return _icon;
    }

    public Sprite GetGrayscaleIcon() {
        return _iconBackground;
    }

    public Sprite iconBackground {
        get { return _iconBackground; }
    }

    public event Action onComplete;

    protected virtual void Awake() {
        if(board == null) {
            GameObject boardObject = GameObject.FindGameObjectWithTag("board");

            if(boardObject != null) {
                board = boardObject.GetComponent<GameBoard>();
            }
        }
    }

    public virtual bool CanBeUsed(Player onPlayer) {
        return true;
    }

    public virtual void Use(Player onPlayer = null) {
        player = onPlayer;

        if(view != null) {
            VoxelParticles particles = view.GetComponentInChildren<VoxelParticles>();

            if(!silent && particles != null) {
                XParticleSystem.Release(particles, view.transform.position, true);
            }

            Destroy(view);
        }

        if(player != null) {
            // Parents the buff under the player so it follows them, and PlaySound uses this
            // position.
            transform.parent = onPlayer.transform;

            transform.localPosition = Vector3.zero;

            if(autoDecrement) {
                // The timer repeats every autoDecrementTime seconds and removes one stack each
                // time. The stack that reaches zero triggers OnComplete.
                decrementer = new BelriNia.Delay(autoDecrementTime, () => {
                    if(count > 0) {
                        count--;
                    }
                }, BelriNia.LoopType.Loop, -1, true);
            }
        }

        if(!silent) {
            PlaySound();
        }
    }

    public void PlaySound() {
        Singleton<SoundEffects>.instance.PlaySound(sound, transform.position);
    }

    public virtual void ResetCountdown() {
        if(decrementer != null) {
            decrementer.Reset();
        }
    }

    protected virtual void OnCountChange(int delta) {
        // Every count change, up or down, restarts the decrement interval.
        ResetCountdown();

        if(playSoundOnDecrement && delta < 0) {
            PlaySound();
        }

        if(count <= 0) {
            OnComplete();
        }
    }

    protected virtual void OnComplete() {
        if(onComplete != null) {
            onComplete();
        }

        // Destroying the object runs OnDestroy, which stops the decrement timer.
        Destroy(gameObject);
    }

    protected virtual void OnDestroy() {
        if(decrementer != null) {
            decrementer.Stop(false);
        }
    }

    public void Complete() {
        OnComplete();
    }

    string Purchasable.name {
        get { return name; }
    }
}
