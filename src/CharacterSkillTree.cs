/*
 * Holds inspector-set weapon, special and buff item lists; each buff list sits in a serializable
 * wrapper class.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSkillTree : MonoBehaviour {
	public List<Item> weapons;
	public List<Item> specials;
	public List<BuffList> buffLists;

	[System.Serializable]
	public class BuffList {
		public List<Buff> buffs;
	}

}
