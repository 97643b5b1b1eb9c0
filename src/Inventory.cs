using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Owns the bag list and the single worn-item slot, and saves both to one local file. Each entry in
/// items must stay at the same index as its view in inventoryDisplay.itemDisplays, so every add or
/// remove changes both lists together.
/// </summary>
public class Inventory : MonoBehaviour
{
    // a string that you assign in Unity that is going to be appended to the save file name
    public string inventoryName;

    // Call to display current items/
    public InventoryDisplay inventoryDisplay;

    // Call to display equipment/
    public InventoryDisplay equipmentDisplay;

    // Player items list
    public List<InventoryItem> items = new List<InventoryItem>();

    // Player equipped items list
    public List<InventoryItem> equippedItem = new List<InventoryItem>();

    // Game manager
    public GameManager gameManager;
    public TasksManager tasksManager;

    // Sound and audio effects
    public SoundManager soundManager;

    // Visual particle explosion effects
    public VFXManager vfxManager;

    // Adventure items skins logic
    public SpriteRenderer itemSkinAdventure;

    public InventoryItemSkillDatabase skillsDatabase;
    public InventoryItemSkill itemSkill;

    public GameObject inventoryItemInfoPopup;

    /// <summary>
    /// Loading in Awake ensures the lists are filled before Start builds their views.
    /// </summary>
    private void Awake() 
    {
        // make sure to load data after awake function has completed ALL internal UI initialization
        LoadData();
    }

    private void Start() 
    {
        // make sure to prime inventory display after load data has completed
        inventoryDisplay.Prime(items);
        // also make sure to prime equipment if more than or equal to 1 item are equipped
        if(equippedItem.Count > 0)
        {
            equipmentDisplay.Prime(equippedItem);

            // FOR ITEM SKIN & 
            UpdateItemSkin();
            UpdateItemSkill();
        }

        // With nothing worn the adventure sprite is cleared and the skill is reset to none.
        if(equippedItem.Count == 0)
        {
            itemSkinAdventure.sprite = null;
            UpdateItemSkill();
        }

        gameManager.UpdateEquippedItems();
    }

    // Update player item model on adventure view
    public void UpdateItemSkin()
    {
        for(int i = 0; i < gameManager.GetComponent<InventoryItemDatabase>().allItems.Count; i++)
        {
            if(equippedItem[0].referenceID == gameManager.GetComponent<InventoryItemDatabase>().allItems[i].referenceID)
            {
                if(gameManager.playerGenderId == 0)
                {
                    itemSkinAdventure.sprite = gameManager.GetComponent<InventoryItemDatabase>().allItems[i].itemSpriteMale;
                }
                if(gameManager.playerGenderId == 1)
                {
                    itemSkinAdventure.sprite = gameManager.GetComponent<InventoryItemDatabase>().allItems[i].itemSpriteFemale;
                }
            }
        }
    }

    /// <summary>
    /// Only changes the skill outside a pending run or on floor 1, so a resumed run keeps the skill
    /// it started with. Clears the skill when nothing is worn or the worn item has skillID 0.
    /// </summary>
    public void UpdateItemSkill()
    {
        if(!gameManager.isAdventurePending || gameManager.cellsManager.currentFloor == 1)
        {
            for(int i = 0; i < skillsDatabase.allSkills.Count; i++)
            {
                // If several skills share a reference id, the last match wins.
                if(equippedItem.Count != 0 && equippedItem[0].skillID == skillsDatabase.allSkills[i].skillReferenceID)
                {
                    itemSkill.referenceSkill = skillsDatabase.allSkills[i];
                }
            }

            if((equippedItem.Count != 0 && equippedItem[0].skillID == 0) || equippedItem.Count == 0)
            {
                itemSkill.referenceSkill = null;
                itemSkill.skillReferenceID = 0;
            }
        }
    }

    // Add pending Items
    public void AddItem(List<InventoryItem> itemsToAdd)
    {
        items.AddRange(itemsToAdd);
        inventoryDisplay.Prime(itemsToAdd);
        SaveData();
    }

