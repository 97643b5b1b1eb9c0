/*
 * Drives one trap on a board cell: it applies a penalty when the trap opens, lets the player
 * disarm it by tapping and paying mana, and undoes the penalty on disarm. ActivateTrap and
 * DeactivateTrap dispatch on trapType to one matching method each, and every Deactivate method
 * ends in RemoveCellContentTrap, which empties the parent cell and hides this object. Penalties
 * are written directly into cellsManager, the enemy and health contents of its cells, and
 * skillCards. Three Deactivate methods then re-run their Activate method for each open trap of
 * that type still found, so stacked traps keep their effect.
 */
using UnityEngine;
using TMPro;
using Assets.SimpleLocalization;
using DG.Tweening;

public class CellContentTrap : MonoBehaviour
{

    public string trapName;
    /// <summary>
    /// The description becomes the tooltip body while the trap is held down.
    /// </summary>
    [Multiline]
    public string trapDescription;
    public Sprite trapCellContentSprite;
    /// <summary>
    /// Optional particle effect bound to this trap; it is destroyed on removal when set.
    /// </summary>
    public ParticleSystem currentParticleSystem;


    /// <summary>
    /// Has the same members in the same order as CellContentTrapScriptableObject.Type.
    /// </summary>
    public enum Type { enemyAttackIncrease, damagePerMove, skillsUseBlock,
        enemyHealthIncrease, skillsManacostIncrease, enemyAttackAssist,
        attackEnemyMiss, spoilHealthConsumables, decreasePlayerAttack,
        damagePerSkill};

    public Type trapType;

    /// <summary>
    /// The amount each trap kind adds or subtracts: enemy ATK or HP, skill mana cost, player
    /// attack, or HP per move.
    /// </summary>
    public int trapPenaltyValue;
    /// <summary>
    /// Disarming succeeds when this cost is at most the player's current mana.
    /// </summary>
    public int trapManacost;

    public CellsManager cellsManager;
    public Cell parentCell;

    public SpriteRenderer trapSpriteRenderer;

    public TextMeshProUGUI textTrapManacost;

    /// <summary>
    /// Cards that the skill traps block, reprice and refresh after a disarm.
    /// </summary>
    public InventoryItemSkill[] skillCards;

    /// <summary>
    /// The checks are separate ifs, but trapType holds one value, so only one branch runs. Three
    /// kinds play their sound and VFX here rather than in their own Activate method, which keeps
    /// their re-application inside the Deactivate methods silent.
    /// </summary>
    public void ActivateTrap()
    {
        if (trapType == Type.damagePerMove)
        {
            ActivateDamagePerMoveTrap();
        }

        if (trapType == Type.enemyAttackIncrease)
        {
            ActivateEnemyAttackIncreaseTrap();
        }

        if (trapType == Type.skillsUseBlock)
        {
            ActivateSkillsUseBlockTrap();
            cellsManager.soundManager.PlaySFX(57); //sound effect

            cellsManager.vfxManager.CreateCustomTrapVFX(this, 4);

        }

        if (trapType == Type.enemyHealthIncrease)
        {
            ActivateEnemyHealthIncreaseTrap();
        }

        if (trapType == Type.skillsManacostIncrease)
        {
            ActivateSkillsManacostIncreaseTrap();
        }

        if (trapType == Type.enemyAttackAssist)
        {
            ActivateEnemyAttackAssistTrap();
        }

        if (trapType == Type.attackEnemyMiss)
        {
            ActivateAttackEnemyMissTrap();
        }

        if (trapType == Type.spoilHealthConsumables)
        {
            ActivateSpoilHealthConsumablesTrap();
            cellsManager.soundManager.PlaySFX(62); //sound effect

            cellsManager.vfxManager.CreateCustomTrapVFX(this, 8);
        }

        if (trapType == Type.decreasePlayerAttack)
        {
            ActivateDecreasePlayerAttackTrap();
            cellsManager.soundManager.PlaySFX(63); //sound effect

            cellsManager.vfxManager.CreateCustomTrapVFX(this, 9);
        }

        if (trapType == Type.damagePerSkill)
        {
            ActivateDamagePerSkillTrap();
        }


    }

    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    private void OnMouseDrag()
    {
        // Runs on every frame of a drag, with the tooltip anchored at the trap's position.
        cellsManager.ShowTooltip("trap_header", trapDescription, transform.position);
    }


