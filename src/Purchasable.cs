/*
 * Describes a shop item: name, description, cost, required level and icons.
 */
using UnityEngine;

public interface Purchasable {
	string name { get; }
	string description { get; }
	int purchaseCost { get; }
	int requiredLevel { get; }
	Sprite GetIcon();
	Sprite GetGrayscaleIcon();
}