    // When you equip an item from your inventory
    public void EquipItem(int equippingIndex)
    {
        // if an item is already equiped/ removed it from equipment and place it back in the inventory before adding a new equipment
        if(equippedItem.Count > 0)
        {
            // disable item attribute is equipped texture glow on inventory to prevent potential ui update miss
            equippedItem[0].isEquipped = false;

            // adds back the equipped item to inventory
            AddItem(equippedItem);

            // adds the new item to the equipment slot
            equippedItem[0] = items[equippingIndex];

            // removes the new item from the inventory
            items.RemoveAt(equippingIndex);

            inventoryDisplay.itemDisplays[equippingIndex].RemoveInventoryItemDisplay();
            inventoryDisplay.itemDisplays.RemoveAt(equippingIndex);

            // Remove the old equipment from the equipment slot
            equipmentDisplay.itemDisplays[0].RemoveInventoryItemDisplay();
            equipmentDisplay.itemDisplays.RemoveAt(0);

            equipmentDisplay.Prime(equippedItem);

            UpdateItemSkin();
            UpdateItemSkill();
            gameManager.UpdateEquippedItems();

            equippedItem[0].isEquipped = true;
        }

        // if not add for the first time the equipment to the equipment slot
        if(equippedItem.Count == 0)
        {
            // adds the new item to the equipment slot
            equippedItem.Add(items[equippingIndex]);

            // removes the new item from the inventory
            items.RemoveAt(equippingIndex);

            inventoryDisplay.itemDisplays[equippingIndex].RemoveInventoryItemDisplay();
            inventoryDisplay.itemDisplays.RemoveAt(equippingIndex);

            equipmentDisplay.Prime(equippedItem);

            UpdateItemSkin();
            UpdateItemSkill();
            gameManager.UpdateEquippedItems();

            equippedItem[0].isEquipped = true;
        }

        SaveData();
    }

    // when you unequip an item worn back to inventory
    public void UnequipItem(int unequippingIndex)
    {
        equippedItem[0].isEquipped = false;
        AddItem(equippedItem);
        equippedItem.RemoveAt(0);

        equipmentDisplay.itemDisplays[0].RemoveInventoryItemDisplay();
        equipmentDisplay.itemDisplays.RemoveAt(0);

        itemSkinAdventure.sprite = null;
        UpdateItemSkill();
        gameManager.UpdateEquippedItems();

        SaveData();
    }

    // When you selling an owned item from your inventory
    public void SellItem(int sellingIndex)
    {
        gameManager.IncrementCoins(items[sellingIndex].price);
        items.RemoveAt(sellingIndex);

        inventoryDisplay.itemDisplays[sellingIndex].RemoveInventoryItemDisplay();
        inventoryDisplay.itemDisplays.RemoveAt(sellingIndex);

        SaveData();
    }

    // When you selling a current equipped item worn
    public void SellEquippedItem()
    {
        gameManager.IncrementCoins(equippedItem[0].price);
        equippedItem[0].isEquipped = false;

        equippedItem.RemoveAt(0);        

        equipmentDisplay.itemDisplays[0].RemoveInventoryItemDisplay();
        equipmentDisplay.itemDisplays.RemoveAt(0);

        itemSkinAdventure.sprite = null;
        UpdateItemSkill();
        gameManager.UpdateEquippedItems();

        SaveData();
    }