    void OnMouseUpAsButton()
    {
        // A press whose dragTime is above 0.3 counts as a camera pan, not a tap, so it only closes
        // the tooltip and never disarms.
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            TryToDeactivateTrap();
        }
    }

    public void TryToDeactivateTrap()
    {
        // The flag is set by a board-wide scan of open cells; the single-line if that follows has
        // no braces, so only the assignment is conditional.
        bool doYouHaveAnTrapArea = false;
        //at first check if you don't have an Area trap
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // One open Debuff/Traps area effect anywhere on the board blocks every disarm.
            // Further matches change nothing.
            if ((cellsManager.allCells[i].isOpen) && (cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect) && (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff) && (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.Traps))

            {
                doYouHaveAnTrapArea = true;
            }
        }

        // When blocked, mana is neither checked nor spent; the next two branches both require no
        // trap area, so exactly one of the three outcomes happens.
        if (doYouHaveAnTrapArea)
        {
            cellsManager.soundManager.PlaySFX(32); //button error
            cellsManager.ShowCombatText(LocalizationManager.Localize("gameplay_spell_blocked"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
            PlayCardShakeAnimation();
        }


        // Not enough mana gives error feedback only and leaves everything unchanged.
        if ((trapManacost > cellsManager.playerManaCurrent) && !doYouHaveAnTrapArea)
        {
            cellsManager.soundManager.PlaySFX(32); //button error
            cellsManager.ShowCombatText(LocalizationManager.Localize("gameplay_spell_lowmana"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
            PlayCardShakeAnimation();
        }

        // Equal mana is enough: a cost of 3 with 3 mana disarms the trap and leaves 0.
        if ((trapManacost <= cellsManager.playerManaCurrent) && !doYouHaveAnTrapArea)
        {
            SpendMana(trapManacost);

            cellsManager.soundManager.PlaySFX(34); //take a score

            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 13);

            cellsManager.cursorManager.ResetCursor();

                // Cards are reset before DeactivateTrap changes their costs or blocks; their
                // not-enough-mana state is rebuilt afterwards, against the mana that is left.
                for (int i = 0; i < skillCards.Length; i++)
                {
                    skillCards[i].SendToRestOtherSkills();
                }

                DeactivateTrap();

                // Each successful disarm advances three task counters by one.
                cellsManager.tasksManager.IncrementTaskProgress(29, 1);
                cellsManager.tasksManager.IncrementTaskProgress(30, 1);
                cellsManager.tasksManager.IncrementTaskProgress(31, 1);

                for (int i = 0; i < skillCards.Length; i++)
                {
                    skillCards[i].ReleaseNotEnoughManaUI();
                    skillCards[i].ActivateNotEnoughManaUI();
                }
 

                
        }

    }


    public void DeactivateTrap()
    {
        if (trapType == Type.damagePerMove)
        {
            DeactivateDamagePerMoveTrap();
        }

        if (trapType == Type.enemyAttackIncrease)
        {
            DeactivateEnemyAttackIncreaseTrap();
        }

        if (trapType == Type.skillsUseBlock)
        {
            DeactivateSkillsUseBlockTrap();
       
        }

        if (trapType == Type.enemyHealthIncrease)
        {
            DeactivateEnemyHealthIncreaseTrap();
        }

        if (trapType == Type.skillsManacostIncrease)
        {
            DeactivateSkillsManacostIncreaseTrap();
        }

        if (trapType == Type.enemyAttackAssist)
        {
            DeactivateEnemyAttackAssistTrap();
        }

        if (trapType == Type.attackEnemyMiss)
        {
            DeactivateAttackEnemyMissTrap();
        }

        if (trapType == Type.spoilHealthConsumables)
        {
            DeactivateSpoilHealthConsumablesTrap();
        }

        if (trapType == Type.decreasePlayerAttack)
        {
            DeactivateDecreasePlayerAttackTrap();
        }

        if (trapType == Type.damagePerSkill)
        {
            DeactivateDamagePerSkillTrap();
        }
    }

    public void RemoveCellContentTrap()
    {

        // The collider goes off first, so no further taps or tooltips reach this trap while it is
        // being removed.
        GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        gameObject.SetActive(false);

        if (currentParticleSystem != null)
        {
            Destroy(currentParticleSystem.gameObject);
        }
      
    }

    /// <summary>
    /// All mana spending goes through cellsManager, which owns the player's mana.
    /// </summary>
    public void SpendMana(int decrementValue)
    {
     
        cellsManager.DecrementPlayerMP(decrementValue);
      
    }

    /// <summary>
    /// Feedback only; the per-move damage is dealt separately by ApplyDamagePerMove.
    /// </summary>
    public void ActivateDamagePerMoveTrap()
    {
        cellsManager.soundManager.PlaySFX(56);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 3);
    }

    /// <summary>
    /// Deals one tick of this trap's penalty. For class 5 the value is given as healing instead of
    /// damage, and cellsManager.Lose runs after either branch.
    /// </summary>
    public void ApplyDamagePerMove()
    {
        if (cellsManager.gameManager.playerClassId == 5)
        {
            cellsManager.RestorePlayerHP(trapPenaltyValue, 40, 91, 0);
        }
        else
        {
            cellsManager.DecrementPlayerHP(trapPenaltyValue);
        }

        cellsManager.Lose();
    }

    public void ActivateEnemyAttackIncreaseTrap()
    {
        cellsManager.soundManager.PlaySFX(55);
        cellsManager.vfxManager.PlayOneShotVFX(transform.position,27);

        // Every enemy cell is scanned, open or not, so hidden enemies are raised too; e.g. ATK 3
        // with penalty 2 becomes 5, and the enemy's UI is then redrawn.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK + trapPenaltyValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
    }

    /// <summary>
    /// No sound here, because ActivateTrap plays it; this lets DeactivateSkillsUseBlockTrap
    /// re-block cards silently.
    /// </summary>
    public void ActivateSkillsUseBlockTrap()
    {
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].ActivateSkillBlock();
        }
     
    }

    public void ActivateEnemyHealthIncreaseTrap()
    {
        cellsManager.soundManager.PlaySFX(58);
        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 28);
        
        // As with attack, every enemy cell is raised whether or not it is open, e.g. HP 4 with
        // penalty 2 becomes 6.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP + trapPenaltyValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
    }

    public void ActivateSkillsManacostIncreaseTrap()
    {
        cellsManager.soundManager.PlaySFX(59);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 5);

        // Cards are reset before their costs change, and their not-enough-mana state is refreshed
        // only after every cost has been raised.
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].SendToRestOtherSkills();
        }


        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].skillManacost = skillCards[i].skillManacost + trapPenaltyValue;
            // Costs are shown as a negative number in red, e.g. cost 2 with penalty 1 reads "-3".
            skillCards[i].textCardMana.text = "-" + skillCards[i].skillManacost.ToString();
            skillCards[i].textCardMana.color = new Color32(255, 24, 0, 255);
        }

        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].ActivateNotEnoughManaUI();
        }

       
    }


    /// <summary>
    /// Feedback only; no game state changes here.
    /// </summary>
    public void ActivateEnemyAttackAssistTrap()
    {
        cellsManager.soundManager.PlaySFX(60);
        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 31);
    }

    public void ActivateAttackEnemyMissTrap()
    {
        cellsManager.soundManager.PlaySFX(61);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 7);
    }

    public void ActivateSpoilHealthConsumablesTrap()
    {
       
        // Every health cell is scanned, open or not.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Health)
            {
                // Class 5 gets the reverse: negative amounts are turned positive.
                if (cellsManager.gameManager.playerClassId == 5)
                {
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount < 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = -1 * cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = "+" + cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(251, 243, 217, 255);
                    }
                }
                else
                {
                    // The sign check makes repeat calls harmless: +5 becomes -5 the first time,
                    // and a second call leaves -5, so re-applying while spoil traps stack never
                    // flips it back.
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount > 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = -1 * cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(255, 24, 0, 255);
                    }
                }

            }
        }
     

    }

    public void ActivateDecreasePlayerAttackTrap()
    {
        // Attack is clamped at 1, e.g. 2–4 with penalty 3 gives 1–1, so subtracting the penalty
        // again would not restore the old values.
        cellsManager.playerATKMin = cellsManager.playerATKMin - trapPenaltyValue;
        cellsManager.playerATKMax = cellsManager.playerATKMax - trapPenaltyValue;

        if (cellsManager.playerATKMin < 1)
        {
            cellsManager.playerATKMin = 1;
        }

        if (cellsManager.playerATKMax < 1)
        {
            cellsManager.playerATKMax = 1;
        }

        cellsManager.textPlayerAttack.color = Color.red;

        cellsManager.UpdateAdventureUI();
    }

    /// <summary>
    /// Feedback only; no game state changes here.
    /// </summary>
    public void ActivateDamagePerSkillTrap()
    {
        cellsManager.soundManager.PlaySFX(64);
        cellsManager.vfxManager.CreateCustomTrapVFX(this, 6);
    }

    public void DeactivateDamagePerMoveTrap()
    {
        RemoveCellContentTrap();
    }

    public void DeactivateEnemyAttackIncreaseTrap()
    {
        // Subtracts only this trap's penalty, so increases from other traps stay; a result below 1
        // is set to 0, e.g. ATK 2 with penalty 3 ends at 0.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK - trapPenaltyValue;

                if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK < 1)
                {
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = 0;
                }

                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }

        RemoveCellContentTrap();
    }

    public void DeactivateSkillsUseBlockTrap()
    {
        // Every block is released first, and each skillsUseBlock trap still open then blocks the
        // cards again, so one disarm cannot clear the blocks of another trap.
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].ReleaseSkillBlock();
        }
        
        RemoveCellContentTrap();

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if ((cellsManager.allCells[i].isOpen) && (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap) && (cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.skillsUseBlock))
            {
                ActivateSkillsUseBlockTrap();
            }
        }
    }

    public void DeactivateEnemyHealthIncreaseTrap()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP - trapPenaltyValue;

                // Unlike attack, HP is floored at 1: HP 2 with penalty 3 ends at 1.
                if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP < 1)
                {
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = 1;
                }

                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }

        RemoveCellContentTrap();
    }

    public void DeactivateSkillsManacostIncreaseTrap()
    {
        // Subtracts only this trap's penalty and floors at zero; costs added by other manacost
        // traps stay in place.
        for (int i = 0; i < skillCards.Length; i++)
        {
            skillCards[i].skillManacost = skillCards[i].skillManacost - trapPenaltyValue;

            if (skillCards[i].skillManacost < 0)
            {
                skillCards[i].skillManacost = 0;
            }

            skillCards[i].textCardMana.text = "-" + skillCards[i].skillManacost.ToString();

            // The cost turns from red back to cream only once it is back within the class's limit
            // for the reference skill; otherwise the red from the trap stays.
            if (skillCards[i].referenceSkill != null)
            {
                if (cellsManager.gameManager.playerClassId == 2) //legion
                {
                    // For class 2 the limit is one below the reference cost, or a cost of exactly
                    // 1: with reference 3, a cost of 2 turns cream and 3 stays red.
                    if (skillCards[i].skillManacost > (skillCards[i].referenceSkill.skillManacost - 1))
                    {

                    }
                    else
                    {
                            skillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                    }

                    if (skillCards[i].skillManacost == 1)
                    {
                        skillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                    }
                }else if (cellsManager.gameManager.playerClassId == 3) //witch
                {
                // For class 3 the limit is one above the reference cost: with reference 3, a cost
                // of 4 turns cream.
                if (skillCards[i].skillManacost > (skillCards[i].referenceSkill.skillManacost + 1))
                {

                }
                else
                {
                    skillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                }
            }
                else
                {
                    // For other classes the limit is the reference cost: with reference 3, a cost
                    // of 3 turns cream and 4 stays red.
                    if (skillCards[i].skillManacost > (skillCards[i].referenceSkill.skillManacost))
                    {

                    }
                    else
                    {
                        skillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                    }
                }



            }
        }

        RemoveCellContentTrap();
    }

    public void DeactivateEnemyAttackAssistTrap()
    {       
        RemoveCellContentTrap();
    }

    public void DeactivateAttackEnemyMissTrap()
    {
        RemoveCellContentTrap();
    }

    public void DeactivateSpoilHealthConsumablesTrap()
    {

        // Undoes the sign flip on every health cell, even while other spoil traps are open; the
        // scan after removal spoils them again.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].cellContentType == Cell.contentType.Health)
            {
                if (cellsManager.gameManager.playerClassId == 5)
                {
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount > 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = -1 * cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(255, 24, 0, 255);
                    }

                }
                else
                {
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount < 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount = -1 * cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount;
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = "+" + cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.color = new Color32(251, 243, 217, 255);
                    }

                }

            }
        }

        RemoveCellContentTrap();

        // One re-application per open spoil trap still found; the sign check inside makes repeats
        // harmless.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if ((cellsManager.allCells[i].isOpen) && (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap) && (cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.spoilHealthConsumables))
            {
                ActivateSpoilHealthConsumablesTrap();
            }
        }
       
    }

    public void DeactivateDecreasePlayerAttackTrap()
    {
        // Attack is restored from the base values in gameManager rather than by adding the penalty
        // back, so the clamp at 1 loses nothing.
        cellsManager.playerATKMin = cellsManager.gameManager.playerATKMin;
        cellsManager.playerATKMax = cellsManager.gameManager.playerATKMax;

        cellsManager.textPlayerAttack.color = new Color32(251, 243, 217, 255);

        cellsManager.UpdateAdventureUI();
        RemoveCellContentTrap();

        // Each decreasePlayerAttack trap still open lowers attack again from the restored base, so
        // stacked traps add up once more.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if ((cellsManager.allCells[i].isOpen) && (cellsManager.allCells[i].cellContentType == Cell.contentType.Trap) && (cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.decreasePlayerAttack))
            {
                ActivateDecreasePlayerAttackTrap();
            }
        }
    }

    public void DeactivateDamagePerSkillTrap()
    {
        RemoveCellContentTrap();
    }

    public void PlayCardShakeAnimation()
    {
        // Shakes the trap for 0.1 seconds, then moves it to local position zero over one second,
        // undoing any drift from the shake.
        Sequence onErrorSequence = DOTween.Sequence();
        onErrorSequence.Append(transform.DOShakePosition(0.1f, 0.05f, 10, 90, false, true));
        onErrorSequence.Append(transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f, false));
    }
}
