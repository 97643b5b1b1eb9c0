/*
 * Offers a set of randomly drawn, distinct spells for enchanting, shows each with its effect
 * number and its mana cost adjusted by the player's spellpower and class, and forwards the chosen
 * spell's reference ID to the item info popup. Prime draws, fills the slots and selects slot 0, in
 * that order. ChooseOption copies texts and sprites the slots already hold, so it must run after
 * PrimeGeneratedSpells. Every slot array is indexed in parallel with generatedSpells.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryItemEnchantPopup : MonoBehaviour
{
    public GameManager gameManager;

    public InventoryItemInfoPopup inventoryItemInfoPopup;

    public Sprite sourceAttackIcon;
    public Sprite sourceHealthIcon;

    // Spells.
    public InventoryItemSkillDatabase spellsDatabase;

    // Generated spells.
    public InventoryItemSkillScriptableObject[] generatedSpells;

    // Chosen spell.
    public int chosenSlotNumber;
    /// <summary>
    /// Set by ChooseOption and read by ApproveEnchantement; it holds the spell's skillReferenceID,
    /// not the slot number.
    /// </summary>
    public int chosenSpellReferenceId;

    // Generated spells slots.
    public Image[] generatedSkillSprites;
    public SpriteRenderer[] generatedSkillsIconMain;
    public TextMeshProUGUI[] textGeneratedSkillsMain;
    public TextMeshProUGUI[] textGeneratedSkillsMana;
    public GameObject[] generatedSkillsSelectedHighlight;

    // Picked spell.
    public Image pickedSkillImage;
    public TextMeshProUGUI textPickedSkillMain;
    public TextMeshProUGUI textPickedSkillMana;
    public TextMeshProUGUI textPickedSkillDescription;
    public SpriteRenderer pickedSkillIconMain;

    public void Prime()
    {
        GenerateSpells();
        PrimeGeneratedSpells();
        ChooseOption(0);
    }

    /// <summary>
    /// Redraws the whole set until the first three entries differ. This needs generatedSpells to
    /// have at least three entries and the database to hold at least three distinct spells for the
    /// recursion to end.
    /// </summary>
    public void GenerateSpells()
    {
        // Generate 3 spells.
        for (int i = 0; i < generatedSpells.Length; i++)
        {
            // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1
            // can be drawn.
            generatedSpells[i] = spellsDatabase.allSkills[Random.Range(0, spellsDatabase.allSkills.Count)];
        }

        // Check for duplicates.
        if (generatedSpells[0] == generatedSpells[1] || generatedSpells[0] == generatedSpells[2] || generatedSpells[1] == generatedSpells[2])
        {
            GenerateSpells();
        }
    }

    public void PrimeGeneratedSpells()
    {
        for (int i = 0; i < generatedSpells.Length; i++)
        {
            generatedSkillSprites[i].sprite = generatedSpells[i].skillSprite;

            // Damage.
            if (generatedSpells[i].skillType == InventoryItemSkillScriptableObject.Type.Target)
            {
                // Damage/Health
                if (generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Damage || generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Health)
                {
                    // Shown value is the base damage scaled by spellpower as a percentage and
                    // truncated by the int cast, e.g. damage 25 at spellpower 130 gives 32.5,
                    // shown as 32.
                    textGeneratedSkillsMain[i].text = (((int)((generatedSpells[i].skillDamage) * gameManager.playerSpellpower / 100))).ToString();
                    generatedSkillsIconMain[i].sprite = sourceAttackIcon;
                }
                // Hex/Random/Sleep/Disarm
                if (generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Hex || generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Random || generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Sleep || generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Disarm)
                {
                    // These effects have no number to show, so the text is blanked and the stat
                    // icon cleared.
                    textGeneratedSkillsMain[i].text = string.Empty;
                    generatedSkillsIconMain[i].sprite = null;
                }
            }
            // Healing.
            if (generatedSpells[i].skillType == InventoryItemSkillScriptableObject.Type.Healing)
            {
                // Health.
                if (generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Health)
                {
                    // Healing uses the same spellpower scaling as damage, e.g. healing 40 at
                    // spellpower 150 shows 60.
                    textGeneratedSkillsMain[i].text = (((int)((generatedSpells[i].skillHealing) * gameManager.playerSpellpower / 100))).ToString();
                    generatedSkillsIconMain[i].sprite = sourceHealthIcon;
                }
                // Cooldown.
                if (generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Cooldown)
                {
                    textGeneratedSkillsMain[i].text = string.Empty;
                    generatedSkillsIconMain[i].sprite = null;
                }
            }
            // Traps Reveal.
            if (generatedSpells[i].skillType == InventoryItemSkillScriptableObject.Type.Reveal)
            {
                // Reveal spells have no number, whatever their subtype.
                textGeneratedSkillsMain[i].text = string.Empty;
                generatedSkillsIconMain[i].sprite = null;
            }
            // Area of Effect.
            if (generatedSpells[i].skillType == InventoryItemSkillScriptableObject.Type.AOE)
            {
                // Damage/Random
                if (generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Damage || generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Random)
                {
                    textGeneratedSkillsMain[i].text = (((int)((generatedSpells[i].skillDamage) * gameManager.playerSpellpower / 100))).ToString();
                    generatedSkillsIconMain[i].sprite = sourceAttackIcon;
                }
                // Sleep/Traps
                if (generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Sleep || generatedSpells[i].skillSubtype == InventoryItemSkillScriptableObject.Subtype.Traps)
                {
                    textGeneratedSkillsMain[i].text = string.Empty;
                    generatedSkillsIconMain[i].sprite = null;
                }
            }

            // Mana cost.
            if (gameManager.playerClassId == 2) // Mana cost reduced by one unit when above one.
            {
                if (generatedSpells[i].skillManacost > 1)
                {
                    // E.g. a cost of 3 shows "-2", while a cost of 1 shows "-1" unchanged.
                    textGeneratedSkillsMana[i].text = "-" + (generatedSpells[i].skillManacost - 1);
                }
                else
                {
                    textGeneratedSkillsMana[i].text = "-" + generatedSpells[i].skillManacost;
                }
            }
            else if (gameManager.playerClassId == 3) // Mana cost increased by one unit.
            {
                // E.g. a cost of 3 shows "-4".
                textGeneratedSkillsMana[i].text = "-" + (generatedSpells[i].skillManacost + 1);
            }
            else
            {
                textGeneratedSkillsMana[i].text = "-" + generatedSpells[i].skillManacost;
            }
        }
    }

    /// <summary>
    /// id selects a slot and must be within every slot array; the picked panel copies that slot's
    /// already formatted texts and sprites.
    /// </summary>
    public void ChooseOption(int id)
    {
        chosenSlotNumber = id;

        // Prime.
        pickedSkillImage.sprite = generatedSkillSprites[id].sprite;
        textPickedSkillMain.text = textGeneratedSkillsMain[id].text;
        textPickedSkillMana.text = textGeneratedSkillsMana[id].text;
        pickedSkillIconMain.sprite = generatedSkillsIconMain[id].sprite;
        textPickedSkillDescription.text = "<color=#36b2ff>" + Assets.SimpleLocalization.LocalizationManager.Localize(generatedSpells[id].skillName) + ": </color>" + Assets.SimpleLocalization.LocalizationManager.Localize(generatedSpells[id].skillDescription); // Description.
        // Line breaks from the localized name and description are stripped, so the only break is
        // the one added before the cooldown line.
        textPickedSkillDescription.text = textPickedSkillDescription.text.Replace("\r", string.Empty).Replace("\n", string.Empty);

        if (gameManager.playerClassId == 2)
        {
            // Class 2 shows the cooldown doubled, e.g. 3 becomes 6.
            textPickedSkillDescription.text = textPickedSkillDescription.text + "\n" + Assets.SimpleLocalization.LocalizationManager.Localize("spell_cooldown", generatedSpells[id].skillCooldown * 2);
        }
        else
        {
            textPickedSkillDescription.text = textPickedSkillDescription.text + "\n" + Assets.SimpleLocalization.LocalizationManager.Localize("spell_cooldown", generatedSpells[id].skillCooldown);
        }

        chosenSpellReferenceId = generatedSpells[id].skillReferenceID;

        // Selection highlight.
        for (int i = 0; i < generatedSpells.Length; i++)
        {
            // Every highlight is turned off before the chosen one is turned on, so exactly one
            // slot shows as selected.
            generatedSkillsSelectedHighlight[i].SetActive(false);
        }
        generatedSkillsSelectedHighlight[id].SetActive(true);
    }

    public void ApproveEnchantement()
    {
        // Passes the stored reference ID, so this works only after ChooseOption has run at least
        // once, as Prime ensures.
        inventoryItemInfoPopup.EnchantBySpellId(chosenSpellReferenceId);
    }
}
