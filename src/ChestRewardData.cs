/*
 * Base ScriptableObject for chest reward definitions, holding a serialized weighting that
 * satisfies Weighting.Weighted and the reward's tier, both editable in the inspector and at
 * runtime.
 */
using UnityEngine;

public abstract class ChestRewardData : ScriptableObject, Weighting.Weighted { 
	[SerializeField] protected float _weighting;
	public float weighting {
		get {
			return _weighting;
		}
		set {
			_weighting = value;
		}
	}

	[SerializeField] private ChestReward.Tier _tier;
	public ChestReward.Tier tier {
		get {
			return _tier;
		}
		set {
			_tier = value;
		}
	}
}
