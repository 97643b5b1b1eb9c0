/*
 * Runs one cell of the dungeon grid. The cell tracks whether it is dimmed, blocked or open and
 * which content it holds, and it drives what happens when the player clicks it. A click goes
 * through TryToOpenCell, which opens the cell only when it is neither dimmed nor blocked. OpenCell
 * then lets every open trap, enemy and area effect on the board act once, undims the cells in
 * cellsAround and ticks skill cooldowns; ActivateContent then makes the matching content object
 * clickable. Board-wide state is read through cellsManager.allCells, so opening one cell changes
 * others. ResetCell puts every flag and content object back into the dimmed, unopened state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UIElements;

public class Cell : MonoBehaviour
{
    /// <summary>
    /// Shared board controller. It supplies allCells, sound, VFX, player armor and HP, and the UI
    /// refresh used by the board-wide passes below.
    /// </summary>
    public CellsManager cellsManager;

    public enum contentType
    {
        Empty,
        Exit,
        Enemy,
        Key,
        QuestItem,
        Coins,
        Health,
        Mana,
        Gems,
        Event,
        Trap,
        Note,
        Shrine,
        Skill,
        AreaEffect
    }

    /// <summary>
    /// Starts true, so a fresh cell cannot be opened until a cell that lists it in cellsAround
    /// undims it, or until something else clears the flag.
    /// </summary>
    public bool isDimmed = true;
    /// <summary>
    /// Set by BlockCell when an awake enemy is revealed by a cell that lists this one in
    /// cellsAround. Cleared by UnblockCell.
    /// </summary>
    public bool isBlocked;
    /// <summary>
    /// Once true, the cell's collider is off, so it takes no more clicks, and the board-wide passes
    /// treat its content as live every move.
    /// </summary>
    public bool isOpen;
    /// <summary>
    /// Chooses which cellContent object ActivateContent acts on. Enemy, Trap and AreaEffect objects
    /// must carry CellContentEnemy, CellContentTrap and CellContentAreaEffect, which are fetched
    /// with GetComponent and not checked.
    /// </summary>
    public contentType cellContentType;

    /// <summary>
    /// One object per content type. ResetCell deactivates each of them; nothing in this class
    /// activates the one that matches cellContentType.
    /// </summary>
    public GameObject cellContentExit;
    public GameObject cellContentEnemy;
    public GameObject cellContentKey;
    public GameObject cellContentQuestItem;
    public GameObject cellContentCoins;
    public GameObject cellContentHealth;
    public GameObject cellContentMana;
    public GameObject cellContentGems;
    public GameObject cellContentEvent;
    public GameObject cellContentTrap;
    public GameObject cellContentNote;
    public GameObject cellContentShrine;
    public GameObject cellContentSkill;
    public GameObject cellContentAreaEffect;

    public TMPro.TextMeshProUGUI textCurrentFloor;
    public SpriteRenderer spriteRendererRevealIcon;

    /// <summary>
    /// The cells this one undims, blocks and unblocks. Entries are used without null checks, so
    /// every slot must be assigned.
    /// </summary>
    public Cell[] cellsAround;
    /// <summary>
    /// Every card here is ticked once for each opened cell by DecrementSkillsCooldowns.
    /// </summary>
    public InventoryItemSkill[] skillCards;
    public ClassSkill classSkillCard;

    public GameObject cellBlockedSign;
    public GameObject cellTop;
    public GameObject cellBottom;

    public GameObject cellShadow;

    /// <summary>
    /// Opens first and then tests isOpen, so content is activated only when the open succeeded;
    /// clicking a dimmed or blocked cell does nothing. OpenCell disables this collider, so the
    /// handler fires once per cell until ResetCell turns the collider back on.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        TryToOpenCell();

        if (isOpen)
        {
            ActivateContent();
        }
    }

    /// <summary>
    /// Only the combined test has an effect: the cell opens when both isDimmed and isBlocked are
    /// false, and otherwise stays unchanged.
    /// </summary>
    public void TryToOpenCell()
    {
        if (isDimmed)
        {
        }

        if (isBlocked)
        {
        }

        if (!isDimmed && !isBlocked)
        {
            OpenCell();
        }
    }

    /// <summary>
    /// The three board-wide passes run before this cell is marked open. Content revealed now
    /// therefore does not act on its own reveal move; for example, a damage-per-move trap in this
    /// cell is not yet isOpen when TalkToTraps scans the board. Turning off the collider stops
    /// repeat clicks.
    /// </summary>
    public void OpenCell()
    {
        cellsManager.soundManager.PlaySFX(22);

        TalkToTraps();
        TalkToEnemies();
        TalkToAreaEffects();

        isDimmed = false;
        isOpen = true;
        GetComponent<BoxCollider2D>().enabled = false;

        UndimCellsAround();
        DecrementSkillsCooldowns();

        // An awake enemy blocks every unopened neighbour, which stays blocked until
        // UnblockCellsAround is called. A sleeping enemy only plays its sleep effect and blocks
        // nothing.
        if (cellContentType == contentType.Enemy && !cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping)
        {
            BlockCellsAround();
        }

        if (cellContentType == contentType.Enemy && cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping)
        {
            cellContentEnemy.GetComponent<CellContentEnemy>().VFXSleep.Play();
        }

        AnimateCell();
        HideShadow();

        spriteRendererRevealIcon.sprite = null;
    }

    /// <summary>
    /// Blocked neighbours are skipped, so a block set by an enemy stays in place when a nearby cell
    /// is opened later. Each undimmed neighbour is tinted white and re-sorted through AnimateCell.
    /// </summary>
    public void UndimCellsAround()
    {
        for (int i = 0; i < cellsAround.Length; i++)
        {
            if (!cellsAround[i].isBlocked)
            {
                cellsAround[i].isDimmed = false;
                cellsAround[i].cellTop.GetComponent<SpriteRenderer>().color = Color.white;
                cellsAround[i].AnimateCell();
            }
        }
    }

    /// <summary>
    /// Uses the same dark tint as BlockCell. AnimateCell then drops the top to order 30 because
    /// isDimmed is now true.
    /// </summary>
    public void DimCell()
    {
        isDimmed = true;
        cellTop.GetComponent<SpriteRenderer>().color = new Color32 (62, 60, 60, 255);
        AnimateCell();
    }

    /// <summary>
    /// Open cells are skipped, so content that has already been revealed stays reachable.
    /// </summary>
    public void BlockCellsAround()
    {      
        for (int i = 0; i < cellsAround.Length; i++)
        {           
            if (!cellsAround[i].isOpen)
            {
                cellsAround[i].BlockCell();
            }
        }
    }

    /// <summary>
    /// Leaves isDimmed as it is; the visible sign and the dark tint mark the block.
    /// </summary>
    public void BlockCell()
    {
        isBlocked = true;
        cellBlockedSign.GetComponent<SpriteRenderer>().enabled = true;
        cellTop.GetComponent<SpriteRenderer>().color = new Color32(62, 60, 60, 255);
        AnimateCell();
    }

    /// <summary>
    /// Applies the same open-cell skip as BlockCellsAround, so only cells that never opened are
    /// released.
    /// </summary>
    public void UnblockCellsAround()
    {
        for (int i = 0; i < cellsAround.Length; i++)
        {
            if (!cellsAround[i].isOpen)
            {
                cellsAround[i].UnblockCell();
            }
        }
    }

    public void UnblockCell()
    {
        isBlocked = false;
        cellBlockedSign.GetComponent<SpriteRenderer>().enabled = false;
        cellTop.GetComponent<SpriteRenderer>().color = Color.white;
        AnimateCell();
    }

    /// <summary>
    /// Changes only the type flag; the content GameObject's active state and colliders are left as
    /// they are.
    /// </summary>
    public void TransformCellToEmpty() 
    {
        cellContentType = contentType.Empty;
    }

    /// <summary>
    /// Flags are reset first, so the AnimateCell calls below see a dimmed cell and put the top at
    /// order 30. The Key and QuestItem objects are deactivated, but their colliders and sorting
    /// orders are not touched here.
    /// </summary>
    public void ResetCell()
    {
        isDimmed = true;
        isBlocked = false;
        isOpen = false;
        TransformCellToEmpty();

        GetComponent<BoxCollider2D>().enabled = true;

        cellContentExit.SetActive(false);
        cellContentEnemy.SetActive(false);
        cellContentKey.SetActive(false);
        cellContentQuestItem.SetActive(false);
        cellContentCoins.SetActive(false);
        cellContentHealth.SetActive(false);
        cellContentMana.SetActive(false);
        cellContentGems.SetActive(false);
        cellContentEvent.SetActive(false);
        cellContentTrap.SetActive(false);
        cellContentNote.SetActive(false);
        cellContentShrine.SetActive(false);
        cellContentSkill.SetActive(false);
        cellContentAreaEffect.SetActive(false);
        cellBlockedSign.GetComponent<SpriteRenderer>().enabled = false;
        cellTop.GetComponent<SpriteRenderer>().enabled = true;

        cellContentExit.GetComponent<BoxCollider2D>().enabled= false;
        cellContentEnemy.GetComponent<BoxCollider2D>().enabled = false;
        cellContentCoins.GetComponent<BoxCollider2D>().enabled = false;
        cellContentHealth.GetComponent<BoxCollider2D>().enabled = false;
        cellContentMana.GetComponent<BoxCollider2D>().enabled = false;
        cellContentGems.GetComponent<BoxCollider2D>().enabled = false;
        cellContentEvent.GetComponent<BoxCollider2D>().enabled = false;
        cellContentTrap.GetComponent<BoxCollider2D>().enabled = false;
        cellContentNote.GetComponent<BoxCollider2D>().enabled = false;
        cellContentShrine.GetComponent<BoxCollider2D>().enabled = false;
        cellContentSkill.GetComponent<BoxCollider2D>().enabled = false;
        cellContentAreaEffect.GetComponent<BoxCollider2D>().enabled = false;

        cellContentExit.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentEnemy.GetComponent<CellContentEnemy>().enemySpriteRenderer.sortingOrder = 0;
        cellContentCoins.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentHealth.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentMana.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentGems.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentEvent.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentTrap.GetComponent<CellContentTrap>().trapSpriteRenderer.sortingOrder = 0;
        cellContentNote.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentShrine.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentSkill.GetComponent<SpriteRenderer>().sortingOrder = 0;
        cellContentAreaEffect.GetComponent<CellContentAreaEffect>().spriteRendererCardArea.sortingOrder = 0;

        cellTop.GetComponent<SpriteRenderer>().sortingOrder = 30;
        // The dissolve value is reset on both the material and the field, so Update does not
        // resume from a partly dissolved value after reuse.
        cellTop.GetComponent<SpriteRenderer>().material.SetFloat("_Progress", 1);
        cellTopDissolveProgress = 1;
        AnimateCell();

        ResetCurrentFloorText();
        spriteRendererRevealIcon.sprite = null;

        // The trap's particle system is destroyed, not stopped. The null check covers traps that
        // never created one.
        if (cellContentTrap.GetComponent<CellContentTrap>().currentParticleSystem != null)
        {
            Destroy(cellContentTrap.GetComponent<CellContentTrap>().currentParticleSystem.gameObject);
        }

        cellContentEnemy.GetComponent<CellContentEnemy>().VFXSleep.Stop();
        cellContentEnemy.GetComponent<CellContentEnemy>().VFXBoss.Stop();

        // Stops shared effect slot 11 only while this cell's enemy still has isMarkedByWarlock
        // set. The flag itself is not cleared here.
        if (cellContentEnemy.GetComponent<CellContentEnemy>().isMarkedByWarlock)
        {
            cellsManager.vfxManager.customParticleSystems[11].Stop();
        }

        DimCell();       
    }

    /// <summary>
    /// Scans the whole board first. If any open area-effect cell is a SpellCooldownReverse debuff,
    /// every card in skillCards goes up one step this move instead of down. For example, two cards
    /// at cooldown 2 with one such debuff open both get IncrementCooldown once. classSkillCard
    /// ticks down in either case.
    /// </summary>
    public void DecrementSkillsCooldowns()
    {
        bool cooldownReverseIsActive = false;

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.SpellCooldownReverse)
            {
                cooldownReverseIsActive = true;
            }
        }

        if (!cooldownReverseIsActive)
        {
            for (int i = 0; i < skillCards.Length; i++)
            {
                skillCards[i].DecrementCooldown();
            }
        }

        if (cooldownReverseIsActive)
        {
            for (int i = 0; i < skillCards.Length; i++)
            {
                skillCards[i].IncrementCooldown();
            }
        }

        classSkillCard.DecrementCooldown();
    }

    /// <summary>
    /// Each open damagePerMove trap applies its damage once per opened cell. Other trap types do
    /// nothing in this pass.
    /// </summary>
    public void TalkToTraps()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == contentType.Trap)
            {
                if (cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.damagePerMove)
                {
                    cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().ApplyDamagePerMove();
                }
            }
        }
    }

    /// <summary>
    /// Makes three separate checks per cell, so one cell can match more than one. The counter ticks
    /// while counterValueCurrent is above 0. An Experience buff grants effectValue exp each move
    /// and refreshes the UI. A LoseArmor debuff removes effectValue armor, but only while the
    /// player's armor is above 0.
    /// </summary>
    public void TalkToAreaEffects()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().counterValueCurrent > 0)
            {
                cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().Count();
            }

            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Buff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.Experience)
            {
                cellsManager.gameManager.IncrementExp(cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().effectValue);
                cellsManager.UpdateAdventureUI();
            }

            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.LoseArmor && cellsManager.playerArmorCurrent > 0)
            {
                cellsManager.DecrementPlayerArmor(cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().effectValue);
            }
        }
    }

    /// <summary>
    /// Two sequential passes. In the first, each open prepared enemy gains preparedValue HP. In the
    /// second, each warlock-marked enemy loses 3 HP, and the player is healed by the smaller of 3
    /// and the enemy's HP. An enemy that is both prepared and marked therefore gains first and then
    /// loses 3.
    /// </summary>
    public void TalkToEnemies()
    {
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == contentType.Enemy && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isPrepared == true)
            {
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP + cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().preparedValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == contentType.Enemy && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isMarkedByWarlock == true)
            {

                // For example, at 5 HP the player regains 3 and the enemy drops to 2. At 2 HP the
                // player regains 2 and the enemy drops to -1.
                if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP >= 3)
                {
                    cellsManager.RestorePlayerHP(3, 48, 92, 1);
                }
                
                else
                {
                    cellsManager.RestorePlayerHP(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP, 48, 92, 1);
                }

                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP - 3;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                // Win is called after every drain, whatever HP remains.
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().Win();
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().PlayEnemyShakeAnimation();
                // The effect is placed at the cell with a random offset of up to ±0.5 on x and y.
                cellsManager.vfxManager.PlayOneShotVFX(cellsManager.allCells[i].transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0), 39);
            }
        }
    }

    /// <summary>
    /// The branches are independent if-checks on one value, so at most one runs. Key and QuestItem
    /// have no branch, so those cells get no activation here.
    /// </summary>
    public void ActivateContent()
    {
        if (cellContentType == contentType.Empty)
        {
            ActivateEmptyCell();
        }

        if (cellContentType == contentType.Exit)
        {
            ActivateExitCell();
        }

        if (cellContentType == contentType.Enemy)
        {
            ActivateEnemyCell();
        }

        if(cellContentType == contentType.Coins)
        {
            ActivateCoinsCell();
        }

        if (cellContentType == contentType.Health)
        {
            ActivateHealthCell();
        }

        if (cellContentType == contentType.Mana)
        {
            ActivateManaCell();
        }

        if(cellContentType == contentType.Gems)
        {
            ActivateGemsCell();
        }

        if (cellContentType == contentType.Event)
        {
            ActivateEventCell();
        }

        if (cellContentType == contentType.Trap)
        {
            ActivateTrapCell();
        }

        if (cellContentType == contentType.Note)
        {
            ActivateNoteCell();
        }

        if (cellContentType == contentType.Shrine)
        {
            ActivateShrineCell();
        }

        if (cellContentType == contentType.Skill)
        {
            ActivateSkillCell();
        }

        if (cellContentType == contentType.AreaEffect)
        {
            ActivateAreaEffectCell();
        }
    }

    public void ActivateEmptyCell()
    {

    }

    /// <summary>
    /// Each Activate method enables the content's collider so it can be clicked, and raises its
    /// sorting order from 0 (the value ResetCell sets) to 25. The opened top stays at order 30.
    /// </summary>
    public void ActivateCoinsCell()
    {
        cellContentCoins.GetComponent<BoxCollider2D>().enabled = true;
        cellContentCoins.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    /// <summary>
    /// A boss adds a second sound and moves the boss effect to this cell's position. The leader and
    /// defender abilities are triggered on every activation.
    /// </summary>
    public void ActivateEnemyCell()
    {
        cellsManager.soundManager.PlaySFX(23);

        if (cellContentEnemy.GetComponent<CellContentEnemy>().isBoss)
        {
            cellsManager.soundManager.PlaySFX(52);

            cellContentEnemy.GetComponent<CellContentEnemy>().VFXBoss.Play();
            cellContentEnemy.GetComponent<CellContentEnemy>().VFXBoss.transform.position = transform.position;
        }

        cellContentEnemy.GetComponent<BoxCollider2D>().enabled = true;
        cellContentEnemy.GetComponent<CellContentEnemy>().enemySpriteRenderer.sortingOrder = 25;
        cellContentEnemy.GetComponent<CellContentEnemy>().activateLeaderAbility();
        cellContentEnemy.GetComponent<CellContentEnemy>().activateDefenderAbility();
    }

    public void ActivateExitCell()
    {
        cellContentExit.GetComponent<BoxCollider2D>().enabled = true;
        cellContentExit.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateHealthCell()
    {
        cellContentHealth.GetComponent<BoxCollider2D>().enabled = true;
        cellContentHealth.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateManaCell()
    {
        cellContentMana.GetComponent<BoxCollider2D>().enabled = true;
        cellContentMana.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateGemsCell()
    {
        cellContentGems.GetComponent<BoxCollider2D>().enabled = true;
        cellContentGems.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateEventCell()
    {
        cellContentEvent.GetComponent<BoxCollider2D>().enabled = true;
        cellContentEvent.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    /// <summary>
    /// The trap is made visible and clickable before ActivateTrap runs.
    /// </summary>
    public void ActivateTrapCell()
    {
        cellContentTrap.GetComponent<BoxCollider2D>().enabled = true;
        cellContentTrap.GetComponent<CellContentTrap>().trapSpriteRenderer.sortingOrder = 25;
        cellContentTrap.GetComponent<CellContentTrap>().ActivateTrap();
    }

    public void ActivateNoteCell()
    {
        cellContentNote.GetComponent<BoxCollider2D>().enabled = true;
        cellContentNote.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateShrineCell()
    {
        cellContentShrine.GetComponent<BoxCollider2D>().enabled = true;
        cellContentShrine.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    public void ActivateSkillCell()
    {
        cellContentSkill.GetComponent<BoxCollider2D>().enabled = true;
        cellContentSkill.GetComponent<SpriteRenderer>().sortingOrder = 25;
    }

    /// <summary>
    /// Follows the same order as the trap: the effect is made visible and clickable before
    /// ActivateAreaEffect runs.
    /// </summary>
    public void ActivateAreaEffectCell()
    {
        cellContentAreaEffect.GetComponent<BoxCollider2D>().enabled = true;
        cellContentAreaEffect.GetComponent<CellContentAreaEffect>().spriteRendererCardArea.sortingOrder = 25;
        cellContentAreaEffect.GetComponent<CellContentAreaEffect>().ActivateAreaEffect();
    }

    /// <summary>
    /// Order 40 lifts a cell that can be opened next (undimmed, unblocked, unopened) above cells at
    /// order 30. The else-if test is the exact negation of the first, so one of the two branches
    /// always runs.
    /// </summary>
    public void AnimateCell()
    {
        if (!isDimmed && !isBlocked && !isOpen)
        {
            cellTop.GetComponent<SpriteRenderer>().sortingOrder = 40;
        }

        else if (isDimmed || isBlocked || isOpen)
        {
            cellTop.GetComponent<SpriteRenderer>().sortingOrder = 30;
        }    
    }

    /// <summary>
    /// A progress of 1 means the top is untouched; Update lowers it toward 0 by
    /// cellTopDissolveSpeed per second.
    /// </summary>
    public float cellTopDissolveProgress = 1;
    public float cellTopDissolveSpeed = 1;

    /// <summary>
    /// Runs only for an open, undimmed, unblocked cell. The single &amp; behaves like &amp;&amp;
    /// here because both sides are plain bools. At speed 1 the value drains from 1 to 0 in about
    /// one second; the last step can go below 0, which ends the updates.
    /// </summary>
    private void Update()
    {
        if (!isDimmed && !isBlocked & isOpen && cellTopDissolveProgress >0)
        {
            cellTopDissolveProgress -= cellTopDissolveSpeed * Time.deltaTime;
            cellTop.GetComponent<SpriteRenderer>().material.SetFloat("_Progress", cellTopDissolveProgress);
        }
    }

    public void HideShadow()
    {
        cellShadow.SetActive(false);
    }

    /// <summary>
    /// Shows the shadow only for empty cells. OpenCell hides it through HideShadow.
    /// </summary>
    public void ShowShadow()
    {
        if (cellContentType == contentType.Empty)
        {
            cellShadow.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the floor label during ResetCell.
    /// </summary>
    public void ResetCurrentFloorText()
    {
        textCurrentFloor.text = string.Empty;
    }
}
