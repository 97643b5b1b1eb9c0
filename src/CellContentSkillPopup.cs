/*
 * Lets the player place a skill picked up from a board cell into one of the hand slots, and shows
 * that skill next to the current hand. Prime fills the popup from the picked skill and the slots.
 * ChooseSlot marks the target slot, and Approve writes the skill into it, removes the cell content
 * and applies penalties from open trap cells. Prime stores pickedSkill, lastCellContentSkill and
 * the default chosenSlotNumber, and Approve reads them, so Prime must run before Approve. Player
 * class ids 2 and 3 change the mana and cooldown figures shown, and the tooltip's visibility
 * follows a flag kept on gameManager.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

using Assets.SimpleLocalization;
using Lofelt.NiceVibrations;
using GameAnalyticsSDK;


public class CellContentSkillPopup : MonoBehaviour
{
    /// <summary>
    /// Hand slots; index i here matches index i in handSkills, handSkillsIconMain,
    /// textHandSkillsMain, textHandSkillsMana and handSkillsSelected, so those arrays need at least
    /// as many entries.
    /// </summary>
    public InventoryItemSkill[] allSkills;

    public InventoryItemSkillScriptableObject pickedSkill;
    /// <summary>
    /// Index into allSkills that Approve writes to; ChooseSlot sets it.
    /// </summary>
    public int chosenSlotNumber;
    public CellContentSkill lastCellContentSkill;

    public GameObject[] handSkills;
    public SpriteRenderer[] handSkillsIconMain;
    public TextMeshProUGUI[] textHandSkillsMain;
    public TextMeshProUGUI[] textHandSkillsMana;
    public GameObject[] handSkillsSelected;

    public Image pickedSkillImage;
    public TextMeshProUGUI textPickedSkillMain;
    public TextMeshProUGUI textPickedSkillMana;
    public TextMeshProUGUI textPickedSkillDescription;
    public SpriteRenderer pickedSkillIconMain;

    public Sprite sourceAttackIcon;
    public Sprite sourceHealthIcon;

    public CellsManager cellsManager;
    public GameManager gameManager;

    public Cell[] allCells;

    public GameObject tooltip;
    public GameObject tooltipHighlight;



    /// <summary>
    /// Opens the popup, calls SendToRestOtherSkills on every slot and refreshes the tooltip state.
    /// The settings button stays hidden until ClosePopup shows it again.
    /// </summary>
    public void OpenPopup()
    {
        gameObject.SetActive(true);

        for (int i = 0; i < allSkills.Length; i++)
        {
            allSkills[i].SendToRestOtherSkills();
        }

        ShowTooltip();

        cellsManager.settingsPopupLite.HideSettingsButton();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);

        cellsManager.settingsPopupLite.ShowSettingsButton();
    }

    /// <summary>
    /// Slot 0 is selected first and then replaced by the first empty slot. If every slot holds a
    /// skill, slot 0 stays selected, so Approve would overwrite it unless the player picks another.
    /// </summary>
    public void Prime(InventoryItemSkillScriptableObject skillReference, CellContentSkill cellContentSkillReference)
    {
        ChooseSlot(0);

        for (int i = 0; i < allSkills.Length; i++)
        {
            if (allSkills[i].referenceSkill == null)
            {
                ChooseSlot(i);
                break;
            }
        }


        pickedSkill = skillReference;
        lastCellContentSkill = cellContentSkillReference;

        pickedSkillImage.sprite = skillReference.skillSprite;



        // Class 2 shows one less mana unless the cost is 1 or lower: cost 3 shows "-2", cost 1
        // shows "-1". Class 3 shows one more: cost 3 shows "-4". Other classes show the raw cost.
        if (gameManager.playerClassId == 2)
        {
            if (skillReference.skillManacost > 1)
            {
                textPickedSkillMana.text = "-" + (skillReference.skillManacost - 1).ToString();
            }
            else
            {
                textPickedSkillMana.text = "-" + skillReference.skillManacost.ToString();
            }
        }
        else if (gameManager.playerClassId == 3)
        {
            textPickedSkillMana.text = "-" + (skillReference.skillManacost + 1).ToString();
        }
        else
        {
            textPickedSkillMana.text = "-" + skillReference.skillManacost.ToString();
        }

        textPickedSkillDescription.text = "<color=#36b2ff>" + LocalizationManager.Localize(skillReference.skillName) + ": </color>" +
            LocalizationManager.Localize(skillReference.skillDescription);
        // Line breaks are stripped from the name and description so they form one line before the
        // cooldown line is appended.
        textPickedSkillDescription.text = textPickedSkillDescription.text.Replace("\r", string.Empty).Replace("\n", string.Empty);

        // Class 2 shows a doubled cooldown, for example 3 becomes 6.
        if (gameManager.playerClassId == 2)
        {
            textPickedSkillDescription.text = textPickedSkillDescription.text + "\n" +
                LocalizationManager.Localize("spell_cooldown", skillReference.skillCooldown * 2);
        }
        else
        {
            textPickedSkillDescription.text = textPickedSkillDescription.text + "\n" +
                LocalizationManager.Localize("spell_cooldown", skillReference.skillCooldown);
        }



        // The main number is the base value scaled by spellpower as a percent and truncated:
        // damage 25 at spellpower 150 gives 25*150/100 = 37.5, shown as 37. A Target skill with
        // Health subtype still uses skillDamage and the attack icon. Type and subtype pairs not
        // listed below leave the text and icon from the previous Prime call.
        if (skillReference.skillType == InventoryItemSkillScriptableObject.Type.Target)
        {
            if (skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Damage ||
                skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Health)
            {
                textPickedSkillMain.text = ((int)(skillReference.skillDamage * cellsManager.playerSpellpower / 100.0f)).ToString();
                pickedSkillIconMain.sprite = sourceAttackIcon;
            }
            if (skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Hex ||
                skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Random ||
                skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Sleep ||
                skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Disarm)
            {
                textPickedSkillMain.text = null;
                pickedSkillIconMain.sprite = null;
            }
        }
        // Healing skills scale skillHealing the same way and show the health icon.
        if (skillReference.skillType == InventoryItemSkillScriptableObject.Type.Healing)
        {
            if (skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Health)
            {
                textPickedSkillMain.text = ((int)(skillReference.skillHealing * cellsManager.playerSpellpower / 100.0f)).ToString();
                pickedSkillIconMain.sprite = sourceHealthIcon;
            }
            if (skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Cooldown)
            {
                textPickedSkillMain.text = null;
                pickedSkillIconMain.sprite = null;
            }
        }

        if (skillReference.skillType == InventoryItemSkillScriptableObject.Type.Reveal)
        {
            textPickedSkillMain.text = null;
            pickedSkillIconMain.sprite = null;
        }

        // AOE skills with Random subtype also show scaled damage, unlike Target skills with Random
        // subtype, which show nothing.
        if (skillReference.skillType == InventoryItemSkillScriptableObject.Type.AOE)
        {
            if (skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Damage || 
                skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Random)
            {
                textPickedSkillMain.text = ((int)(skillReference.skillDamage * cellsManager.playerSpellpower / 100.0f)).ToString();
                pickedSkillIconMain.sprite = sourceAttackIcon;
            }
            if (skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Sleep ||
                skillReference.skillSubtype == InventoryItemSkillScriptableObject.Subtype.Traps)
            {
                textPickedSkillMain.text = null;
                pickedSkillIconMain.sprite = null;
            }
        }




        // Mirrors the hand: each filled slot copies its sprite, icon and main text from its card.
        // Mana is recomputed from referenceSkill with the class rules above, and empty slots are
        // hidden.
        for (int i = 0; i < allSkills.Length; i++)
        {
            if (allSkills[i].referenceSkill != null)
            {
                handSkills[i].SetActive(true);
                handSkills[i].GetComponent<Image>().sprite = allSkills[i].skillSprite;

                handSkillsIconMain[i].sprite = allSkills[i].cardSkillIconMain.sprite;
                textHandSkillsMain[i].text = allSkills[i].textCardMain.text;

                
                if (gameManager.playerClassId == 2)
                {
                    if (allSkills[i].referenceSkill.skillManacost > 1)
                    {
                        textHandSkillsMana[i].text = "-" + (allSkills[i].referenceSkill.skillManacost - 1).ToString();
                    }
                    else
                    {
                        textHandSkillsMana[i].text = "-" + allSkills[i].referenceSkill.skillManacost.ToString();
                    }
                }
                else if (gameManager.playerClassId == 3)
                {
                    textHandSkillsMana[i].text = "-" + (allSkills[i].referenceSkill.skillManacost + 1).ToString();
                }
                else
                {
                    textHandSkillsMana[i].text = "-" + allSkills[i].referenceSkill.skillManacost.ToString();
                }             
            }
            if (allSkills[i].referenceSkill == null)
            {
                handSkills[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears every highlight and then lights only the chosen one. number must be a valid index
    /// into handSkillsSelected and allSkills.
    /// </summary>
    public void ChooseSlot(int number)
    {
        chosenSlotNumber = number;
        for (int i = 0; i < handSkillsSelected.Length; i++)
        {
            handSkillsSelected[i].SetActive(false);
        }
        handSkillsSelected[number].SetActive(true);
    }

    /// <summary>
    /// Puts the primed skill into the chosen slot, rebuilds that card and removes the skill from
    /// the cell it came from.
    /// </summary>
    public void Approve()
    {
        allSkills[chosenSlotNumber].referenceSkill = pickedSkill;
        allSkills[chosenSlotNumber].CreateSkillCard();

        lastCellContentSkill.RemoveCellContentSkill();




        //proverka na lovushku

        for (int i = 0; i < allCells.Length; i++)
        {
            if (allCells[i].isOpen)
            {
                if (allCells[i].cellContentType == Cell.contentType.Trap)
                {
                    if (allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.skillsManacostIncrease)
                    {
                        // Each open manacost trap adds its penalty again, so two open traps with
                        // penalty 1 raise a cost of 3 to 5. The label then shows this raw cost,
                        // without the class adjustments used above, in red, and the
                        // not-enough-mana state is switched on.
                        allSkills[chosenSlotNumber].skillManacost = allSkills[chosenSlotNumber].skillManacost + allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue;
                        allSkills[chosenSlotNumber].textCardMana.text = "-" + allSkills[chosenSlotNumber].skillManacost.ToString();
                        allSkills[chosenSlotNumber].textCardMana.color = new Color32(255, 24, 0, 255);
                        allSkills[chosenSlotNumber].ActivateNotEnoughManaUI();
                    }
                }
            }

        }

        // A second pass handles block traps. ActivateSkillBlock is called once for each open block
        // trap, so several such traps call it several times on the same slot.
        for (int i = 0; i < allCells.Length; i++)
        {
            if (allCells[i].isOpen)
            {
                if (allCells[i].cellContentType == Cell.contentType.Trap)
                {
                    if (allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.skillsUseBlock)
                    {
                        allSkills[chosenSlotNumber].ActivateSkillBlock();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both tooltip objects follow gameManager.isSpellTooltipOpen together.
    /// </summary>
    public void ShowTooltip()
    {
        if (gameManager.isSpellTooltipOpen == true)
        {
            tooltip.SetActive(true);
            tooltipHighlight.SetActive(true);
        }
        else
        {
            tooltip.SetActive(false);
            tooltipHighlight.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the shared flag, calls SaveData and then refreshes the tooltip, so the new state is
    /// shown right away.
    /// </summary>
    public void ToggleOnOffTooltip()
    {
        gameManager.isSpellTooltipOpen = !gameManager.isSpellTooltipOpen;

        gameManager.SaveData();

        ShowTooltip();
    }
}
