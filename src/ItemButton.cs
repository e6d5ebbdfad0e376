/*
 * Drives one item button from a player and an item slot. Until SetPlayer supplies both, Update
 * does nothing. Afterwards it updates the icons and interactability every frame from the slot and
 * the player. SetColor tints the highlight, outline and shine while keeping each image's own
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour {
	[SerializeField] private ItemSlot _itemSlot;
	[SerializeField] private Image icon;
	[SerializeField] private Image iconDisabled;
	[SerializeField] private Image _highlight;
	public Image highlight {
		get {
			return _highlight;
		}
	}
	[SerializeField] private Image _outline;
	public Image outline {
		get {
			return _outline;
		}
	}
	[SerializeField] private Image _shine;
	public Image shine {
		get {
			return _shine;
		}
	}
	/// <summary>
	/// When set, the background takes the color from SetColor; otherwise it is black.
	/// </summary>
	public bool backgroundHighlighted = false;
	[SerializeField] private Image background;
	[SerializeField] private Animator animator;

	private BetterButton button;
	private Player player;
	private ItemSlot itemSlot;
	private Color color;

	private void Awake () {
		button = GetComponent<BetterButton>();
	}

	private void Update () {
		if (itemSlot == null || player == null) {
			return;
		}
		icon.sprite = itemSlot.itemPrefab.icon;
		iconDisabled.sprite = itemSlot.itemPrefab.iconDisabled;
		// The button is usable only when the slot allows use and the player can use that item at
		// this moment.
		button.interactable = itemSlot.canBeUsed && player.CanUseItem(itemSlot.itemPrefab);

		background.color = backgroundHighlighted ? color : Color.black;
	}

	public void SetPlayer (Player player, ItemSlot itemSlot) {
		this.player = player;
		this.itemSlot = itemSlot;
	}

	public void SetColor (Color color) {
		this.color = color;
		// Clone keeps each image's existing alpha, so only the hue changes.
		_highlight.color = XColor.Clone(color, _highlight.color.a);
		_outline.color = XColor.Clone(color, _outline.color.a);
		_shine.color = XColor.Clone(color, _shine.color.a);
	}
}
