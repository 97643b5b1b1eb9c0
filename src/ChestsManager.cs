/*
 * Keeps the player's chest slots, fills empty ones with new chests, rerolls a chest's type, and
 * saves the whole slot list as JSON in the persistent data folder. A slot counts as empty when its
 * chestTier is 0. Every method that changes a slot calls Prime, which pushes each chest to the
 * ChestDisplay at the same index, and then SaveData, so the screen and the save file follow each
 * change. On Start, the saved list replaces the inspector list before the first Prime.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class ChestsManager : MonoBehaviour {

    /// <summary>
    /// Lower bound of the Common score band in AddChest: a score from here up to, but not
    /// including, rarityScoreUncommon gives a Common chest.
    /// </summary>
    public int rarityScoreCommonTutorial;
    public List<Chest> chests = new List<Chest>();
    public List<ChestDisplay> chestDisplays = new List<ChestDisplay>();
    /// <summary>
    /// Additions per rarity step. AddChest multiplies each by the rarity modifier, from 0 for
    /// Common up to 4 for Legendary. The Price pair feeds the sale price, the Identify pair feeds
    /// unlockPrice and the Reforge pair feeds reforgePrice.
    /// </summary>
    public int rarityModifierPrice = 10;
    public int rarityModifierIdentifyPrice = 10;
    public int rarityModifierReforgePrice = 10;
    /// <summary>
    /// Additions per tier. AddChest multiplies each by tier minus one, so tier 1 adds nothing.
    /// </summary>
    public int tierModifierPrice = 5;
    public int tierModifierIdentifyPrice = 5;
    public int tierModifierReforgePrice = 5;
    public int rarityScoreCommon = 100;
    /// <summary>
    /// Score thresholds for the rarity bands in AddChest. Each band includes its own lower bound
    /// and excludes the next threshold.
    /// </summary>
    public int rarityScoreUncommon = 325;
    public int rarityScoreRare = 750;
    public int rarityScoreEpic = 1300;
    public int rarityScoreLegendary = 2000;

    void Start() {
        // Loading first lets Prime show the saved chests instead of the inspector defaults.
        LoadData();
        Prime();
    }

    /// <summary>
    /// Assumes chestDisplays has at least as many entries as chests. Slot i is always shown by
    /// display i.
    /// </summary>
    public void Prime() {
        for (int i = 0; i < chests.Count; i++) {
            chestDisplays[i].Prime(chests[i]);
        }
    }

    /// <summary>
    /// Fills the first empty slot with a tier 1 Common chest at fixed prices; its unlockPrice of 0
    /// makes identification free. Type 0, 1 and 2 select Weapon, Armor and Helmet, and any other
    /// value leaves the slot's previous type. If every slot is taken, nothing changes and nothing
    /// is saved.
    /// </summary>
    public void AddFTUEChest(int type) {
        for (int i = 0; i < chests.Count; i++) {
            if (chests[i].chestTier == 0) {

                chests[i].chestTier = 1;
                if (type == 0) {
                    chests[i].chestType = Chest.Type.Weapon;
                }
                if (type == 1) {
                    chests[i].chestType = Chest.Type.Armor;
                }
                if (type == 2) {
                    chests[i].chestType = Chest.Type.Helmet;
                }
                chests[i].chestRarity = Chest.Rarity.Common;
                chests[i].unlockPrice = 0;
                chests[i].salePrice = 5;
                chests[i].reforgePrice = 25;

                // Refresh and save, then break, so only the first free slot is filled.
                Prime();
                SaveData();
                break;
            } else {
                if (chests[i].chestTier != 0) {
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Fills the first empty slot with a random-type chest whose rarity comes from the run score.
    /// AllChestSlotsBusy is called once, from the last slot, when none is free.
    /// </summary>
    public void AddChest(int tier, int score, CellsManager cellsManager) {
        for (int i = 0; i < chests.Count; i++) {
            if (chests[i].chestTier == 0) {

                chests[i].chestTier = tier;

                // The upper bound is exclusive, so this gives 0, 1 or 2 with equal chance.
                int chestType = Random.Range(0, 3);
                if (chestType == 0) {
                    chests[i].chestType = Chest.Type.Weapon;
                }
                if (chestType == 1) {
                    chests[i].chestType = Chest.Type.Armor;
                }
                if (chestType == 2) {
                    chests[i].chestType = Chest.Type.Helmet;
                }

                // modifier counts rarity steps above Common and scales the rarity part of every
                // price below.
                float modifier = 0;
                if (rarityScoreCommonTutorial <= score && score < rarityScoreUncommon) {
                    chests[i].chestRarity = Chest.Rarity.Common;
                    modifier = 0;
                } else {
                    if (rarityScoreUncommon <= score && score < rarityScoreRare) {
                        chests[i].chestRarity = Chest.Rarity.Uncommon;
                        modifier = 1;
                    } else {
                        if (rarityScoreRare <= score && score < rarityScoreEpic) {
                            chests[i].chestRarity = Chest.Rarity.Rare;
                            modifier = 2;
                        }
                        else {
                            if (rarityScoreEpic <= score && score < rarityScoreLegendary) {
                                chests[i].chestRarity = Chest.Rarity.Epic;
                                modifier = 3;
                            } else {
                                if (rarityScoreLegendary <= score) {
                                    chests[i].chestRarity = Chest.Rarity.Legendary;
                                    modifier = 4;
                                }
                            }
                        }
                    } 
                }

                // Example with the default fields: tier 2 and score 800 give Rare with modifier 2.
                // Then unlockPrice = 10 + 1*5 + 20 = 35 and reforgePrice is also 35. salePrice =
                // (int)((10 + 5 + 20) * 0.5) = (int)17.5 = 17, because the cast drops the half.
                chests[i].unlockPrice = 10 + ((chests[i].chestTier - 1) * tierModifierIdentifyPrice) + (int)((rarityModifierIdentifyPrice * modifier));
                chests[i].salePrice = (int)((10 + ((chests[i].chestTier - 1) * tierModifierPrice) + (int)((rarityModifierPrice * modifier))) * 0.5f);
                chests[i].reforgePrice = 10 + ((chests[i].chestTier - 1) * tierModifierReforgePrice) + (int)((rarityModifierReforgePrice * modifier));

                // Tells the cells manager about the new chest before the displays refresh.
                cellsManager.ShowGrantedChest(chests[i].chestRarity, chests[i].chestType, chests[i].chestTier);
                Prime();
                SaveData();
                break;
            } else {
                if (chests[i].chestTier != 0 && i == chests.Count - 1) {
                    cellsManager.AllChestSlotsBusy();
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Rerolls the chest at index chestId to one of the two other item types with equal chance;
    /// tier, rarity and prices stay as they are. chestId must be a valid index. A type other than
    /// the three named ones leaves the chest unchanged, but it is still saved.
    /// </summary>
    public void ReforgeChest (int chestId) {
        if (chests[chestId].chestType == Chest.Type.Weapon) {
            int armorOrHelmet = Random.Range(0, 2);
            if (armorOrHelmet == 0) {
                chests[chestId].chestType = Chest.Type.Armor;
            }
            if (armorOrHelmet == 1) {
                chests[chestId].chestType = Chest.Type.Helmet;
            }
        }
        else {
            if (chests[chestId].chestType == Chest.Type.Armor) {
                int weaponOrHelmet = Random.Range(0, 2);
                if (weaponOrHelmet == 0) {
                    chests[chestId].chestType = Chest.Type.Weapon;
                }
                if (weaponOrHelmet == 1) {
                    chests[chestId].chestType = Chest.Type.Helmet;
                }
            } else { 
                if (chests[chestId].chestType == Chest.Type.Helmet) {
                    int armorOrWeapon = Random.Range(0, 2);
                    if (armorOrWeapon == 0) {
                        chests[chestId].chestType = Chest.Type.Armor;
                    }
                    if (armorOrWeapon == 1) {
                        chests[chestId].chestType = Chest.Type.Weapon;
                    }
                }
            }
        }
        Prime();
        SaveData();
    }

    /// <summary>
    /// JsonUtility cannot serialize a bare List at the top level, so the list goes inside a
    /// PlayerChestsData wrapper. Each call overwrites the whole file.
    /// </summary>
    public void SaveData() {
        PlayerChestsData playerData = new PlayerChestsData();

        playerData.chestsSaveData = chests;

        File.WriteAllText(Application.persistentDataPath + "/playerChests.save", JsonUtility.ToJson(playerData));
    }

    /// <summary>
    /// When the file is missing, is not valid JSON or holds no list, the inspector-assigned chests
    /// stay in place. On success, the loaded list replaces them.
    /// </summary>
    public void LoadData() {
        if (File.Exists(Application.persistentDataPath + "/playerChests.save")) {
            PlayerChestsData playerData = null;
            try {
                // JsonUtility.FromJson throws ArgumentException on malformed JSON, and that case
                // is treated the same as having no save.
                playerData = JsonUtility.FromJson<PlayerChestsData>(File.ReadAllText(Application.persistentDataPath + "/playerChests.save"));
            } catch (System.ArgumentException) {
                playerData = null;
            }

            if (playerData != null && playerData.chestsSaveData != null) {
                chests = playerData.chestsSaveData;
            }
        }
    }
}

/// <summary>
/// Wrapper that gives the chest list a named field so JsonUtility can serialize it.
/// </summary>
[System.Serializable]
class PlayerChestsData {

    public List<Chest> chestsSaveData;
    
}
