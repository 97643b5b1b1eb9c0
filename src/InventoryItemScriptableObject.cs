/*
 * Asset holding one item's stats, tier, classification, prices and sprites, created from the
 * editor menu. itemName and itemDescription are passed to LocalizationManager.Localize in the info
 * popup, so they act as localization keys.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewItem", menuName = "Crossroads/Item", order = 1)]
public class InventoryItemScriptableObject : ScriptableObject
{
    public int itemHP;
    public int itemHPRecovery;
    public float itemEvasion;
    public int itemATKMin;
    public int itemATKMax;
    public float itemCriticalChance;
    public float itemCriticalDamage;
    public int itemManaBonus;
    public float itemSpellpowerBonus;
    public int itemLuckBonus;
    public int itemTier;
    public Type itemType;
    public Subtype itemSubtype;
    public Rarity itemRarity;
    public int itemBoost;
    /// <summary>
    /// Base boost chance before the popup adds a fifth of player luck.
    /// </summary>
    public int itemBoostChance;
    public string itemName;
    [Multiline]
    public string itemDescription;
    public int price;
    /// <summary>
    /// Coin cost of a boost, compared against gameManager.coins to enable the boost button.
    /// </summary>
    public int priceBoost;
    public int skillID;
    public int referenceID;
    public Sprite itemSpriteMale;
    public Sprite itemSpriteFemale;
    public Sprite itemIconSprite;

    public enum Rarity
    {
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary
    }

    public enum Type
    {
        Weapon,
        Armor,
        Helmet
    }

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
}
