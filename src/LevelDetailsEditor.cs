/*
 * Inspector context-menu tools for the level selected in LevelEditor. Length and environment are
 * copied in on each selection, and can be edited and saved back. Enemy and coin probabilities are
 * rebalanced so each section yields a set expected count per row. Every action saves through the
 * editor, and the rebalancing ones also flag it to regenerate.
 */
using System;
using UnityEngine;

public class LevelDetailsEditor : MonoBehaviour {

	[SerializeField] private int length;
	[SerializeField] private int environmentType;
	[SerializeField] private float enemyProbabilityPerRow;
	[SerializeField] private float coinProbabilityPerRow;

	[SerializeField] private LevelEditor levelEditor;

	private void Awake() {
		// Subscribing in Awake catches selections made in other components' Start.
		levelEditor.onLevelSelect += OnLevelSelect;
	}

	private void OnDestroy() {
		levelEditor.onLevelSelect -= OnLevelSelect;
	}

	private void OnLevelSelect(LevelV2 level) {
		length = level.length;
		environmentType = level.environmentType;
	}

	[ContextMenu("Save New Length")]
	public void SaveNewLength() {
		levelEditor.level.length = length;
		levelEditor.Save();
	}

	[ContextMenu("Save New Environment")]
	public void SaveNewEnvironment() {
		levelEditor.level.environmentType = environmentType;
		levelEditor.Save();
	}

	[ContextMenu("Save Enemy PPR")]
	public void SetEnemyPPR() {
		foreach (var section in levelEditor.level.sections) {
			// The three enemy types are counted together and all receive the same probability.
			var enemyCount = section.Count(Cell.Type.Enemy) + section.Count(Cell.Type.ProjectileEnemy) + section.Count(Cell.Type.ShieldEnemy);
			var totalProbability = section.size.y * enemyProbabilityPerRow;
			// For 12 rows at 0.25 per row, 3 enemies are expected. Spread over 6 enemy cells, each
			// gets 0.5.
			var newProbability = totalProbability / enemyCount;
			section.SetAllProbabilities(newProbability, Cell.Type.Enemy);
			section.SetAllProbabilities(newProbability, Cell.Type.ProjectileEnemy);
			section.SetAllProbabilities(newProbability, Cell.Type.ShieldEnemy);
		}
		levelEditor.Save();
		levelEditor.needsRegenerate = true;
	}

	[ContextMenu("Save Coin PPR")]
	public void SetCoinPPR() {
		foreach (var section in levelEditor.level.sections) {
			var coinCount = section.Count(Cell.Type.Coin);
			var totalProbability = section.size.y * coinProbabilityPerRow;
			// Same scheme for coins: 10 rows at 0.2 over 4 coins gives 0.5 each.
			var newProbability = totalProbability / coinCount;
			section.SetAllProbabilities(newProbability, Cell.Type.Coin);
		}
		levelEditor.Save();
		levelEditor.needsRegenerate = true;
	}
}
