/*
 * Gold reward definition: the amount to deposit and an index into the gold view's icon sprites,
 * which is set only through serialization.
 */
using UnityEngine;

public class ChestRewardGoldData : ChestRewardData {
	[SerializeField] private int _goldAmount;
	public int goldAmount {
		get {
			return _goldAmount;
		}
		set {
			_goldAmount = value;
		}
	}

	[SerializeField] private int _iconIndex;
	public int iconIndex {
		get {
			return _iconIndex;
		}
	}
}
