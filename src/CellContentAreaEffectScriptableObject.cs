/*
 * Asset created from the editor's create menu that stores one area card's description, effect
 * value, starting counter, type, subtype and sprite. These fields mirror those on
 * CellContentAreaEffect, whose values come from a reference area.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "NewArea", menuName = "Crossroads/Area", order = 1)]

public class CellContentAreaEffectScriptableObject : ScriptableObject
{
    [Multiline] public string areaDescription;
    public int effectValue;
    public int counterValue;
    public Type areaType;
    public Subtype areaSubtype;
    public Sprite areaSprite;

    public enum Type
    {
        Debuff, UntilAllCardsOpen, Buff, MovesCounter
    }
    
    /// <summary>
    /// Member order matches CellContentAreaEffect.Subtype, so a cast between the two enums keeps
    /// its meaning.
    /// </summary>
    public enum Subtype
    {
        HeroPowerCooldown, 
        Key, 
        SpoiledMana, 
        SleepingEnemies, 
        Experience, 
        Traps, 
        Events, 
        HeroPowerHealthDamage, 
        UselessArmor, 
        DoubleGold, 
        LoseMana,
        SpellCooldownIncrease, 
        SpellHandUse, 
        DoubleGems, 
        Recovery,
        LoseHealth,
        SpellCooldownReverse, 
        CardsRummage,        
        Mana, 
        LoseArmor, 
        UselessHealthPotions, 
        Undead, 
        HeroPowerManaDamage, 
        Health
    }
}
