/*
 * A hero-class skill card on the adventure board. CreateSkillCard copies name, description,
 * cooldown, class and sprite from referenceSkill and picks the class icon, or hides the card when
 * no reference is set. A short tap calls UseSkill, which runs the class effect; Warrior, Wizard
 * and Shapeshifter then start ActivateCooldown, as does a Rogue search that matched. The Warlock
 * card toggles a waiting-for-target state instead, and the Phoenix card only shows a passive
 * notice. While cooling down the card is greyed and its collider disabled, and DecrementCooldown
 * counts down to 0, where ResetCooldown re-enables it.
 */
using System;
using Assets.SimpleLocalization;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ClassSkill : MonoBehaviour
{
    // Values picked automatically.
    public ClassSkillScriptableObject referenceSkill;
    [Header("Values: picked from reference skill.")]
    public string skillName;
    [Multiline]
    public string skillDescription;
    public int skillCooldown;
    /// <summary>
    /// Turns left before reuse; 0 means ready.
    /// </summary>
    public int skillCooldownCurrent;
    /// <summary>
    /// Cast from the asset's own Type by value, so both enums must list classes in the same order.
    /// </summary>
    public Type skillType;
    public Sprite skillSprite;
    
    public enum Type
    {
        Warrior,
        Rogue,
        Wizard,
        Phoenix,
        Shapeshifter,
        Warlock
    };

    [Header("References: set up in inspector.")]
    public SpriteRenderer cardSkillSprite;

    public SpriteRenderer cardSkillIconMain;
    public ParticleSystem VFXSelected;
    public SpriteRenderer cardSkillCooldownSprite;
    public TextMeshProUGUI textCardCooldown;
    public TextMeshProUGUI textCardStatus;

    public CellsManager cellsManager;
    /// <summary>
    /// The cards that SendToRestOtherSkills clears and that the Wizard skill makes free.
    /// </summary>
    public InventoryItemSkill[] otherSkillCards;

    /// <summary>
    /// Toggled by AwakeTargetSkill; while it is true, ResetCooldown leaves the tint and status text
    /// alone.
    /// </summary>
    [Header("Functionality section.")] 
    public bool isWaitingForTarget;
    
    [Header("Sprites used.")] 
    public Sprite sourceRevealKeySprite;
    /// <summary>
    /// Indexed in class enum order, from Warrior at 0 to Warlock at 5.
    /// </summary>
    public Sprite[] sourceClassIconSprites;
    
    public void CreateSkillCard()
    {
        if (referenceSkill != null)
        {
            gameObject.SetActive(true);
            
            skillName = referenceSkill.skillName;
            skillDescription = referenceSkill.skillDescription;
            skillCooldown = referenceSkill.skillCooldown;
            skillType = (ClassSkill.Type)referenceSkill.skillType;
            skillSprite = referenceSkill.skillSprite;

            cardSkillSprite.sprite = skillSprite;

            if (skillType == ClassSkill.Type.Warrior)
            {
                cardSkillIconMain.sprite = sourceClassIconSprites[0];
            }

            if (skillType == ClassSkill.Type.Rogue)
            {
                cardSkillIconMain.sprite = sourceClassIconSprites[1];
            }
            
            if (skillType == ClassSkill.Type.Wizard)
            {
                cardSkillIconMain.sprite = sourceClassIconSprites[2];
            }

            if (skillType == ClassSkill.Type.Phoenix)
            {
                cardSkillIconMain.sprite = sourceClassIconSprites[3];
            }

            if (skillType == ClassSkill.Type.Shapeshifter)
            {
                cardSkillIconMain.sprite = sourceClassIconSprites[4];
            }

            if (skillType == ClassSkill.Type.Warlock)
            {
                cardSkillIconMain.sprite = sourceClassIconSprites[5];
            }
        }

        // ResetCooldown runs even for a hidden card, so its overlay, text and collider must exist
        // either way.
        if (referenceSkill == null)
        {
            gameObject.SetActive(false);
        }
        
        // Clear the cooldown.
        ResetCooldown();
    }

    /// <summary>
    /// Marks the card ready: clears the counter and overlay and re-enables clicks. The white tint
    /// and empty status return only when the card is not waiting for a target, so a pending Warlock
    /// selection keeps its green highlight.
    /// </summary>
    public void ResetCooldown()
    {
        skillCooldownCurrent = 0;
        cardSkillCooldownSprite.enabled = false;
        textCardCooldown.text = String.Empty;

        if (isWaitingForTarget == false)
        {
            cardSkillSprite.color = new Color32(255, 255, 255, 255);
            textCardStatus.text = String.Empty;
        }

        GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// Puts the card into cooldown with a given count, without ActivateCooldown's board penalties.
    /// Passing 0 leaves it greyed and unclickable, since DecrementCooldown does nothing at 0.
    /// </summary>
    public void RestoreCooldown(int cooldown)
    {
        skillCooldownCurrent = cooldown;
        cardSkillCooldownSprite.enabled = true;
        cardSkillSprite.color = new Color32(49, 49, 49, 255);
        textCardCooldown.text = skillCooldownCurrent.ToString();
        
        GetComponent<BoxCollider2D>().enabled = false;
    }
    
    /// <summary>
    /// Every open Debuff area cell is applied here. With several HeroPowerCooldown cells only the last one
    /// counts, since each one overwrites the value; for example cooldown 3 with effectValue 2 gives
    /// 6 turns.
    /// </summary>
    public void ActivateCooldown()
    {
        skillCooldownCurrent = skillCooldown;

        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect)
            {
                if (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.HeroPowerCooldown)
                {
                    skillCooldownCurrent = skillCooldown * cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().effectValue;
                }
            }
        }

        // Each open HeroPowerHealthDamage debuff costs effectValue HP, except for a Phoenix card,
        // and Lose is called after each hit.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect)
            {
                if (skillType != Type.Phoenix && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.HeroPowerHealthDamage)
                {
                    cellsManager.DecrementPlayerHP(cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().effectValue);
                    cellsManager.Lose();
                }
            }
        }
        
        // Each open HeroPowerManaDamage debuff costs effectValue MP, then every board skill card
        // runs SendToRestOtherSkills to refresh its neighbours' tint.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect)
            {
                if (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.HeroPowerManaDamage)
                {
                    cellsManager.DecrementPlayerMP(cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().effectValue);

                    for (int j = 0; j < cellsManager.allSkillCards.Length; j++)
                    {
                        cellsManager.allSkillCards[j].SendToRestOtherSkills();
                    }
                }
            }
        }
        
        // Greys the card and disables its collider so it cannot be tapped during cooldown.
        cardSkillCooldownSprite.enabled = true;
        cardSkillSprite.color = new Color32(49, 49, 49, 255);
        textCardCooldown.text = skillCooldownCurrent.ToString();
        
        GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// Counts down one step and does nothing at 0; reaching 0 calls ResetCooldown. For example, 2
    /// becomes 1, then 0, and the card is ready.
    /// </summary>
    public void DecrementCooldown()
    {
        if (skillCooldownCurrent != 0)
        {
            skillCooldownCurrent--;
            textCardCooldown.text = skillCooldownCurrent.ToString();

            if (skillCooldownCurrent == 0)
            {
                ResetCooldown();
            }
        }
    }
    
    // Onclick functions.
    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    private void OnMouseDrag()
    {
        cellsManager.ShowTooltip(skillName, skillDescription, transform.position);
    }
    
    /// <summary>
    /// A dragTime above 0.3 counts as viewing the tooltip rather than using the skill.
    /// </summary>
    private void OnMouseUpAsButton()    
    {
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            UseSkill();
            SendToRestOtherSkills();
        }
    }

    /// <summary>
    /// Warrior, Wizard and Shapeshifter always start a cooldown after acting. Rogue starts one
    /// itself only when its search matched, and Warlock and Phoenix start none here.
    /// </summary>
    public void UseSkill()
    {
        if (skillType == Type.Warrior)
        {
            UseWarriorSkill();
            ActivateCooldown();
        }

        if (skillType == Type.Rogue)
        {
            UseRogueSkill();
        }

        if (skillType == Type.Wizard)
        {
            UseWizardSkill();
            ActivateCooldown();
        }
        
        // Tapping the Phoenix card shows only a message and a shake.
        if (skillType == Type.Phoenix)
        {
            // nothing to use here.
            cellsManager.soundManager.PlaySFX(32); // no sound.
            cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_passive"), transform.position + new Vector3(0, 0.5f, 0), new Color32(251, 243, 217, 255));
            PlayCardShakeAnimation();
        }

        if (skillType == Type.Shapeshifter)
        {
            UseShapeshifterSkill();
            ActivateCooldown();
        }

        if (skillType == Type.Warlock)
        {
            AwakeTargetSkill();
        }
    }
    
    /// <summary>
    /// Each tap flips the waiting state, so a second tap cancels the selection.
    /// </summary>
    public void AwakeTargetSkill()
    {
        isWaitingForTarget = !isWaitingForTarget;

        // Awake skill.
        if (isWaitingForTarget)
        {
            cellsManager.soundManager.PlaySFX(27);
            cardSkillSprite.color = new Color32(36, 255, 0, 255);
            textCardStatus.text = LocalizationManager.Localize("gameplay_spell_needtarget");
            VFXSelected.Play();
        }
        
        // Sleep skill.
        if (!isWaitingForTarget)
        {
            cardSkillSprite.color = Color.white;
            textCardStatus.text = String.Empty;
            VFXSelected.Stop();
        }
    }

    /// <summary>
    /// Cancels target selection on every other card. The white tint and cleared status return only
    /// to cards that are off cooldown, not blocked and affordable with current mana; the rest keep
    /// their look.
    /// </summary>
    public void SendToRestOtherSkills()
    {
        for (int i = 0; i < otherSkillCards.Length; i++)
        {
            otherSkillCards[i].isWaitingForTarget = false;
            
            if (otherSkillCards[i].skillCooldownCurrent == 0 && otherSkillCards[i].isBlocked == false && otherSkillCards[i].skillManacost <= cellsManager.playerManaCurrent && otherSkillCards[i].isWaitingForTarget == false)
            {
                otherSkillCards[i].cardSkillSprite.color = Color.white;
                otherSkillCards[i].textCardStatus.text = String.Empty;
                otherSkillCards[i].VFXSelected.Stop();
            }
        }
    }
    
    public void UseWarriorSkill()
    {
        // Get 1 shield.
        cellsManager.soundManager.PlaySFX(74);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0, 5, 0), 33);
        cellsManager.IncrementPlayerArmor(1);
    }
    
    /// <summary>
    /// Reveals closed enemies carrying a key or bosses, and marks open keys, quest items and
    /// enemies. ActivateCooldown runs once after the search when anything matched.
    /// </summary>
    public void UseRogueSkill()
    {
        // First try revealing keys.
        bool isKeyFound = false;
        // Once a cell matches, continue moves to the next cell, so each cell is counted at most
        // once.
        for (int i = 0; i < cellsManager.allCells.Length; i++)
        {
            // Closed Key.
            if (cellsManager.allCells[i].isOpen == false && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().hasKey || cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isBoss)
                {
                    // Only closed cells get the reveal icon; open ones get just the effect and
                    // sound.
                    cellsManager.allCells[i].spriteRendererRevealIcon.sprite = sourceRevealKeySprite;
                    cellsManager.soundManager.PlaySFX(75);
                    cellsManager.vfxManager.PlayOneShotVFX(cellsManager.allCells[i].transform.position, 34);
                
                    isKeyFound = true;
                    continue;
                }
            }

            // Open key.
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
            {
                if (cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().hasKey || cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isBoss)
                {
                    cellsManager.vfxManager.PlayOneShotVFX(cellsManager.allCells[i].transform.position, 34);
                    cellsManager.soundManager.PlaySFX(75);
                
                    isKeyFound = true;
                    continue;
                }
            }

            // Open key content.
            if (cellsManager.allCells[i].isOpen)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Key || cellsManager.allCells[i].cellContentType == Cell.contentType.QuestItem)
                {
                    cellsManager.vfxManager.PlayOneShotVFX(cellsManager.allCells[i].transform.position, 34);
                    cellsManager.soundManager.PlaySFX(75);
                
                    isKeyFound = true;
                    continue;
                }
            }
            
            // Open exit.
            if (cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Exit)
            {
                if (cellsManager.allCells[i].cellContentExit.GetComponent<CellContentExit>().isLocked == false)
                {
                    cellsManager.soundManager.PlaySFX(32); // no sound.
                    cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_key"), transform.position + new Vector3(0, 0.5f, 0), new Color32(251, 243, 217, 255));
                    PlayCardShakeAnimation();
                }
            }
        }
        // One cooldown for the cast, however many cells matched, so its board penalties apply once.
        if (isKeyFound)
        {
            ActivateCooldown();
        }
    }
    
    /// <summary>
    /// Makes every other card that has a reference skill cost 0 mana, shown as -0, and flags its
    /// next cast as free.
    /// </summary>
    public void UseWizardSkill()
    {
        cellsManager.soundManager.PlaySFX(76);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0, 5, 0), 35);
        
        for (int i = 0; i < otherSkillCards.Length; i++)
        {
            if (otherSkillCards[i].referenceSkill != null)
            {
                otherSkillCards[i].skillManacost = 0;
                otherSkillCards[i].textCardMana.text = "-0";
                otherSkillCards[i].textCardMana.color = new Color32(251, 243, 217, 255);
                otherSkillCards[i].isNextCastFree = true;
            }
        }
    }

    /// <summary>
    /// Sets HP to exactly 1, adds 10 armor and refreshes the UI, then starts a cooldown with its
    /// board penalties; the HP debuff loop there skips Phoenix.
    /// </summary>
    public void UsePhoenixSkill()
    {
        cellsManager.soundManager.PlaySFX(77);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0, 5, 0), 36);
        cellsManager.playerHPCurrent = 1;
        cellsManager.IncrementPlayerArmor(10);
        cellsManager.UpdateAdventureUI();
        
        ActivateCooldown();
    }
    
    /// <summary>
    /// Restores whichever resource is lower as a fraction of its maximum, and ties go to HP. For
    /// example, 2/10 mana (0.2) against 30/50 HP (0.6) restores 1 mana.
    /// </summary>
    public void UseShapeshifterSkill()
    {
        cellsManager.soundManager.PlaySFX(78);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0, 5, 0), 37);
        
        float playerManaInPercent = (float)cellsManager.playerManaCurrent / cellsManager.playerMana;
        float playerHealthInPercent = (float)cellsManager.playerHPCurrent / cellsManager.playerHP;

        if (playerManaInPercent < playerHealthInPercent)
        {
            cellsManager.RestorePlayerMP(1);
        }
        else
        {
            cellsManager.RestorePlayerHP(10, 3, 28, 0);
        }
    }
    
    /// <summary>
    /// A brief shake, then a one-second move to the fixed local position (3.15, 2.30), where the
    /// card settles after each shake.
    /// </summary>
    public void PlayCardShakeAnimation()
    {
        Sequence skillCardSequence = DOTween.Sequence();
        skillCardSequence.Append(transform.DOShakePosition(0.1f, 0.05f, 10, 90f, false, true));
        skillCardSequence.Append(transform.DOLocalMove(new Vector3(3.15f, 2.30f, 0), 1f));
    }
}
