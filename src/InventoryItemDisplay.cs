/*
 * Fills one inventory entry's UI from an InventoryItem: the name with its boost prefix, a rarity
 * and type line colored by rarity, the tier, a stats block with matching icons, the item icon and
 * its enchanted skill. Prime is the single entry point. Start runs it for an item assigned
 * beforehand, and UpdateText reruns it after the item changes. Icon and skill lookups go through
 * the parent's InventoryDisplay to the game manager's item and skill databases, so the entry must
 * sit directly under an object carrying InventoryDisplay. FindItemId keeps itemId equal to this
 * entry's index in that parent's itemDisplays list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryItemDisplay : MonoBehaviour
{
    public TextMeshProUGUI textItemName;
    public TextMeshProUGUI textItemRarityAndType;
    public TextMeshProUGUI textItemTier;
    public TextMeshProUGUI textItemMagic;
    public TextMeshProUGUI textItemStats;

    /// <summary>
    /// Rebuilt from scratch on every Prime that has a stats text to fill; Multiline only makes the
    /// inspector field show several lines.
    /// </summary>
    [Multiline]
    public string stringItemStats;

    public Image itemSprite;
    public Image itemSkillSprite;

    public InventoryItem item;
    /// <summary>
    /// Position of this entry in the parent InventoryDisplay.itemDisplays list; it keeps its
    /// previous value when no match is found.
    /// </summary>
    public int itemId;

    /// <summary>
    /// Slots are filled in the order the stats appear in the text, so icon k lines up with stat
    /// line k; up to nine slots can be used at once.
    /// </summary>
    public Image[] statsIcons;
    /// <summary>
    /// Indexed by fixed numbers per stat (attack 0 through spellpower 8), so it needs at least nine
    /// sprites.
    /// </summary>
    public Sprite[] statsIconsSprites;

    /// <summary>
    /// Prime runs only when an item was set before Start; the index lookup always runs.
    /// </summary>
    private void Start()
    {
        if (item != null)
        {
            Prime(item);
        }

        FindItemId();
    }

    /// <summary>
    /// Stores the item first so UpdateText can later redraw the same item without being passed it
    /// again.
    /// </summary>
    public void Prime(InventoryItem item)
    {
        this.item = item;

        if (textItemName != null)
        {
            // Boosts 1 to 4 each get their own shade for the "+N" prefix and 5 or more share one;
            // e.g. itemBoost 3 gives "+3" in its shade, a space, then the localized name. A
            // negative boost matches neither branch and leaves the previous name text in place.
            if (item.itemBoost > 0)
            {
                if (item.itemBoost == 1)
                {
                    textItemName.text = "<color=#c9d9e3>" + "+" + item.itemBoost + "</color>" + " " + Assets.SimpleLocalization.LocalizationManager.Localize(item.itemName);
                }
                if (item.itemBoost == 2)
                {
                    textItemName.text = "<color=#a9becb>" + "+" + item.itemBoost + "</color>" + " " + Assets.SimpleLocalization.LocalizationManager.Localize(item.itemName);
                }
                if (item.itemBoost == 3)
                {
                    textItemName.text = "<color=#74abce>" + "+" + item.itemBoost + "</color>" + " " + Assets.SimpleLocalization.LocalizationManager.Localize(item.itemName);
                }
                if (item.itemBoost == 4)
                {
                    textItemName.text = "<color=#66b9ec>" + "+" + item.itemBoost + "</color>" + " " + Assets.SimpleLocalization.LocalizationManager.Localize(item.itemName);
                }
                if (item.itemBoost > 4)
                {
                    textItemName.text = "<color=#36b2ff>" + "+" + item.itemBoost + "</color>" + " " + Assets.SimpleLocalization.LocalizationManager.Localize(item.itemName);
                }
            }
            if (item.itemBoost == 0)
            {
                // Six spaces stand where the "+N" prefix would be, so unboosted names start at
                // roughly the same place as boosted ones.
                textItemName.text = "      " + Assets.SimpleLocalization.LocalizationManager.Localize(item.itemName);
            }
        }

        // Rarity.
        string stringItemRarityAndType = null;

        // Each rarity sets both the text color and the localized word; keys inventory_rarity_1 to
        // _5 run from Common to Legendary.
        if (item.itemRarity == InventoryItem.Rarity.Common)
        {
            textItemRarityAndType.color = new Color32(127, 127, 127, 255);
            stringItemRarityAndType = Assets.SimpleLocalization.LocalizationManager.Localize("inventory_rarity_1");
        }
        if (item.itemRarity == InventoryItem.Rarity.Uncommon)
        {
            textItemRarityAndType.color = new Color32(106, 137, 50, 255);
            stringItemRarityAndType = Assets.SimpleLocalization.LocalizationManager.Localize("inventory_rarity_2");
        }
        if (item.itemRarity == InventoryItem.Rarity.Rare)
        {
            textItemRarityAndType.color = new Color32(54, 178, 255, 255);
            stringItemRarityAndType = Assets.SimpleLocalization.LocalizationManager.Localize("inventory_rarity_3");
        }
        if (item.itemRarity == InventoryItem.Rarity.Epic)
        {
            textItemRarityAndType.color = new Color32(213, 100, 255, 255);
            stringItemRarityAndType = Assets.SimpleLocalization.LocalizationManager.Localize("inventory_rarity_4");
        }
        if (item.itemRarity == InventoryItem.Rarity.Legendary)
        {
            textItemRarityAndType.color = new Color32(255, 153, 51, 255);
            stringItemRarityAndType = Assets.SimpleLocalization.LocalizationManager.Localize("inventory_rarity_5");
        }

        // Type.
        if (textItemRarityAndType != null)
        {
            // The subtype word is appended after the rarity word with a space, e.g. a Rare Sword
            // reads "<rare word> <sword word>"; a subtype not listed here leaves only the rarity
            // word.
            if (item.itemSubtype == InventoryItem.Subtype.Blunt)
            {
                stringItemRarityAndType = stringItemRarityAndType + " " + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_weapon_type_1");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Bow)
            {
                stringItemRarityAndType = stringItemRarityAndType + " " + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_weapon_type_2");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Sword)
            {
                stringItemRarityAndType = stringItemRarityAndType + " " + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_weapon_type_3");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Light)
            {
                stringItemRarityAndType = stringItemRarityAndType + " " + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_armor_type_1");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Medium)
            {
                stringItemRarityAndType = stringItemRarityAndType + " " + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_armor_type_2");
            }
            if (item.itemSubtype == InventoryItem.Subtype.Heavy)
            {
                stringItemRarityAndType = stringItemRarityAndType + " " + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_armor_type_3");
            }

            // Localized strings may carry line breaks, so they are stripped to keep this label on
            // one line.
            textItemRarityAndType.text = stringItemRarityAndType;
            // Removes enters and new lines.
            textItemRarityAndType.text = textItemRarityAndType.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        // Tier.
        if (textItemTier != null)
        {
            // Concatenating with an empty string turns the tier into its plain number text.
            textItemTier.text = "" + item.itemTier;
        }

        // Stats.
        if (textItemStats != null)
        {
            stringItemStats = null;
            // Next free icon slot; it only advances when a stat line is written, which keeps icons
            // aligned with the text lines.
            int i = 0;

            // All icons go fully transparent first, so slots used by an earlier item with more
            // stats don't stay visible.
            for (int l = 0; l < statsIcons.Length; l++)
            {
                statsIcons[l].color = new Color32(255, 255, 255, 0);
            }

            // Each present stat adds one line ending in "\n"; the order of these checks fixes the
            // on-screen order: health, attack, mana, recovery, evasion, critical chance, critical
            // damage, spellpower, luck.
            if (item.itemHP != 0)
            {
                stringItemStats = Assets.SimpleLocalization.LocalizationManager.Localize("inventory_health", item.itemHP) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[4];
                i++;
            }
            // Attack needs both bounds nonzero, e.g. min 0 and max 5 shows no attack line and uses
            // no icon slot.
            if (item.itemATKMin != 0 && item.itemATKMax != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_attack", item.itemATKMin, item.itemATKMax) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[0];
                i++;
            }
            if (item.itemManaBonus != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_mana", item.itemManaBonus) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[6];
                i++;
            }
            if (item.itemHPRecovery != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_recovery", item.itemHPRecovery) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[7];
                i++;
            }
            if (item.itemEvasion != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_evasion", item.itemEvasion) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[3];
                i++;
            }
            if (item.itemCriticalChance != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_criticalchance", item.itemCriticalChance) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[1];
                i++;
            }
            if (item.itemCriticalDamage != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_criticaldamage", item.itemCriticalDamage) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[2];
                i++;
            }
            if (item.itemSpellpowerBonus != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_spellpower", item.itemSpellpowerBonus) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[8];
                i++;
            }
            if (item.itemLuckBonus != 0)
            {
                stringItemStats = stringItemStats + Assets.SimpleLocalization.LocalizationManager.Localize("inventory_luck", item.itemLuckBonus) + "\n";
                statsIcons[i].color = new Color32(255, 255, 255, 255);
                statsIcons[i].sprite = statsIconsSprites[5];
                i++;
            }

            // When every stat is zero, stringItemStats is still null at this point.
            textItemStats.text = stringItemStats;
        }

        // Icon.
        if (itemSprite != null)
        {
            // Linear scan of the database by referenceID; a later match overwrites an earlier one,
            // and no match leaves the previous sprite.
            for (int i = 0; i < transform.parent.gameObject.GetComponent<InventoryDisplay>().gameManager.GetComponent<InventoryItemDatabase>().allItems.Count; i++)
            {
                if (item.referenceID == transform.parent.gameObject.GetComponent<InventoryDisplay>().gameManager.GetComponent<InventoryItemDatabase>().allItems[i].referenceID)
                {
                    itemSprite.sprite = transform.parent.gameObject.GetComponent<InventoryDisplay>().gameManager.GetComponent<InventoryItemDatabase>().allItems[i].itemIconSprite;
                }
            }
        }

        if (textItemMagic != null && itemSkillSprite != null)
        {
            // A nonzero skillID is matched against skillReferenceID to show the localized skill
            // name and the opaque skill icon. A nonzero ID with no match changes nothing, while
            // zero shows the grey no-magic text and hides the icon.
            if (item.skillID != 0)
            {
                for (int i = 0; i < transform.parent.gameObject.GetComponent<InventoryDisplay>().gameManager.GetComponent<InventoryItemSkillDatabase>().allSkills.Count; i++)
                {
                    if (item.skillID == transform.parent.gameObject.GetComponent<InventoryDisplay>().gameManager.GetComponent<InventoryItemSkillDatabase>().allSkills[i].skillReferenceID)
                    {
                        textItemMagic.text = (Assets.SimpleLocalization.LocalizationManager.Localize(transform.parent.gameObject.GetComponent<InventoryDisplay>().gameManager.GetComponent<InventoryItemSkillDatabase>().allSkills[i].skillName));

                        textItemMagic.color = new Color32(54, 178, 255, 255);
                        itemSkillSprite.sprite = transform.parent.gameObject.GetComponent<InventoryDisplay>().gameManager.GetComponent<InventoryItemSkillDatabase>().allSkills[i].skillIconSprite;
                        itemSkillSprite.color = new Color32(255, 255, 255, 255);
                    }
                }
            }
            if (item.skillID == 0)
            {
                textItemMagic.text = Assets.SimpleLocalization.LocalizationManager.Localize("identify_item_nomagic");
                itemSkillSprite.sprite = null;
                textItemMagic.color = new Color32(127, 127, 127, 255);
                itemSkillSprite.color = new Color32(255, 255, 255, 0);
            }
        }
    }

    /// <summary>
    /// Compares this component by reference against each list entry; if the parent has no
    /// InventoryDisplay, itemId is left unchanged.
    /// </summary>
    public void FindItemId()
    {
        GameObject parentGameObject = transform.parent.gameObject;

        if (parentGameObject.GetComponent<InventoryDisplay>() != null)
        {
            for (int i = 0; i < parentGameObject.GetComponent<InventoryDisplay>().itemDisplays.Count; i++)
            {
                if (this == parentGameObject.GetComponent<InventoryDisplay>().itemDisplays[i])
                {
                    itemId = i;
                }
            }
        }
    }

    /// <summary>
    /// Makes every entry in the parent's list recompute its own index, so each itemId matches its
    /// list position again; every entry must carry an InventoryItemDisplay.
    /// </summary>
    public void UpdateItemIds()
    {
        GameObject parentGameObject = transform.parent.gameObject;

        for (int i = 0; i < parentGameObject.GetComponent<InventoryDisplay>().itemDisplays.Count; i++)
        {
            parentGameObject.GetComponent<InventoryDisplay>().itemDisplays[i].GetComponent<InventoryItemDisplay>().FindItemId();
        }
    }

    public void RemoveInventoryItemDisplay()
    {
        // Destroys the whole entry GameObject, which Unity carries out after the current frame's
        // update.
        Destroy(gameObject);
    }

    public void UpdateText()
    {
        // Redraws from the stored item, so changes made to that item since the last Prime become
        // visible.
        Prime(item);
    }
}
