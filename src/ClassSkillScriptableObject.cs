/*
 * Editor asset holding a class skill's name, description, cooldown, class and sprite.
 * ClassSkill.CreateSkillCard copies these and casts Type by value, so the two class enums need
 * matching order.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "NewClassSkill", menuName = "Crossroads/ClassSkill", order = 1)]
public class ClassSkillScriptableObject : ScriptableObject
{
    public string skillName;
    [Multiline]
    public string skillDescription;
    
    public int skillCooldown;
    public Type skillType;
    public Sprite skillSprite;

    public enum Type
    {
        Warrior,
        Rogue,
        Wizard,
        Phoenix,
        Shapeshifter,
        Warlock
    };
}