    // When you upgrade an owned item on your inventory
    public void BoostItem(int boostingIndex)
    {
        if(gameManager.coins < items[boostingIndex].priceBoost)
        {
            return;
        }

        if(gameManager.coins >= items[boostingIndex].priceBoost)
        {
            // deduct gold
            gameManager.DecrementCoins(items[boostingIndex].priceBoost);
            // increment booster used game tasks and quests
            tasksManager.IncrementTaskProgress(5, 1);

            int randomValue = UnityEngine.Random.Range(0, 101);
            // inventory boost chance plus player luck * 20%
            int inventoryBoostChance = items[boostingIndex].itemBoostChance + (int)(gameManager.playerLuck * 0.2);
            // positive
            if(randomValue <= inventoryBoostChance)
            {
                soundManager.PlaySFX(11);
                vfxManager.PlayOneShotVFX(new Vector3(-3f, 0.5f, 0), 8);
                // item boost lvl
                items[boostingIndex].itemBoost = items[boostingIndex].itemBoost + 1;
                // item boost price
                items[boostingIndex].priceBoost = items[boostingIndex].priceBoost + 5;

                // increase item hp bonus
                if(items[boostingIndex].itemHP != 0)
                {
                    items[boostingIndex].itemHP = items[boostingIndex].itemHP + 1;
                }
                // increase item atk bonus
                if(items[boostingIndex].itemATKMin != 0)
                {
                    items[boostingIndex].itemATKMin = items[boostingIndex].itemATKMin + 1;
                    items[boostingIndex].itemATKMax = items[boostingIndex].itemATKMax + 1;
                }
                // item boost chance
                if(items[boostingIndex].itemBoostChance > 10 && items[boostingIndex].itemBoost > 2)
                {
                    items[boostingIndex].itemBoostChance = items[boostingIndex].itemBoostChance - 30;
                }
                
                inventoryDisplay.itemDisplays[boostingIndex].Prime(items[boostingIndex]);

                // reward tasks quests
                if(items[boostingIndex].itemBoost == 3)
                {
                    tasksManager.IncrementTaskProgress(13, 1);
                }
                if(items[boostingIndex].itemBoost == 5)
                {
                    tasksManager.IncrementTaskProgress(14, 1);
                }
                if(items[boostingIndex].itemBoost == 6)
                {
                    tasksManager.IncrementTaskProgress(15, 1);
                }
                
            }
            // negative
            if(randomValue > inventoryBoostChance)
            {
                soundManager.PlaySFX(12);
                vfxManager.PlayOneShotVFX(new Vector3(-3f, 0.5f, 0), 9);
                // item boost lvl
                items[boostingIndex].itemBoost = items[boostingIndex].itemBoost - 1;
                // item boost price
                items[boostingIndex].priceBoost = items[boostingIndex].priceBoost - 5;

                // decrease item hp bonus
                if(items[boostingIndex].itemHP != 0)
                {
                    items[boostingIndex].itemHP = items[boostingIndex].itemHP - 1;
                }

                // decrease item atk bonus
                if(items[boostingIndex].itemATKMin != 0)
                {
                    items[boostingIndex].itemATKMin = items[boostingIndex].itemATKMin - 1;
                    items[boostingIndex].itemATKMax = items[boostingIndex].itemATKMax - 1;
                }

                // item boost chance
                if(items[boostingIndex].itemBoost < 5)
                {
                    items[boostingIndex].itemBoostChance = items[boostingIndex].itemBoostChance + 30;
                }

                inventoryDisplay.itemDisplays[boostingIndex].Prime(items[boostingIndex]);

                // if fail case task
                tasksManager.IncrementTaskProgress(16, 1);
            }

            SaveData();            
        }
    }

        // When you upgrade an equipped item
    public void BoostEquippedItem()
    {
        if(gameManager.coins < equippedItem[0].priceBoost)
        {
            return;
        }

        if(gameManager.coins >= equippedItem[0].priceBoost)
        {
            // deduct gold
            gameManager.DecrementCoins(equippedItem[0].priceBoost);
            // increment booster used game tasks and quests
            tasksManager.IncrementTaskProgress(5, 1);

            int randomValue = UnityEngine.Random.Range(0, 101);
            // inventory boost chance plus player luck * 20%
            int inventoryBoostChance = equippedItem[0].itemBoostChance + (int)(gameManager.playerLuck * 0.2);
            // positive
            if(randomValue <= inventoryBoostChance)
            {
                soundManager.PlaySFX(11);
                vfxManager.PlayOneShotVFX(new Vector3(-3f, 0.5f, 0), 8);
                // item boost lvl
                equippedItem[0].itemBoost = equippedItem[0].itemBoost + 1;
                // item boost price
                equippedItem[0].priceBoost = equippedItem[0].priceBoost + 5;

                // increase item hp bonus
                if(equippedItem[0].itemHP != 0)
                {
                    equippedItem[0].itemHP = equippedItem[0].itemHP + 1;
                }
                // increase item atk bonus
                if(equippedItem[0].itemATKMin != 0)
                {
                    equippedItem[0].itemATKMin = equippedItem[0].itemATKMin + 1;
                    equippedItem[0].itemATKMax = equippedItem[0].itemATKMax + 1;
                }
                // item boost chance
                if(equippedItem[0].itemBoostChance > 10 && equippedItem[0].itemBoost > 2)
                {
                    equippedItem[0].itemBoostChance = equippedItem[0].itemBoostChance - 30;
                }
                
                equipmentDisplay.itemDisplays[0].Prime(equippedItem[0]);

                // reward tasks quests
                if(equippedItem[0].itemBoost == 3)
                {
                    tasksManager.IncrementTaskProgress(13, 1);
                }
                if(equippedItem[0].itemBoost == 5)
                {
                    tasksManager.IncrementTaskProgress(14, 1);
                }
                if(equippedItem[0].itemBoost == 6)
                {
                    tasksManager.IncrementTaskProgress(15, 1);
                }
                
            }
            // negative
            if(randomValue > inventoryBoostChance)
            {
                soundManager.PlaySFX(12);
                vfxManager.PlayOneShotVFX(new Vector3(-3f, 0.5f, 0), 9);
                // item boost lvl
                equippedItem[0].itemBoost = equippedItem[0].itemBoost - 1;
                // item boost price
                equippedItem[0].priceBoost = equippedItem[0].priceBoost - 5;

                // decrease item hp bonus
                if(equippedItem[0].itemHP != 0)
                {
                    equippedItem[0].itemHP = equippedItem[0].itemHP - 1;
                }

                // decrease item atk bonus
                if(equippedItem[0].itemATKMin != 0)
                {
                    equippedItem[0].itemATKMin = equippedItem[0].itemATKMin - 1;
                    equippedItem[0].itemATKMax = equippedItem[0].itemATKMax - 1;
                }

                // item boost chance
                if(equippedItem[0].itemBoost < 5)
                {
                    equippedItem[0].itemBoostChance = equippedItem[0].itemBoostChance + 30;
                }

                equipmentDisplay.itemDisplays[0].Prime(equippedItem[0]);

                // if fail case task
                tasksManager.IncrementTaskProgress(16, 1);
            }

            // The worn item's stats have changed, so the hero's totals are refreshed.
            gameManager.UpdateEquippedItems();

            SaveData();            
        }
    }

