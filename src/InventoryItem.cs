using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable by JsonUtility; each public field is saved per item.
/// </summary>
[Serializable]
public class InventoryItem
{
    // Player health points bonus
    public int itemHP;

    // Player health points recovery after battle bonus
    public int itemHPRecovery;

    // chance to avoid physical attack
    public float itemEvasion;

    // Player minumum attack points
    public int itemATKMin;

    // Player maximum attack points
    public int itemATKMax;

    // Chance to deal critical damage type
    public float itemCriticalChance;

    // Critical hit damage bonus
    public float itemCriticalDamage;

    // Player mana points bonus
    public int itemManaBonus;

    // Magic spell power damage bonus
    public float itemSpellpowerBonus;

    // Player luck bonus
    public int itemLuckBonus;

    // Item tier
    public int itemTier;

    // Whether the player has equipped the item or not
    public bool isEquipped;

    // An item can be a Weapon/ armor / helmet
    public enum Type
        {
            Weapon,
            Armor,
            Helmet
        }
    // This item type is going to be assigned to a coresponding gameobject of the character
    public Type itemType;

    // An subtype can be an Axe, Blunt, Bow, Crossbow, Sword, Dagger, Spear, Fist, Heavy, Medium, Light
    public enum Subtype
        {
            Axe,
            Blunt,
            Bow,
            Crossbow,
            Sword,
            Dagger,
            Spear,
            Fist,
            Heavy,
            Medium,
            Light
        }
    public Subtype itemSubtype;

    // An rarity can be: common, uncommon, rare, epic, legendary
    public enum Rarity
        {
            Common,
            Uncommon,
            Rare,
            Epic,
            Legendary
        }
    public Rarity itemRarity;

    // the itemBoost value - item growth/ lvl or how many times did the current item was upgraded using gold
    public int itemBoost;

    // itemBoostChance - the item upgrade chance
    public int itemBoostChance;

    // [itemName] - Item Name
    public string itemName;

    // [itemDescription] - Item Description
    [Multiline]
    public string itemDescription;

    // [price] - selling price of the item
    public int price;

    // [priceBoost] - the gold price of upgrading the item
    public int priceBoost;

    // Reference id of the spell skill the item is enchanted with
    public int skillID;

    /// <summary>
    /// Matched against database entries to find this item's sprites, so it must be unique among
    /// allItems.
    /// </summary>
    public int referenceID;
}
