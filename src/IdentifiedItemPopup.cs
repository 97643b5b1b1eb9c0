/*
 * Fills the identified-item popup from one InventoryItem: name and lore, a rarity-coloured rarity
 * and subtype line, the tier, a list of nonzero stats with matching icons, the item icon and its
 * skill. Callers set item and then call Prime, as UnidentifiedItemPopup.Identify does. Most
 * sections run only when their UI field is assigned, so one component can drive popups that have
 * fewer text fields. The item icon and skill art are looked up by ID in the item and skill
 * databases.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class IdentifiedItemPopup : MonoBehaviour {

    public InventoryItemDatabase itemDatabase;
    public InventoryItemSkillDatabase skillDatabase;

    /// <summary>
    /// Must be set before Prime, because every section reads from it.
    /// </summary>
    public InventoryItem item;

    public TextMeshProUGUI textItemName;
    public TextMeshProUGUI textItemRarityAndType;
    public TextMeshProUGUI textItemTier;
    public TextMeshProUGUI textItemMagicName;
    public TextMeshProUGUI textItemStats;
    public TextMeshProUGUI textItemLoreName;
    public TextMeshProUGUI textItemLoreDescription;

    public Image itemSkillSprite;

    /// <summary>
    /// Scratch buffer for the stats text, rebuilt on each Prime.
    /// </summary>
    [Multiline]
    public string stringItemStats;

    /// <summary>
    /// Icon slots are filled in order beside the stat lines. Prime picks from statsIconsSprites by
    /// a fixed position for each stat.
    /// </summary>
    public Image[] statsIcons;
    public Sprite[] statsIconsSprites;
    public Image itemSprite;

    public void Prime() {
        if (textItemName != null) {
            textItemName.text = "      " + LocalizationManager.Localize(item.itemName);
        }
        if (textItemLoreDescription != null && textItemLoreName != null) {
            textItemLoreName.text = LocalizationManager.Localize(item.itemName);
            textItemLoreDescription.text = LocalizationManager.Localize(item.itemDescription);
        }

        // The rarity word comes from keys inventory_rarity_1 to inventory_rarity_5, and the text
        // colour is set in the same step.
        string stringItemRarityAndType = null;
        if (item.itemRarity == InventoryItem.Rarity.Common) {
            textItemRarityAndType.color = new Color32(127, 127, 127, 255);
            stringItemRarityAndType = LocalizationManager.Localize("inventory_rarity_1");
        }
        if (item.itemRarity == InventoryItem.Rarity.Uncommon) {
            textItemRarityAndType.color = new Color32(106, 137, 50, 255);
            stringItemRarityAndType = LocalizationManager.Localize("inventory_rarity_2");
        }
        if (item.itemRarity == InventoryItem.Rarity.Rare) {
            textItemRarityAndType.color = new Color32(54, 178, 255, 255);
            stringItemRarityAndType = LocalizationManager.Localize("inventory_rarity_3");
        }
        if (item.itemRarity == InventoryItem.Rarity.Epic) {
            textItemRarityAndType.color = new Color32(213, 100, 255, 255);
            stringItemRarityAndType = LocalizationManager.Localize("inventory_rarity_4");
        }
        if (item.itemRarity == InventoryItem.Rarity.Legendary) {
            textItemRarityAndType.color = new Color32(255, 153, 51, 255);
            stringItemRarityAndType = LocalizationManager.Localize("inventory_rarity_5");
        }

        // The subtype name follows the rarity word after a space. Blunt, Bow and Sword use weapon
        // keys, Light, Medium and Heavy use armor keys, and any other subtype adds nothing.
        if (textItemRarityAndType != null) {
            if (item.itemSubtype == InventoryItem.Subtype.Blunt) {
                stringItemRarityAndType = stringItemRarityAndType + " " + LocalizationManager.Localize("inventory_weapon_type_1");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Bow) {
                stringItemRarityAndType = stringItemRarityAndType + " " + LocalizationManager.Localize("inventory_weapon_type_2");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Sword) {
                stringItemRarityAndType = stringItemRarityAndType + " " + LocalizationManager.Localize("inventory_weapon_type_3");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Light) {
                stringItemRarityAndType = stringItemRarityAndType + " " + LocalizationManager.Localize("inventory_armor_type_1");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Medium) {
                stringItemRarityAndType = stringItemRarityAndType + " " + LocalizationManager.Localize("inventory_armor_type_2");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Heavy) {
                stringItemRarityAndType = stringItemRarityAndType + " " + LocalizationManager.Localize("inventory_armor_type_3");
            }

            textItemRarityAndType.text = stringItemRarityAndType;
            // Strips any carriage returns and line feeds the localized pieces carry, so the
            // combined text stays on one row.
            textItemRarityAndType.text = textItemRarityAndType.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        if (textItemTier != null) {
            textItemTier.text = item.itemTier.ToString();
        }

        if (textItemStats != null) {
            // Starting from null is fine, because C# string concatenation treats null as empty.
            stringItemStats = null;
            int iconIndex = 0;
            // All icons are hidden first with zero alpha, so slots filled for a previous item do
            // not show.
            for (int i = 0; i < statsIcons.Length; i++) {
                statsIcons[i].color = new Color32(255, 255, 255, 0);
            }
            // Each nonzero stat appends one line ending in a newline and lights the next icon
            // slot, so text rows and icons line up. Example: an item with only HP and evasion
            // fills slot 0 with sprite 4 and slot 1 with sprite 3, and slots 2 and up stay hidden.
            // statsIcons needs as many slots as the item has nonzero stats, up to nine.
            if (item.itemHP != 0) {
                stringItemStats = LocalizationManager.Localize("inventory_health", new object[] { item.itemHP.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[4];
                iconIndex++;
            }
            // Attack is listed only when both its minimum and maximum are nonzero.
            if (item.itemATKMin != 0 && item.itemATKMax != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_attack", new object[] { item.itemATKMin.ToString(), item.itemATKMax.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[0];
                iconIndex++;
            }
            if (item.itemManaBonus != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_mana", new object[] { item.itemManaBonus.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[6];
                iconIndex++;
            }
            if (item.itemHPRecovery != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_recovery", new object[] { item.itemHPRecovery.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[7];
                iconIndex++;
            }
            if (item.itemEvasion != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_evasion", new object[] { item.itemEvasion.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[3];
                iconIndex++;
            }
            if (item.itemCriticalChance != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_criticalchance", new object[] { item.itemCriticalChance.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[1];
                iconIndex++;
            }
            if (item.itemCriticalDamage != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_criticaldamage", new object[] { item.itemCriticalDamage.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[2];
                iconIndex++;
            }
            if (item.itemSpellpowerBonus != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_spellpower", new object[] { item.itemSpellpowerBonus.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[8];
                iconIndex++;
            }
            if (item.itemLuckBonus != 0) {
                stringItemStats = stringItemStats + LocalizationManager.Localize("inventory_luck", new object[] { item.itemLuckBonus.ToString() }) + "\n";
                statsIcons[iconIndex].color = new Color32(255, 255, 255, 255);
                statsIcons[iconIndex].sprite = statsIconsSprites[5];
                iconIndex++;
            }
            textItemStats.text = stringItemStats;
        }

        if (itemSprite != null) {
            // Linear scan by referenceID. With duplicate IDs the last match wins, and with no
            // match the previous sprite stays.
            for (int j = 0; j < itemDatabase.allItems.Count; ++j) {
                if (item.referenceID == itemDatabase.allItems[j].referenceID){
                    itemSprite.sprite = itemDatabase.allItems[j].itemIconSprite;
                } 
            }
        }

        // A skillID of 0 means no skill: it shows the no-magic text and hides the icon. Any other
        // ID looks up the skill's name and icon; if that ID is not in the database, the previous
        // text and icon stay.
        if (textItemMagicName != null && itemSkillSprite != null) {
            if (item.skillID != 0) {
                for (int i = 0; i < skillDatabase.allSkills.Count; i++) {
                    if (item.skillID == skillDatabase.allSkills[i].skillReferenceID) {
                        textItemMagicName.text = LocalizationManager.Localize(skillDatabase.allSkills[i].skillName);
                        textItemMagicName.color = new Color32(54, 178, 255, 255);
                        itemSkillSprite.sprite = skillDatabase.allSkills[i].skillIconSprite;
                        itemSkillSprite.color = new Color32(255, 255, 255, 255);
                    }
                }
            }
            if (item.skillID == 0) {
                textItemMagicName.text = LocalizationManager.Localize("identify_item_nomagic");
                textItemMagicName.color = new Color32(127, 127, 127, 255);
                itemSkillSprite.sprite = null;
                itemSkillSprite.color = new Color32(255, 255, 255, 0);
            }
        }
    }
}
