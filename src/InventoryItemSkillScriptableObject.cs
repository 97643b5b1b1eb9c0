/*
 * Defines a skill asset that can be created from the Unity asset menu, carrying name, description,
 * damage, healing, mana cost, cooldown, a type and subtype, two sprites and a reference id.
 */
using UnityEngine;
using Assets.SimpleLocalization;

[CreateAssetMenu(fileName = "NewSkill", menuName = "Crossroads/Skill", order = 1)]
[System.Serializable]
public class InventoryItemSkillScriptableObject : ScriptableObject
{
    public string skillName;
    [Multiline]
    public string skillDescription;
    public int skillDamage;
    public int skillHealing;
    public int skillManacost;
    public int skillCooldown;
    public Type skillType;
    public Subtype skillSubtype;
    /// <summary>
    /// Type and subtype are independent enums, and nothing here limits which subtypes can go with
    /// which type.
    /// </summary>
    public enum Type { Target, Healing, Reveal, AOE }
    public enum Subtype { Damage, Hex, Sleep, Health, Disarm, Cooldown, Valuables, Consumables, Traps, Enemies, Random, Exit }
    public Sprite skillSprite;
    public Sprite skillIconSprite;
    public int skillReferenceID;
}
