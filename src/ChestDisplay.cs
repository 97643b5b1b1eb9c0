/*
 * Shows one chest slot and turns an opened chest into a new inventory item. Prime fills the tier
 * text and picks a sprite by type and rarity, or blanks and hides the slot when the tier is 0.
 * OpenChest checks the gem balance, then runs FindReferenceItem, CreateGenericItem and
 * PlaceGenericItemToInventory in that order. The first puts a random template into referenceItem,
 * the second builds genericItem from it with rarity-scaled stats, and the third hands genericItem
 * to the inventory for its type. Opening, selling and reforging all act on chestsManager's chest
 * list at index chestDisplayId - 1, and opening and selling then have the manager refresh and
 * save.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ChestDisplay : MonoBehaviour
{
    public Chest chest;

    /// <summary>
    /// Fifteen sprites in three groups of five: Armor at 0-4, Helmet at 5-9 and Weapon at 10-14,
    /// each group ordered Common to Legendary as Prime reads them.
    /// </summary>
    public Sprite[] chestsSprites;
    
    public TextMeshProUGUI textChestTier;
    public SpriteRenderer chestSprite;

    public GameObject chestOpenButton;
    public GameObject chestContent;
    public ChestsManager chestsManager;
    /// <summary>
    /// One-based slot number; every access to chestsManager.chests subtracts 1, so slot 1 maps to
    /// index 0.
    /// </summary>
    public int chestDisplayId;

    public Inventory inventoryManagerWeapon;
    public Inventory inventoryManagerArmor;
    public Inventory inventoryManagerHelmet;

    public InventoryItemDatabase itemsDatabase;
    /// <summary>
    /// Set by FindReferenceItem and read by CreateGenericItem, so it must be filled before an item
    /// is built.
    /// </summary>
    public InventoryItemScriptableObject referenceItem;
    public InventoryItem genericItem;
    public GameManager gameManager;
    public UnidentifiedItemPopup unidentifiedItemPopup;
    public TasksManager tasksManager;

    public GameObject newItemNotify;
    
    /// <summary>
    /// Only element 0 is overwritten with each new item, so the list must already hold at least one
    /// entry or the indexer throws.
    /// </summary>
    public List<InventoryItem> itemPrefabsToAdd = new List<InventoryItem>();

    /// <summary>
    /// Per-step rarity bonuses: each is multiplied by the rarity step (0 for Common up to 4 for
    /// Legendary) and added to the template value, with integer stats truncated after the multiply.
    /// </summary>
    public int rarityModifierHP = 2;
    public int rarityModifierHPRecovery = 1;
    public float rarityModifierEvasion = 0.5f;
    public int rarityModifierATKMin = 1;
    public int rarityModifierATKMax = 1;
    public float rarityModifierCriticalChance = 2f;
    public float rarityModifierCriticalDamage = 5f;
    public int rarityModifierMana = 1;
    public float rarityModifierSpellpower = 5f;
    public int rarityModifierLuck = 1;
    public int rarityModifierPrice = 10;
    public int rarityModifierPriceBoost = 5;
    
    public void Prime(Chest chest)
    {
        this.chest = chest;

        // Building chest information.
        if (textChestTier != null && chest.chestTier != 0)
        {
            textChestTier.text = chest.chestTier.ToString();

            // Sprite index is group offset plus rarity position. For example, a Rare Helmet chest
            // gives 5 + 2 = 7.
            if (chest.chestType == Chest.Type.Armor)
            {
                if (chest.chestRarity == Chest.Rarity.Common)
                {
                    chestSprite.sprite = chestsSprites[0];
                }
                if (chest.chestRarity == Chest.Rarity.Uncommon)
                {
                    chestSprite.sprite = chestsSprites[1];
                }
                
                if (chest.chestRarity == Chest.Rarity.Rare)
                {
                    chestSprite.sprite = chestsSprites[2];
                }
                
                if (chest.chestRarity == Chest.Rarity.Epic)
                {
                    chestSprite.sprite = chestsSprites[3];
                }
                
                if (chest.chestRarity == Chest.Rarity.Legendary)
                {
                    chestSprite.sprite = chestsSprites[4];
                }
            }
            
            if (chest.chestType == Chest.Type.Helmet)
            {
                if (chest.chestRarity == Chest.Rarity.Common)
                {
                    chestSprite.sprite = chestsSprites[5];
                }
                if (chest.chestRarity == Chest.Rarity.Uncommon)
                {
                    chestSprite.sprite = chestsSprites[6];
                }
                
                if (chest.chestRarity == Chest.Rarity.Rare)
                {
                    chestSprite.sprite = chestsSprites[7];
                }
                
                if (chest.chestRarity == Chest.Rarity.Epic)
                {
                    chestSprite.sprite = chestsSprites[8];
                }
                
                if (chest.chestRarity == Chest.Rarity.Legendary)
                {
                    chestSprite.sprite = chestsSprites[9];
                }
            }

            if (chest.chestType == Chest.Type.Weapon)
            {
                if (chest.chestRarity == Chest.Rarity.Common)
                {
                    chestSprite.sprite = chestsSprites[10];
                }
                if (chest.chestRarity == Chest.Rarity.Uncommon)
                {
                    chestSprite.sprite = chestsSprites[11];
                }
                
                if (chest.chestRarity == Chest.Rarity.Rare)
                {
                    chestSprite.sprite = chestsSprites[12];
                }
                
                if (chest.chestRarity == Chest.Rarity.Epic)
                {
                    chestSprite.sprite = chestsSprites[13];
                }
                
                if (chest.chestRarity == Chest.Rarity.Legendary)
                {
                    chestSprite.sprite = chestsSprites[14];
                }
            }
            
            // Controls are shown only for a filled slot.
            chestOpenButton.SetActive(true);
            chestContent.SetActive(true);
        }

        // Empty slot: clear the label and sprite and hide the open button and content.
        if (chest.chestTier == 0)
        {
            textChestTier.text = null;
            chestSprite.sprite = null;
            chestOpenButton.SetActive(false);
            chestContent.SetActive(false);
        }
    }

    /// <summary>
    /// Spends unlockPrice gems and converts the chest into an item; with too few gems nothing
    /// happens, with no sound or message.
    /// </summary>
    public void OpenChest()
    {
        if (gameManager.gems >= chest.unlockPrice)
        {
            gameManager.soundManager.PlaySFX(19);
            // Deduct the price.
            gameManager.DecrementGems(chest.unlockPrice);
            
            // Find the item based on type and tier.
            FindReferenceItem();
            
            // Create a generic item instance.
            CreateGenericItem();
            
            // Send to inventory for display.
            PlaceGenericItemToInventory();
            
            // Empties this slot in the manager's list, then the manager rebuilds its displays and
            // persists.
            chestsManager.chests[chestDisplayId - 1].chestTier = 0;
            chestsManager.Prime();
            chestsManager.SaveData();
            
            newItemNotify.SetActive(true);
            
            // Increment tasks.
            tasksManager.IncrementTaskProgress(1, 1);

            if (chest.chestRarity == Chest.Rarity.Rare)
            {
                tasksManager.IncrementTaskProgress(17, 1);
            }
            
            if (chest.chestRarity == Chest.Rarity.Epic)
            {
                tasksManager.IncrementTaskProgress(18, 1);
            }
            
            if (chest.chestRarity == Chest.Rarity.Legendary)
            {
                tasksManager.IncrementTaskProgress(19, 1);
            }
        }
    }
    
    /// <summary>
    /// Pays salePrice coins and empties the slot the same way opening does, with no price or
    /// confirmation check.
    /// </summary>
    public void SellChest()
    {
        gameManager.IncrementCoins(chest.salePrice);
        chestsManager.chests[chestDisplayId - 1].chestTier = 0;
        chestsManager.Prime();
        chestsManager.SaveData();
    }

    /// <summary>
    /// Picks a uniformly random template from the database list for the chest's type and tier.
    /// Integer Random.Range excludes its maximum, so the index runs 0 to Count - 1. Each list must
    /// be non-empty. A tier outside 1-5 leaves referenceItem as it was.
    /// </summary>
    public void FindReferenceItem()
    {
        if (chest.chestType == Chest.Type.Weapon)
        {
            if (chest.chestTier == 1)
            {
                referenceItem = itemsDatabase.Tier1Weapons[Random.Range(0, itemsDatabase.Tier1Weapons.Count)];
            }
            else if (chest.chestTier == 2)
            {
                referenceItem = itemsDatabase.Tier2Weapons[Random.Range(0, itemsDatabase.Tier2Weapons.Count)];
            }
            else if (chest.chestTier == 3)
            {
                referenceItem = itemsDatabase.Tier3Weapons[Random.Range(0, itemsDatabase.Tier3Weapons.Count)];
            }
            else if (chest.chestTier == 4)
            {
                referenceItem = itemsDatabase.Tier4Weapons[Random.Range(0, itemsDatabase.Tier4Weapons.Count)];
            }
            else if (chest.chestTier == 5)
            {
                referenceItem = itemsDatabase.Tier5Weapons[Random.Range(0, itemsDatabase.Tier5Weapons.Count)];
            }
        }
        
        if (chest.chestType == Chest.Type.Armor)
        {
            if (chest.chestTier == 1)
            {
                referenceItem = itemsDatabase.Tier1Armors[Random.Range(0, itemsDatabase.Tier1Armors.Count)];
            }
            else if (chest.chestTier == 2)
            {
                referenceItem = itemsDatabase.Tier2Armors[Random.Range(0, itemsDatabase.Tier2Armors.Count)];
            }
            else if (chest.chestTier == 3)
            {
                referenceItem = itemsDatabase.Tier3Armors[Random.Range(0, itemsDatabase.Tier3Armors.Count)];
            }
            else if (chest.chestTier == 4)
            {
                referenceItem = itemsDatabase.Tier4Armors[Random.Range(0, itemsDatabase.Tier4Armors.Count)];
            }
            else if (chest.chestTier == 5)
            {
                referenceItem = itemsDatabase.Tier5Armors[Random.Range(0, itemsDatabase.Tier5Armors.Count)];
            }
        }

        if (chest.chestType == Chest.Type.Helmet)
        {
            if (chest.chestTier == 1)
            {
                referenceItem = itemsDatabase.Tier1Helmets[Random.Range(0, itemsDatabase.Tier1Helmets.Count)];
            }
            else if (chest.chestTier == 2)
            {
                referenceItem = itemsDatabase.Tier2Helmets[Random.Range(0, itemsDatabase.Tier2Helmets.Count)];
            }
            else if (chest.chestTier == 3)
            {
                referenceItem = itemsDatabase.Tier3Helmets[Random.Range(0, itemsDatabase.Tier3Helmets.Count)];
            }
            else if (chest.chestTier == 4)
            {
                referenceItem = itemsDatabase.Tier4Helmets[Random.Range(0, itemsDatabase.Tier4Helmets.Count)];
            }
            else if (chest.chestTier == 5)
            {
                referenceItem = itemsDatabase.Tier5Helmets[Random.Range(0, itemsDatabase.Tier5Helmets.Count)];
            }
        }
    }

    public void CreateGenericItem()
    {
        genericItem = new InventoryItem();

        // Generic rarity.
        genericItem.itemRarity = (InventoryItem.Rarity)chest.chestRarity;

        // Rarity step from 0 to 4, matching the enum order; for example, Epic gives 3.
        float rarityModifier = 0f;

        if (genericItem.itemRarity == InventoryItem.Rarity.Common)
        {
            rarityModifier = 0;
        }
        else if (genericItem.itemRarity == InventoryItem.Rarity.Uncommon)
        {
            rarityModifier = 1;
        }
        else if (genericItem.itemRarity == InventoryItem.Rarity.Rare)
        {
            rarityModifier = 2;
        }
        else if (genericItem.itemRarity == InventoryItem.Rarity.Epic)
        {
            rarityModifier = 3;
        }
        else if (genericItem.itemRarity == InventoryItem.Rarity.Legendary)
        {
            rarityModifier = 4;
        }
        
        // Pick HP.
        if (referenceItem.itemHP != 0)
        {
            genericItem.itemHP = referenceItem.itemHP + (int)(rarityModifierHP * rarityModifier);
        }
    
        // Pick ATK.
        if (referenceItem.itemATKMin != 0)
        {
            genericItem.itemATKMin = referenceItem.itemATKMin + (int)(rarityModifierATKMin * rarityModifier);
            genericItem.itemATKMax = referenceItem.itemATKMax + (int)(rarityModifierATKMax * rarityModifier);
        }

        // Calculate prices.
        genericItem.price = referenceItem.price + (int)(rarityModifierPrice * rarityModifier);
        genericItem.priceBoost = referenceItem.priceBoost + (int)(rarityModifierPriceBoost * rarityModifier);
    
        // Pick item tier.
        genericItem.itemTier = referenceItem.itemTier;

        // Pick item type.
        genericItem.itemType = (InventoryItem.Type)referenceItem.itemType;

        // Pick item subtype.
        genericItem.itemSubtype = (InventoryItem.Subtype)referenceItem.itemSubtype;
    
        // Pick item boost.
        genericItem.itemBoost = referenceItem.itemBoost;
    
        // Pick item chance.
        genericItem.itemBoostChance = referenceItem.itemBoostChance;
        
        // Pick item name.
        genericItem.itemName = referenceItem.itemName;
    
        // Pick item description.
        genericItem.itemDescription = referenceItem.itemDescription;
        
        // Pick item reference id.
        genericItem.referenceID = referenceItem.referenceID;

        // Pick skill, only rare and above.
        if (genericItem.itemRarity == InventoryItem.Rarity.Rare || genericItem.itemRarity == InventoryItem.Rarity.Epic || genericItem.itemRarity == InventoryItem.Rarity.Legendary)
        {
            // Integer Random.Range excludes 18, so skill ids run from 1 to 17.
            genericItem.skillID = Random.Range(1, 18);
        }
        
        // Pick It's standard attribute.
        PickGenericItemAttribute(rarityModifier);
        
        // Pick It's standard attribute.
        PickGenericItemAttribute(rarityModifier);
    }
    
    /// <summary>
    /// Adds one randomly chosen secondary stat to genericItem. CreateGenericItem calls this twice,
    /// and because it uses +=, two rolls of the same case stack. For example, a Rare item with
    /// template crit chance 5 rolling case 3 twice gets 2 * (5 + 2 * 2) = 18.
    /// </summary>
    public void PickGenericItemAttribute(float rarityModifier)
    {
        // Integer Random.Range excludes 8, so cases 1 to 7 are equally likely and every roll lands
        // on a case.
        int attributeTypeChance = Random.Range(1, 8);

        switch (attributeTypeChance)
        {
            case 1: 
                genericItem.itemHPRecovery += referenceItem.itemHPRecovery + (int)(rarityModifierHPRecovery * rarityModifier);
                break;
            case 2: 
                genericItem.itemEvasion += referenceItem.itemEvasion + (rarityModifierEvasion * rarityModifier);
                break;
            case 3: 
                genericItem.itemCriticalChance += referenceItem.itemCriticalChance + (rarityModifierCriticalChance * rarityModifier);
                break;
            case 4: 
                genericItem.itemCriticalDamage += referenceItem.itemCriticalDamage + (rarityModifierCriticalDamage * rarityModifier);
                break;
            case 5: 
                genericItem.itemManaBonus += referenceItem.itemManaBonus + (int)(rarityModifierMana * rarityModifier);
                break;
            case 6: 
                genericItem.itemSpellpowerBonus += referenceItem.itemSpellpowerBonus + (rarityModifierSpellpower * rarityModifier);
                break;
            case 7: 
                genericItem.itemLuckBonus += referenceItem.itemLuckBonus + (int)(rarityModifierLuck * rarityModifier);
                break;
        }
    }
    
    /// <summary>
    /// Routes the item to the inventory matching its type. AddItem receives the shared list rather
    /// than the item alone.
    /// </summary>
    public void PlaceGenericItemToInventory()
    {
        itemPrefabsToAdd[0] = genericItem;

        if (genericItem.itemType == InventoryItem.Type.Weapon)
        {
            inventoryManagerWeapon.AddItem(itemPrefabsToAdd);
        }

        if (genericItem.itemType == InventoryItem.Type.Armor)
        {
            inventoryManagerArmor.AddItem(itemPrefabsToAdd);
        }
        
        if (genericItem.itemType == InventoryItem.Type.Helmet)
        {
            inventoryManagerHelmet.AddItem(itemPrefabsToAdd);
        }
    }
    
    /// <summary>
    /// Records this slot on the popup so the popup knows which chest it acts on.
    /// </summary>
    public void SendChestDisplay()
    {
        unidentifiedItemPopup.sourceChestDisplay = this;
    }

    /// <summary>
    /// Spends reforgePrice gems, counts task 6 and has the manager reforge this slot by zero-based
    /// index; with too few gems nothing happens.
    /// </summary>
    public void ReforgeChest()
    {
        if (gameManager.gems >= chest.reforgePrice)
        {
            gameManager.soundManager.PlaySFX(20);
            // Deduct the price.
            gameManager.DecrementGems(chest.reforgePrice);

            tasksManager.IncrementTaskProgress(6, 1);

            chestsManager.ReforgeChest(chestDisplayId - 1);
        }
    }
}
