/*
 * Serializable record for one chest: its tier, gem unlock and reforge prices, coin sale price,
 * equipment type and rarity.
 */
using System;

[Serializable]
public class Chest
{
    public enum Type
    {
        Weapon,
        Armor,
        Helmet
    }
    
    public enum Rarity
    {
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary
    }
    
    public int chestTier;
    public int unlockPrice;
    public int reforgePrice;
    public int salePrice;

    public Type chestType;
    public Rarity chestRarity;
}