    // When you enchant an owned item on your inventory
    public void EnchantItem(int enchantIndex, int spellReferenceId)
    {
        soundManager.PlaySFX(13);
            vfxManager.PlayOneShotVFX(new Vector3(-3f, 0.5f, 0), 10);
        // increment enmance item used game tasks and quests
        tasksManager.IncrementTaskProgress(7, 1);

        inventoryDisplay.itemDisplays[enchantIndex].item.skillID = spellReferenceId;
        inventoryDisplay.itemDisplays[enchantIndex].Prime(items[enchantIndex]);

        UpdateItemSkill();

        SaveData();
    }

    // When you enchant an equipped item
    public void EnchantEquippedItem(int spellReferenceId)
    {
        soundManager.PlaySFX(13);
        vfxManager.PlayOneShotVFX(new Vector3(-3f, 0.5f, 0), 10);

        tasksManager.IncrementTaskProgress(7, 1);

        equippedItem[0].skillID = spellReferenceId;
        equipmentDisplay.itemDisplays[0].Prime(equippedItem[0]);

        UpdateItemSkill();

        SaveData();
    }

    // When you rebroke your items in inventory or paying back for enchanting
    public void RemoveItem(int enchantingIndex)
    {
        items.RemoveAt(enchantingIndex);

        inventoryDisplay.itemDisplays[enchantingIndex].RemoveInventoryItemDisplay();
        inventoryDisplay.itemDisplays.RemoveAt(enchantingIndex);

        SaveData();
    }

    /// <summary>
    /// Does not save, so the file keeps the old items until the next SaveData call.
    /// </summary>
    public void RemoveAllItems()
    {
        items.Clear();
        inventoryDisplay.RemoveAllItemsFromList();
    }

    /// <summary>
    /// Overwrites the whole file with both lists. inventoryName keeps separate Inventory instances
    /// in separate files.
    /// </summary>
    public void SaveData() 
    {
        PlayerData data = new PlayerData();
        data.itemsSaveData = items;
        data.equippedItemSaveData = equippedItem;

        File.WriteAllText(Application.persistentDataPath + "/playerInventory" + inventoryName + ".save", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// If the file is missing or JsonUtility rejects it with ArgumentException, the lists keep
    /// their inspector defaults.
    /// </summary>
    public void LoadData()
    {
        if(File.Exists(Application.persistentDataPath + "/playerInventory" + inventoryName + ".save"))
        {
            PlayerData data = null;
            try
            {
                data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + "/playerInventory" + inventoryName + ".save"));
            }
            catch(ArgumentException)
            {
                data = null;
            }

            if(data != null)
            {
                items = data.itemsSaveData;
                equippedItem = data.equippedItemSaveData;
            }
        }
    }


}

/// <summary>
/// Save file wrapper; the two field names are the JSON keys.
/// </summary>
[Serializable]
class PlayerData
{
    public List<InventoryItem> itemsSaveData;
    public List<InventoryItem> equippedItemSaveData;
}
