using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The shop's skill tree for the hero: a column of SkillTreeButtons for the weapons, the specials
// and each buff list. A node shows its Purchasable in the confirmation box; confirming buys the
// next level of that column.
public class SkillTree : MonoBehaviour {
	// True when a weapon was bought.
	public event Action<bool> onPurchase;

	[SerializeField] private SkillTreeConfirmation confirmation;
	[SerializeField] private SkillTreeButton buttonPrefab;
	[SerializeField] private Transform weaponColumn;
	[SerializeField] private Transform specialColumn;
	[SerializeField] private Transform[] buffColumns;

	// Columns other than these are buff list indices.
	private const int WEAPONS = -2;
	private const int SPECIALS = -1;

	private class Node {
		public SkillTreeButton button;
		public Purchasable purchasable;
		public int column;
		public int index;
	}

	private readonly List<Node> nodes = new List<Node>();
	private Save save;
	private Player player;
	private CharacterStats stats;

	public void Initialize (Save save, Player player) {
		this.save = save;
		this.player = player;
		stats = save.GetCharacter(player.type);

		foreach (var node in nodes) {
			Destroy(node.button.gameObject);
		}
		nodes.Clear();

		CharacterSkillTree tree = player.inventory.skillTree;
		AddColumn(WEAPONS, tree.weapons, weaponColumn);
		AddColumn(SPECIALS, tree.specials, specialColumn);
		if (tree.buffLists != null) {
			for (int i = 0; i < tree.buffLists.Count; i++) {
				AddColumn(i, tree.buffLists[i].buffs, buffColumns[i]);
			}
		}
		Refresh();
	}

	private void AddColumn<T> (int column, List<T> purchasables, Transform parent) where T : Purchasable {
		if (purchasables == null) return;
		for (int i = 0; i < purchasables.Count; i++) {
			var node = new Node { button = Instantiate(buttonPrefab, parent, false), purchasable = purchasables[i], column = column, index = i };
			node.button.SetIcons(node.purchasable.GetIcon(), node.purchasable.GetGrayscaleIcon());
			node.button.SetBranchLineActive(i > 0);
			node.button.GetComponent<Button>().onClick.AddListener(() => OnClick(node));
			nodes.Add(node);
		}
	}

	// Levels owned in a column: weapon and special 0 are the starting ones; a buff list starts at -1.
	private int GetOwned (int column) {
		if (column == WEAPONS) return stats.primaryAbility;
		if (column == SPECIALS) return stats.specialAbility;
		return stats.BuffLevel(column);
	}

	// Only the next node of a column can be bought, with a free skill slot and the required level.
	private SkillTreeButton.State GetState (Node node) {
		int owned = GetOwned(node.column);
		if (node.index <= owned) return SkillTreeButton.State.LockedIn;
		bool available = node.index == owned + 1 && stats.HasSkillSlot() && stats.GetLevel() >= node.purchasable.requiredLevel;
		return available ? SkillTreeButton.State.Available : SkillTreeButton.State.Unavailable;
	}

	private void Refresh () {
		foreach (var node in nodes) {
			var state = GetState(node);
			node.button.SetState(state);
			if (state == SkillTreeButton.State.LockedIn) {
				node.button.SetText(string.Empty);
			} else if (stats.GetLevel() < node.purchasable.requiredLevel) {
				node.button.SetText(i18n.GetString("label_character_level") + " " + node.purchasable.requiredLevel);
			} else {
				node.button.SetText(node.purchasable.purchaseCost.ToString());
			}
		}
	}

	// Any node can be read; only an available one offers the confirm button.
	private void OnClick (Node node) {
		confirmation.Show(save, node.purchasable, () => Purchase(node), GetState(node) == SkillTreeButton.State.Available);
	}

	// Runs after the confirmation box has taken the cost.
	private void Purchase (Node node) {
		if (GetState(node) != SkillTreeButton.State.Available) return;
		if (node.column == WEAPONS) {
			stats.IncrementPrimaryAbility();
		} else if (node.column == SPECIALS) {
			stats.IncrementSpecialAbility();
		} else {
			stats.AddBuff(node.column, node.index);
		}
		// The hero in the shop takes up the new weapon or special.
		player.Initialize(stats, BaseScene.Scene.Shop);
		Refresh();
		if (onPurchase != null) onPurchase(node.column == WEAPONS);
	}
}
