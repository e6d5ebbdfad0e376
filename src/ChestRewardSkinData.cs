/*
 * Skin reward definition naming the character and the skin texture that the skin reward view
 * renders and unlocks.
 */
using UnityEngine;

public class ChestRewardSkinData : ChestRewardData {
	[SerializeField] private Character _character;
	public Character character {
		get {
			return _character;
		}
		set {
			_character = value;
		}
	}

	[SerializeField] private Texture _skin;
	public Texture skin {
		get {
			return _skin;
		}
		set {
			_skin = value;
		}
	}
}
