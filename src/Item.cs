/*
 * Base for usable, purchasable items: it holds shop data, icons, sound settings, costs and a board
 * reference shared by all items. Use binds the player and adds lifebarGain. For Special items it
 * also switches the view to its special pose if the player is standing still. It then moves the
 * item to the player, enables its collider and plays the use sound. OnSheath hides the item and
 * marks it sheathed.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour, Purchasable {

	public enum Type { Weapon, Special }
	public Type type;

	public string useSound;
	public bool parentSound;

	public Sprite icon;

	public Sprite iconDisabled;
	public Sprite GetIcon() { return icon; }
	public Sprite GetGrayscaleIcon() { return iconDisabled; }

	public int chargeCost;
	public float lifebarGain;

	public GameObject view;

	/// <summary>
	/// Static, so the first Awake finds the board by its tag and every later item reuses it.
	/// </summary>
	protected static GameBoard board;

	protected Player player;
	protected Collider collider;

	[SerializeField]
	private string descriptionKey;
	[SerializeField]
	private string[] descriptionParameters;

	[SerializeField]
	private int _purchaseCost;
	public int purchaseCost { get { return _purchaseCost; } }

	[SerializeField]
	private int _requiredLevel;
	public int requiredLevel { get { return _requiredLevel; } }

	[SerializeField]
	private string _description;
	public string description {
		// Reads localized text by key and fills its format placeholders from descriptionParameters
		// when any are set.
		get {
			string s = i18n.GetString(descriptionKey);
			if (descriptionParameters != null && descriptionParameters.Length > 0) s = string.Format(s, descriptionParameters);
			return s;
		}
	}

	protected bool sheathed { get; set; }

	protected virtual void Awake() {
		if (board == null) {
			board = GameObject.FindWithTag("board").GetComponent<GameBoard>();
		}
		collider = GetComponent<Collider>();
	}

	public virtual void Use(Player player) {
		SetPlayer(player);
		player.lifebar.AddAmount(lifebarGain);

		PlayerView view = player.GetComponentInChildren<PlayerView>();
		if (type == Type.Special && player.isMoving == false) {
			view.SetState(PlayerView.State.Special);
		}

		transform.position = player.transform.position;

		if (collider != null) collider.enabled = true;
		sheathed = false;

		PlaySound();
	}

	protected virtual void SetPlayer(Player player) {
		this.player = player;
	}

	public virtual void OnSheath() {
		gameObject.SetActive(false);
		sheathed = true;
	}

	public void PlaySound() {
		// The sound plays at the player's position and is parented to the item only when
		// parentSound is set.
		Singleton<SoundEffects>.instance.PlaySound(useSound, player.transform.position, parentSound ? transform : null, true);
	}

	/// <summary>
	/// Explicit interface member that returns the object's name.
	/// </summary>
	string Purchasable.name {
		get {
			return name;
		}
	}

}
