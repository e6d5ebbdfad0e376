/*
 * Serialized holder exposing a character's weapon slot, special slot and skill tree; both slots
 * can be reassigned, the skill tree is read-only.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    [SerializeField] ItemSlot _weaponSlot;
    [SerializeField] ItemSlot _specialSlot;
    [SerializeField] CharacterSkillTree _skillTree;

    public ItemSlot weaponSlot{ get{ return _weaponSlot; } set{ _weaponSlot = value; } }
    public ItemSlot specialSlot{ get{ return _specialSlot; } set{ _specialSlot = value; } }
    public CharacterSkillTree skillTree{ get{ return _skillTree; } }
}
