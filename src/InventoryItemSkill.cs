/*
 * Runs one spell card in the player's hand. CreateSkillCard copies a template into the card,
 * scales damage and healing by spellpower, and adjusts cost and cooldown by player class. A click
 * goes through UseSkill, which sends the cast by type and subtype to effect methods that scan
 * cellsManager.allCells. SpendMana fires the per-cast side effects and charges mana.
 * skillCooldownCurrent holds the cooldown, with 0 meaning ready. isBlocked, isWaitingForTarget and
 * current mana together decide the sprite tint, status text and collider, which ResetCooldown and
 * the two mana UI methods recompute. Cards reach each other through otherSkillCards.
 */
using Assets.SimpleLocalization;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class InventoryItemSkill : MonoBehaviour
{
    /// <summary>
    /// Template the card is built from. When it is null, CreateSkillCard hides the whole card.
    /// </summary>
    public InventoryItemSkillScriptableObject referenceSkill;

    [Header ("Values: picked from reference skill.")]
    public string skillName;
    [Multiline]
    public string skillDescription;
    public int skillDamage;
    public int skillHealing;
    public int skillManacost;
    public int skillCooldown;
    /// <summary>
    /// Turns left before the card is usable again. 0 means ready, and most UI checks test for
    /// exactly 0.
    /// </summary>
    public int skillCooldownCurrent;
    /// <summary>
    /// CreateSkillCard casts the template's enum by numeric value, so member order here must match
    /// the template's type enum.
    /// </summary>
    public enum Type
    {
        Target,
        Healing,
        Reveal,
        AOE
    }
    public Type skillType;
    /// <summary>
    /// Also cast by numeric value from the template, so the order must line up with the template's
    /// subtype enum.
    /// </summary>
    public enum Subtype
    {
        Damage,
        Hex,
        Sleep,
        Health,
        Disarm,
        Cooldown,
        Valuables,
        Consumables,
        Traps,
        Enemies,
        Random,
        Exit
    }
    public Subtype skillSubtype;
    public Sprite skillSprite;
    public Sprite skillIconSprite;
    public int skillReferenceID;

    [Header ("References: set up in inspector.")]
    public SpriteRenderer cardSkillSprite;
    public TextMeshProUGUI textCardMana;
    public TextMeshProUGUI textCardMain;
    public SpriteRenderer cardSkillIconMain;
    public Sprite sourceAttackIcon;
    public Sprite sourceHealthIcon;
    public ParticleSystem VFXSelected;
    public SpriteRenderer cardSkillCooldownSprite;
    public TextMeshProUGUI textCardCooldown;
    public TextMeshProUGUI textCardStatus;
    public CellsManager cellsManager;
    /// <summary>
    /// Sibling cards that this card clears target selection on, puts on cooldown for SpellHandUse
    /// and resets for the Cooldown healing spell.
    /// </summary>
    public InventoryItemSkill[] otherSkillCards;
    public ClassSkill otherClassSkill;
    [Header ("Functionality section.")]
    public bool isWaitingForTarget;
    /// <summary>
    /// A blocked card keeps its skillCooldownCurrent but ignores Decrement and IncrementCooldown.
    /// Its collider stays off until ReleaseSkillBlock.
    /// </summary>
    public bool isBlocked;
    /// <summary>
    /// Consumed by SpendMana, which then rebuilds skillManacost from the template.
    /// </summary>
    public bool isNextCastFree;
    [Header ("Sprites for reveal skills.")]
    public Sprite sourceRevealEnemiesSprite;
    public Sprite sourceRevealGoldSprite;
    public Sprite sourceRevealGemsSprite;
    public Sprite sourceRevealSpellsSprite;
    public Sprite sourceRevealHealthSprite;
    public Sprite sourceRevealManaSprite;
    public Sprite sourceRevealTrapsSprite;
    public Sprite sourceRevealExitSprite;
    [Header ("Sprites for hex skills.")]
    public Sprite[] sourceHexSprites;
    public Sprite[] sourceJabbawackMightyEnemySprites;

    public void CreateSkillCard()
    {
        // Everything inside needs a template. A null template only reaches the deactivate branch
        // below, though ResetCooldown still runs either way.
        if (referenceSkill != null)
        {
            gameObject.SetActive(true);
            // Rebuilding a card clears a leftover block and free-cast flag from its previous
            // spell.
            isBlocked = false;
            isNextCastFree = false;
            skillName = referenceSkill.skillName;
            skillDescription = referenceSkill.skillDescription;
            // Spellpower is a percentage, and the cast to int truncates. With spellpower 150,
            // damage 10 gives 15 and damage 7 gives 10 (10.5 cut down).
            skillDamage = (int)(referenceSkill.skillDamage * cellsManager.playerSpellpower / 100f);
            skillHealing = (int)(referenceSkill.skillHealing * cellsManager.playerSpellpower / 100f);
            // Class 2 gets one mana off, but never below the template cost of 1. Costs 3→2, 2→1,
            // 1→1. Class 3 pays one extra: 3→4.
            if (cellsManager.gameManager.playerClassId == 2)
            {
                if (referenceSkill.skillManacost > 1)
                {
                    skillManacost = referenceSkill.skillManacost - 1;
                }
                else
                {
                    skillManacost = referenceSkill.skillManacost;
                }
            }
            else if (cellsManager.gameManager.playerClassId == 3)
            {
                skillManacost = referenceSkill.skillManacost + 1;
            }
            else
            {
                skillManacost = referenceSkill.skillManacost;
            }
            // Class 2's discount is paid for with double cooldown: 2→4. The tooltip methods show
            // the same doubled number.
            if (cellsManager.gameManager.playerClassId == 2)
            {
                skillCooldown = referenceSkill.skillCooldown * 2;
            }
            else
            {
                skillCooldown = referenceSkill.skillCooldown;
            }
            skillType = (InventoryItemSkill.Type)referenceSkill.skillType;
            skillSubtype = (InventoryItemSkill.Subtype)referenceSkill.skillSubtype;
            skillSprite = referenceSkill.skillSprite;
            skillReferenceID = referenceSkill.skillReferenceID;
            cardSkillSprite.sprite = skillSprite;
            textCardMana.text = "-" + skillManacost.ToString();
            // Resets the mana text to its normal cream colour, since SpendMana may have turned it
            // red for a cost-raising trap.
            textCardMana.color = new Color32(251, 243, 217, 255);
            // Fills the big number and icon: Target Damage and Health show skillDamage, Healing
            // Health shows skillHealing, AOE Damage and Random show skillDamage. The other
            // subtypes handled here show nothing. Combinations not listed keep whatever text and
            // icon the card had before.
            if (skillType == InventoryItemSkill.Type.Target)
            {
                if (skillSubtype == InventoryItemSkill.Subtype.Damage || skillSubtype == InventoryItemSkill.Subtype.Health)
                {
                    textCardMain.text = skillDamage.ToString();
                    cardSkillIconMain.sprite = sourceAttackIcon;
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Hex || skillSubtype == InventoryItemSkill.Subtype.Random || skillSubtype == InventoryItemSkill.Subtype.Sleep || skillSubtype == InventoryItemSkill.Subtype.Disarm)
                {
                    textCardMain.text = string.Empty;
                    cardSkillIconMain.sprite = null;
                }
            }
            if (skillType == InventoryItemSkill.Type.Healing)
            {
                if (skillSubtype == InventoryItemSkill.Subtype.Health)
                {
                    textCardMain.text = skillHealing.ToString();
                    cardSkillIconMain.sprite = sourceHealthIcon;
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Cooldown)
                {
                    textCardMain.text = string.Empty;
                    cardSkillIconMain.sprite = null;
                }
            }
            if (skillType == InventoryItemSkill.Type.Reveal)
            {
                textCardMain.text = string.Empty;
                cardSkillIconMain.sprite = null;
            }
            if (skillType == InventoryItemSkill.Type.AOE)
            {
                if (skillSubtype == InventoryItemSkill.Subtype.Damage || skillSubtype == InventoryItemSkill.Subtype.Random)
                {
                    textCardMain.text = skillDamage.ToString();
                    cardSkillIconMain.sprite = sourceAttackIcon;
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Sleep || skillSubtype == InventoryItemSkill.Subtype.Traps)
                {
                    textCardMain.text = string.Empty;
                    cardSkillIconMain.sprite = null;
                }
            }
        }
        if (referenceSkill == null)
        {
            gameObject.SetActive(false);
        }
        // Runs for both built and hidden cards, so a new card always starts ready and with the
        // tint that matches current mana.
        ResetCooldown();
    }

    /// <summary>
    /// Puts the card back in its usable state. The sprite colour and status text are left alone
    /// while a target is pending, so the green "need target" highlight survives, and while the card
    /// is blocked, which also keeps its collider off until ReleaseSkillBlock. The two mana UI
    /// calls then darken or brighten the card to match current mana.
    /// </summary>
    public void ResetCooldown()
    {
        skillCooldownCurrent = 0;
        cardSkillCooldownSprite.enabled = false;
        textCardCooldown.text = string.Empty;
        if (!isWaitingForTarget && !isBlocked)
        {
            cardSkillSprite.color = new Color32(255, 255, 255, 255);
            textCardStatus.text = string.Empty;
        }
        GetComponent<BoxCollider2D>().enabled = !isBlocked;
        ActivateNotEnoughManaUI();
        ReleaseNotEnoughManaUI();
    }

    /// <summary>
    /// Sets the cooldown directly to a given value rather than deriving it from skillCooldown. It
    /// applies no debuff, skips task progress and does not touch the status text.
    /// </summary>
    public void RestoreCooldown(int cooldown)
    {
        skillCooldownCurrent = cooldown;
        cardSkillCooldownSprite.enabled = true;
        cardSkillSprite.color = new Color32(49, 49, 49, 255);
        textCardCooldown.text = skillCooldownCurrent.ToString();
        GetComponent<BoxCollider2D>().enabled = false;
    }

    public void ActivateCooldown()
    {
        // Starts from the card's own cooldown. Each open SpellCooldownIncrease debuff replaces the
        // value with skillCooldown × effectValue. Base 3 with effectValue 2 gives 6. With two such
        // cells the last one in allCells wins; they don't compound.
        skillCooldownCurrent = skillCooldown;
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.SpellCooldownIncrease)
            {
                skillCooldownCurrent = skillCooldown * cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().effectValue;
            }
        }
        // An open SpellHandUse summon puts every other ready card that holds a spell on cooldown
        // too. Only cards at 0 are touched, so cards already cooling keep their remaining turns.
        // An empty slot is passed over: its cooldown stays 0, so it would be sent here again
        // without end. The nested ActivateCooldown calls also re-run this loop on their own hands
        // and count task progress for each card.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.SpellHandUse)
            {
                for (int k = 0; k < otherSkillCards.Length; k++)
                {
                    if (otherSkillCards[k].referenceSkill != null && otherSkillCards[k].skillCooldownCurrent == 0)
                    {
                        otherSkillCards[k].ActivateCooldown();
                    }
                }
            }
        }
        // Greys the card, shows the count and turns off the collider, so the card can't be clicked
        // until ResetCooldown turns it back on.
        cardSkillCooldownSprite.enabled = true;
        cardSkillSprite.color = new Color32(49, 49, 49, 255);
        textCardCooldown.text = skillCooldownCurrent.ToString();
        textCardStatus.text = string.Empty;
        GetComponent<BoxCollider2D>().enabled = false;
        // Stops the selection effect in case the card was armed as a Target spell.
        VFXSelected.Stop();
        // Tasks 23, 24 and 25 are advanced by one per card that enters cooldown, including spell
        // cards forced onto cooldown by SpellHandUse.
        cellsManager.tasksManager.IncrementTaskProgress(23, 1);
        cellsManager.tasksManager.IncrementTaskProgress(24, 1);
        cellsManager.tasksManager.IncrementTaskProgress(25, 1);
    }

    /// <summary>
    /// Counts down only unblocked cards that are cooling. Reaching 0, for example 1→0, runs
    /// ResetCooldown to make the card usable again.
    /// </summary>
    public void DecrementCooldown()
    {
        if (!isBlocked && skillCooldownCurrent != 0)
        {
            skillCooldownCurrent--;
            textCardCooldown.text = skillCooldownCurrent.ToString();
            if (skillCooldownCurrent == 0)
            {
                ResetCooldown();
            }
        }
    }

    /// <summary>
    /// Only lengthens a cooldown already running, so a ready card (0) is never pushed onto cooldown
    /// here. A blocked card is frozen too.
    /// </summary>
    public void IncrementCooldown()
    {
        if (!isBlocked && skillCooldownCurrent != 0)
        {
            skillCooldownCurrent++;
            textCardCooldown.text = skillCooldownCurrent.ToString();
        }
    }

    public void ActivateSkillBlock()
    {
        isBlocked = true;
        // Disarms any pending target choice on the siblings before this card goes dark.
        SendToRestOtherSkills();
        // The cooldown count is hidden but kept in skillCooldownCurrent, so ReleaseSkillBlock can
        // show it again.
        cardSkillCooldownSprite.enabled = false;
        cardSkillSprite.color = new Color32(49, 49, 49, 255);
        textCardStatus.text = LocalizationManager.Localize("gameplay_spell_blocked");
        textCardCooldown.text = string.Empty;
        GetComponent<BoxCollider2D>().enabled = false;
        VFXSelected.Stop();
    }

    public void ReleaseSkillBlock()
    {
        isBlocked = false;
        // Ready cards go through ResetCooldown. Cards still cooling get their grey tint and count
        // back, and their collider stays off.
        if (skillCooldownCurrent == 0)
        {
            ResetCooldown();
        }
        if (skillCooldownCurrent != 0)
        {
            cardSkillCooldownSprite.enabled = true;
            cardSkillSprite.color = new Color32(49, 49, 49, 255);
            textCardStatus.text = string.Empty;
            textCardCooldown.text = skillCooldownCurrent.ToString();
            GetComponent<BoxCollider2D>().enabled = false;
        }
        // Refreshes the low-mana tint. For a card still cooling, both calls do nothing because
        // they require a cooldown of 0.
        ActivateNotEnoughManaUI();
        ReleaseNotEnoughManaUI();
    }

    public void ActivateNotEnoughManaUI()
    {
        // Applies only to an unblocked, ready card that costs more than current mana. Unlike the
        // release method it does not check isWaitingForTarget.
        if (!isBlocked && skillManacost > cellsManager.playerManaCurrent && skillCooldownCurrent == 0)
        {
            cardSkillSprite.color = new Color32(49, 49, 49, 255);
            textCardStatus.text = LocalizationManager.Localize("gameplay_spell_lowmana");
            VFXSelected.Stop();
        }
    }

    public void ReleaseNotEnoughManaUI()
    {
        // The exact opposite condition on cost, so for an unblocked, ready card that is not armed,
        // calling both methods in order leaves exactly one of the two looks.
        if (!isBlocked && skillManacost <= cellsManager.playerManaCurrent && skillCooldownCurrent == 0 && !isWaitingForTarget)
        {
            cardSkillSprite.color = new Color32(255, 255, 255, 255);
            textCardStatus.text = string.Empty;
        }
    }

    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    /// <summary>
    /// Builds the tooltip while the card is held. Line breaks are removed from the localized name
    /// and description, so the cooldown line is the only break. Class 2 shows the template cooldown
    /// doubled, as CreateSkillCard sets it.
    /// </summary>
    private void OnMouseDrag()
    {
        string showRowText = "<color=#36b2ff>" + LocalizationManager.Localize(skillName) + ": </color>" + LocalizationManager.Localize(skillDescription);
        showRowText = showRowText.Replace("\r", string.Empty).Replace("\n", string.Empty);

        if (cellsManager.gameManager.playerClassId == 2)
        {
            showRowText = showRowText + "\n" + LocalizationManager.Localize("spell_cooldown", referenceSkill.skillCooldown * 2);
        }
        else
        {
            showRowText = showRowText + "\n" + LocalizationManager.Localize("spell_cooldown", referenceSkill.skillCooldown);
        }

        cellsManager.ShowTooltip("spell_header", showRowText, true, transform.position);
    }

    /// <summary>
    /// Same text as the drag tooltip, for callers that want it shown without a drag.
    /// </summary>
    public void ShowExtraTooltip()
    {
        string showRowText = "<color=#36b2ff>" + LocalizationManager.Localize(skillName) + ": </color>" + LocalizationManager.Localize(skillDescription);
        showRowText = showRowText.Replace("\r", string.Empty).Replace("\n", string.Empty);

        if (cellsManager.gameManager.playerClassId == 2)
        {
            showRowText = showRowText + "\n" + LocalizationManager.Localize("spell_cooldown", referenceSkill.skillCooldown * 2);
        }
        else
        {
            showRowText = showRowText + "\n" + LocalizationManager.Localize("spell_cooldown", referenceSkill.skillCooldown);
        }

        cellsManager.ShowTooltip("spell_header", showRowText, true, transform.position);
    }

    private void OnMouseUpAsButton()
    {
        // A press held longer than 0.3 counts as a tooltip look, not a cast, so the spell is not
        // used.
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
            return;
        }
        cellsManager.HideTooltip();
        UseSkill();
        // Runs after UseSkill, so a just-armed Target spell is the only pending one among this
        // card's siblings.
        SendToRestOtherSkills();
    }

    public void UseSkill()
    {
        if (skillManacost > cellsManager.playerManaCurrent)
        {
            
        }
        // Mana is checked against the current cost, which may include trap penalties added by
        // SpendMana.
        if (skillManacost <= cellsManager.playerManaCurrent)
        {
            // Target spells only toggle the armed state here. No cooldown starts and no mana is
            // spent on this path.
            if (skillType == InventoryItemSkill.Type.Target)
            {
                AwakeTargetSkill();
            }
            if (skillType == InventoryItemSkill.Type.Healing)
            {
                if (skillSubtype == InventoryItemSkill.Subtype.Health)
                {
                    UseHealingHealthSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Cooldown)
                {
                    UseHealingCooldownSkill();
                }
                // Healing and Reveal apply the effect first, then start the cooldown and charge
                // mana. For the Cooldown subtype this order means the caster's own cooldown starts
                // after its siblings are reset.
                ActivateCooldown();
                SpendMana();
            }
            if (skillType == InventoryItemSkill.Type.Reveal)
            {
                if (skillSubtype == InventoryItemSkill.Subtype.Enemies)
                {
                    UseRevealEnemiesSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Valuables)
                {
                    UseRevealValuablesSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Consumables)
                {
                    UseRevealConsumablesSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Traps)
                {
                    UseRevealTrapsSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Exit)
                {
                    UseRevealExitSkill();
                }
                ActivateCooldown();
                SpendMana();
            }
            if (skillType == InventoryItemSkill.Type.AOE)
            {
                // AOE pays first. SpendMana's Arcane and Fanatic triggers therefore act before the
                // damage lands: an Arcane enemy gains its HP before the AOE hits.
                ActivateCooldown();
                SpendMana();
                if (skillSubtype == InventoryItemSkill.Subtype.Random)
                {
                    UseAOERandomSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Sleep)
                {
                    UseAOESleepSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Damage)
                {
                    UseAOEDamageSkill();
                }
                if (skillSubtype == InventoryItemSkill.Subtype.Traps)
                {
                    UseAOETrapsSkill();
                }
            }
        }
    }

    /// <summary>
    /// Each open damagePerSkill trap costs the player its penalty in HP per cast. Several traps
    /// each hit separately, with their own sound and effect.
    /// </summary>
    public void TriggerDamagePerSkillTrap()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Trap && cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.damagePerSkill)
            {
                cellsManager.soundManager.PlaySFX(65);
                cellsManager.vfxManager.PlayOneShotVFX(transform.position, 29);
                cellsManager.DecrementPlayerHP(cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue);
            }
        }
        if (skillType == InventoryItemSkill.Type.AOE || skillType == InventoryItemSkill.Type.Healing || skillType == InventoryItemSkill.Type.Reveal)
        {
            cellsManager.Lose();
        }
    }

    /// <summary>
    /// Each cast raises the ATK of every open Fanatic enemy by its fanaticValue and refreshes its
    /// display.
    /// </summary>
    public void TriggerEnemyFanaticAbility()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isFanatic)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK += cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().fanaticValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
    }

    public void TriggerEnemyArcaneAbility()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // Enemies at 0 HP are skipped, so a cast never brings a dead Arcane enemy back.
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isArcane && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP != 0)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP += cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().arcaneValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
    }

    /// <summary>
    /// Called from SpendMana for class 0: the spell's mana cost is also taken from HP.
    /// </summary>
    public void TriggerWarriorClassPassive()
    {
        cellsManager.DecrementPlayerHP(skillManacost);
        if (skillType == InventoryItemSkill.Type.AOE || skillType == InventoryItemSkill.Type.Healing || skillType == InventoryItemSkill.Type.Reveal)
        {
            cellsManager.Lose();
        }
    }

    public void SpendMana()
    {
        // The side effects run before mana is deducted and use the same skillManacost that is
        // charged next.
        TriggerDamagePerSkillTrap();
        TriggerEnemyFanaticAbility();
        TriggerEnemyArcaneAbility();
        if (cellsManager.gameManager.playerClassId == 0)
        {
            TriggerWarriorClassPassive();
        }
        // Charges skillManacost as it stands at this point, before the free-cast rebuild below
        // changes it.
        cellsManager.DecrementPlayerMP(skillManacost);
        cellsManager.UpdateAdventureUI();
        // A free cast is used up by this cast. The cost is rebuilt from the template with the
        // class 2 discount or the class 3 surcharge, as CreateSkillCard sets it.
        if (isNextCastFree)
        {
            isNextCastFree = false;
            if (referenceSkill != null)
            {
                if (cellsManager.gameManager.playerClassId == 2)
                {
                    if (referenceSkill.skillManacost > 1)
                    {
                        skillManacost = referenceSkill.skillManacost - 1;
                    }
                    else
                    {
                        skillManacost = referenceSkill.skillManacost;
                    }
                }
                else if (cellsManager.gameManager.playerClassId == 3)
                {
                    skillManacost = referenceSkill.skillManacost + 1;
                }
                else
                {
                    skillManacost = referenceSkill.skillManacost;
                }
                textCardMana.text = "-" + skillManacost.ToString();
                textCardMana.color = new Color32(251, 243, 217, 255);
                ActivateNotEnoughManaUI();
                ReleaseNotEnoughManaUI();
            }
            // Each open skillsManacostIncrease trap adds its penalty to the rebuilt cost and turns
            // the mana text red. Two traps of 1 on a cost of 3 give 5. This only runs when a free
            // cast was just consumed.
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Trap && cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.skillsManacostIncrease)
                {
                    skillManacost = skillManacost + cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue;
                    textCardMana.text = "-" + skillManacost.ToString();
                    textCardMana.color = new Color32(255, 24, 0, 255);
                    ActivateNotEnoughManaUI();
                }
            }
        }
    }       

    public void AwakeTargetSkill()
    {
        // A toggle: clicking an armed Target card again disarms it and drops the green highlight.
        isWaitingForTarget = !isWaitingForTarget;
        if (isWaitingForTarget == true)
        {
            cardSkillSprite.color = new Color32(36, 255, 0, 255);
            textCardStatus.text = LocalizationManager.Localize("gameplay_spell_needtarget");
            cellsManager.soundManager.PlaySFX(35);
            VFXSelected.Play();
        }
        if (isWaitingForTarget == false)
        {
            cardSkillSprite.color = Color.white;
            textCardStatus.text = string.Empty;
            VFXSelected.Stop();
        }
    }

    public void SendToRestOtherSkills()
    {
        for (int i = 0; i < otherSkillCards.Length; i++)
        {
            // The flag is cleared before the test, so other cards only go back to white if they
            // are ready, unblocked and affordable. Grey, blocked and low-mana looks are kept.
            otherSkillCards[i].isWaitingForTarget = false;
            if (otherSkillCards[i].skillCooldownCurrent == 0 && !otherSkillCards[i].isBlocked && otherSkillCards[i].skillManacost <= cellsManager.playerManaCurrent && !otherSkillCards[i].isWaitingForTarget)
            {
                otherSkillCards[i].cardSkillSprite.color = Color.white;
                otherSkillCards[i].textCardStatus.text = string.Empty;
                otherSkillCards[i].VFXSelected.Stop();
            }
        }
        // Only class 5 has a class skill to disarm along with the spell cards.
        if (cellsManager.gameManager.playerClassId == 5)
        {
            otherClassSkill.isWaitingForTarget = false;
            if (otherClassSkill.skillCooldownCurrent == 0 && !otherClassSkill.isWaitingForTarget)
            {
                otherClassSkill.cardSkillSprite.color = Color.white;
                otherClassSkill.textCardStatus.text = string.Empty;
                otherClassSkill.VFXSelected.Stop();
            }
        }
    }

    public void UseHealingHealthSkill()
    {
        cellsManager.RestorePlayerHP(skillHealing, 20, 28, 0);
    }

    public void UseHealingCooldownSkill()
    {
        cellsManager.soundManager.PlaySFX(42);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0f, 4.85f, 0f), 21);
        // Resets every other card's cooldown; a blocked one stays blocked. The caster's own
        // cooldown is set afterwards by UseSkill, so it stays on cooldown.
        for (int i = 0; i < otherSkillCards.Length; i++)
        {
            otherSkillCards[i].ResetCooldown();
        }
    }

    public void UseRevealEnemiesSkill()
    {
        cellsManager.soundManager.PlaySFX(43);
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // Reveal spells only tag closed cells with an icon. They don't open them, and open
            // cells are skipped.
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && !cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealEnemiesSprite;
                cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 0);
            }
        }
    }

    /// <summary>
    /// Coins, gems and spell cells each get their own icon but share the same pool effect.
    /// </summary>
    public void UseRevealValuablesSkill()
    {
        cellsManager.soundManager.PlaySFX(44);
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Coins && !cellsManager.allCells[i].isOpen)
            {
				cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealGoldSprite;
                cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 1);
            }
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Gems && !cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealGemsSprite;
                cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 1);
            }
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Skill && !cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealSpellsSprite;
                cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 1);
            }
        }
    }

    public void UseRevealConsumablesSkill()
    {
        cellsManager.soundManager.PlaySFX(45);
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // Health and mana pickups get separate icons and the same pool effect.
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Health && !cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealHealthSprite;
                cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 4);
            }
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Mana && !cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealManaSprite;
                cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 4);
            }
        }
    }

    public void UseRevealTrapsSkill()
    {
        cellsManager.soundManager.PlaySFX(46);
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap && !cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealTrapsSprite;
                cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 2);
            }
        }
    }

    /// <summary>
    /// Uses a one-shot effect per closed exit cell instead of the pooled effect the other reveals
    /// use.
    /// </summary>
    public void UseRevealExitSkill()
    {
        cellsManager.soundManager.PlaySFX(51);
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Exit && !cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealExitSprite;
                cellsManager.vfxManager.PlayOneShotVFX(cellsManager.allCells[i].transform.position, 24);
            }
        }
    }

    public void UseAOERandomSkill()
    {
        cellsManager.soundManager.PlaySFX(47);
        // Shakes the camera, then moves it back to local (0, 0, -10) so the shake leaves no
        // offset.
        Sequence seqAttack = DOTween.Sequence();
        seqAttack.Append(Camera.main.DOShakePosition(1f, 0.15f, 10, 90f, true));
        seqAttack.Append(Camera.main.transform.DOLocalMove(new Vector3(0f, 0f, -10f), 1f));
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].isOpen)
            {
                // Random.Range with ints excludes the upper bound, so the roll is 1–100. 51 and
                // above is 50 of 100 values, an even chance that each open enemy takes the damage
                // and wakes.
                int randomDice = Random.Range(1, 101);
                if (randomDice >= 51)
                {
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().DecrementHealth(skillDamage);
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().WakeUp();
                    cellsManager.vfxManager.PlayPoolVFX(cellsManager.allCells[i].transform.position, 3);
                }
                if (randomDice < 51)
                {
                }
            }
        }
    }

    public void UseAOESleepSkill()
    {
        cellsManager.soundManager.PlaySFX(48);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0f, -4.15f, 0f), 22);
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // Only open enemies are put to sleep. Hidden ones are not affected.
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().Sleep();
            }
        }
    }

    public void UseAOEDamageSkill()
    {
        cellsManager.soundManager.PlaySFX(49);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0f, -4.25f, 0f), 23);
        Sequence seqAttack = DOTween.Sequence();
        seqAttack.Append(Camera.main.DOShakePosition(1f, 0.25f, 10, 90f, true));
        seqAttack.Append(Camera.main.transform.DOLocalMove(new Vector3(0f, 0f, -10f), 1f));
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].isOpen)
            {
                // Every open enemy takes the full skillDamage and is woken, so sleeping enemies
                // lose their sleep when hit.
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().DecrementHealth(skillDamage);
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().WakeUp();
            }
        }
    }

    public void UseAOETrapsSkill()
    {
        cellsManager.soundManager.PlaySFX(50);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0f, -4.25f, 0f), 30);
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // Each open trap is deactivated and adds one to tasks 29, 30 and 31.
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap && cellsManager.allCells[i].isOpen)
            {
                cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().DeactivateTrap();
                cellsManager.tasksManager.IncrementTaskProgress(29, 1);
                cellsManager.tasksManager.IncrementTaskProgress(30, 1);
                cellsManager.tasksManager.IncrementTaskProgress(31, 1);
            }
        }
        // Afterwards every card's low-mana look is recomputed against current mana, which this
        // cast has already lowered.
        for (int i = 0; i < cellsManager.allSkillCards.Length; i++)
        {
            cellsManager.allSkillCards[i].ActivateNotEnoughManaUI();
            cellsManager.allSkillCards[i].ReleaseNotEnoughManaUI();
        }
    }
}
