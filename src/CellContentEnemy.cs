/*
 * Runs one enemy tile on the dungeon board: its stats, ability flags, tooltip text and what
 * happens when the player clicks it. A short click goes through Interact, which either trades
 * blows in Attack or applies whichever skill card is waiting for a target. Then Win checks for
 * death and revival, and the UI refreshes. Many abilities reach across the board by scanning
 * cellsManager.allCells and editing other enemies' enemyATK and enemyHP directly.
 * deactivateAllAbilities must run before the flags are cleared so that leader and defender buffs
 * on other enemies are taken back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Assets.SimpleLocalization;

/// <summary>
/// Each instance sits under a Cell (parentCell) and shares the board state held in cellsManager.
/// Every cell's cellContentEnemy object must carry this component, because the board scans fetch it
/// before checking the cell's content type.
/// </summary>
public class CellContentEnemy : MonoBehaviour {
	/// <summary>
	/// Baseline stats for this enemy kind; the current enemyHP and enemyATK are compared against it
	/// to colour the stat texts, and Win uses its enemyHP for the class 5 heal.
	/// </summary>
	public CellContentEnemyScriptableObject referenceEnemy;
	/// <summary>
	/// Current health, which can go below zero because DealDamageToEnemy does not clamp; Win treats
	/// any value of 0 or less as a kill.
	/// </summary>
	public int enemyHP;
	/// <summary>
	/// Current attack, changed at runtime by berserk, leader, bloody, disarm, hex and random
	/// effects.
	/// </summary>
	public int enemyATK;
	public Sprite enemySprite;
    public SpriteRenderer enemySpriteRenderer;
	public int enemyEXP;
    public int enemyTier;
    public bool isBoss;
    public Sprite questItemSprite;
    public GameObject cellContentQuestItem;
    public bool isSwift;
    /// <summary>
    /// Percent added to the miss chance in Attack when isSwift is set.
    /// </summary>
    public int swiftChance;
    public bool isAccurate;
    public bool isUndead;
    public int undeadChance;
    public bool isSturdy;
    /// <summary>
    /// Percent taken off the player's melee damage; 100 would reduce it to zero.
    /// </summary>
    public int sturdyValue;
    /// <summary>
    /// Percent taken off DecrementHealth and skill damage; stupidValue works the other way and adds
    /// a percent.
    /// </summary>
    public bool isResistant;
    public int resistantValue;
    public bool isTricky;
    public bool isLeader;
    /// <summary>
    /// Flat ATK added to every other enemy cell while this leader's ability is active.
    /// </summary>
    public int leaderValue;
    public bool isDefender;
    /// <summary>
    /// Flat HP added to every other enemy cell; taking it back never drops them below 1 HP.
    /// </summary>
    public int defenderValue;
    public bool isAntimage;
    public int antimageValue;
    public bool isBerserk;
    public int berserkValue;
    public bool isFanatic;
    public int fanaticValue;
    public bool isArcane;
    public int arcaneValue;
    public bool isBloody;
    public int bloodyValue;
    public bool isCannibal;
    public int cannibalValue;
    public bool isPrepared;
    public int preparedValue;
    public bool isMagic;
    public bool isImmune;
    public bool isCounterblow;
    public int counterblowValue;
    public bool isWildmagic;
    public int wildmagicValue;
    public bool isWeak;
    public int weakValue;
    public bool isStupid;
    public int stupidValue;
    public bool isSlow;
    public int slowChance;
    public bool isMarkedByWarlock;
    /// <summary>
    /// A key holder drops the key on death, and the Random skill kills it outright unless it is
    /// immune.
    /// </summary>
    public bool hasKey;
    public GameObject cellContentKey;
	/// <summary>
	/// A sleeping enemy does not strike back in Attack and is tinted magenta until WakeUp runs.
	/// </summary>
	public bool isSleeping;
	public CellsManager cellsManager;
	public Cell parentCell;
    public GameManager gameManager;
    public TextMeshProUGUI textEnemyHealth;
	public TextMeshProUGUI textEnemyAttack;
    public GameObject enemyAbilityIcon1;
    public GameObject enemyAbilityIcon2;
    /// <summary>
    /// Interact reads indexes 0 to 2 directly, so this array needs at least three entries.
    /// </summary>
    public InventoryItemSkill[] skillCards;
    public ClassSkill classSkillCard;
    public ParticleSystem VFXSleep;
    public ParticleSystem VFXBoss;
    [Multiline]
    public string contentDescription;
    public string tooltipHeader;

    private void OnMouseUp(){
		// Releasing the mouse always closes any tooltip opened by dragging over the enemy.
		cellsManager.HideTooltip();
	}

    private void OnMouseDrag(){
        // Holding and dragging shows the tooltip at the enemy's position instead of acting on it.
        cellsManager.ShowTooltip(tooltipHeader, contentDescription, true, transform.position);
    }

    private void OnMouseUpAsButton(){
		// A press longer than 0.3 by cellsManager.dragTime counts as a tooltip drag, so releasing
		// it only hides the tooltip and does not attack.
		if(cellsManager.dragTime > 0.3f){
			cellsManager.HideTooltip();
		}
		else{
			cellsManager.HideTooltip();
			// Interact changes HP first, so Win can then resolve a death or revive before Lose and
			// the UI refresh see the new state.
			Interact();
			Win();
			Lose();
			UpdateAdventureUI();
		    UpdateEnemyContentUI();
		}
	}

	/// <summary>
	/// Damage from outside a melee swing: resistant scales it down, then stupid scales it up. With
	/// value 10, resistantValue 50 and stupidValue 50, the value goes to 5 and then to 5 + 2 = 7.
	/// </summary>
	public void DecrementHealth(int value){
        if(!isMagic){
            if(isResistant){
                value = (int)(value*((100-resistantValue)/100f));
            }
            if(isStupid){
                value = value + (int)(value*(stupidValue/100f));
            }
            // The damage is dealt in full here, and wildmagic then hurts the player by a percent
            // of that already-modified amount.
            DealDamageToEnemy(value);
            if(isWildmagic){
                cellsManager.DecrementPlayerHP((int)(value*(wildmagicValue/100f)));
            }
            // This path checks Win and Lose itself, because it is reached from outside the click
            // handler.
            Win();
            Lose();
            UpdateAdventureUI();
            UpdateEnemyContentUI(); 
        }
        // A magic enemy takes none of this damage and only shows the immune text; there is no Win
        // or Lose check on this branch.
        if(isMagic){
            cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_immune"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
        }
	}
	  
	public void Interact(){
        // A plain attack only happens when no skill card and no class skill is waiting for a
        // target, so clicking to aim a skill never also triggers a melee swing.
        if(!skillCards[0].isWaitingForTarget && !skillCards[1].isWaitingForTarget && !skillCards[2].isWaitingForTarget && !classSkillCard.isWaitingForTarget){
            Attack();
        }
        // Both skill handlers run on every click, but each one acts only when a card is actually
        // waiting for a target.
        GotHitByTargetSkill();
        GotHitByWarlockSkill();
	}

	public void Attack(){
		// Range(0, 2) yields 0 or 1, so the default swing plays sound 4 or 5; crits and misses
		// replace it below.
		int attackSound = 4 + UnityEngine.Random.Range(0, 2);
		int attackParticles = 0;
		// This holds the player's damage to the enemy, rolled inclusively
		// between playerATKMin and playerATKMax. Random.Range with ints excludes the max, hence
		// the +1.
		int playerDamage = UnityEngine.Random.Range(cellsManager.playerATKMin, cellsManager.playerATKMax+1);
		// Crit roll: a crit happens when playerCriticalChance >= roll - (int)(luck * 0.2). With a
		// crit chance of 10 and luck 25 the bonus is 5, so rolls 0 to 15 crit, which is 16 of 100
		// outcomes.
		int randomCritChance = UnityEngine.Random.Range(0, 100);
        if(cellsManager.playerCriticalChance >= randomCritChance-(int)(gameManager.playerLuck*0.2)){
            // playerCriticalDamage is a percent multiplier: at 150, 8 damage becomes 12.
            playerDamage = (int)(playerDamage*(cellsManager.playerCriticalDamage/100f));
            cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_crit"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(255, 24, 0, 255));
            attackParticles = 1;
            attackSound = 24;
            Sequence shakeSequence = DOTween.Sequence();
            shakeSequence.Append(Camera.main.DOShakePosition(1f, 0.1f));
            // The camera is shaken and then eased back to its resting local position of (0, 0,
            // -10).
            shakeSequence.Append(Camera.main.transform.DOLocalMove(new Vector3(0f, 0f, -10f), 1f));
        }
        // Sturdy cuts and weak boosts the player's damage after the crit, so both scale the crit
        // result.
        if(isSturdy){
            playerDamage = (int)(playerDamage*((100-sturdyValue)/100f));
        }
        if(isWeak){
            playerDamage = playerDamage + (int)(playerDamage*(weakValue/100f));
        }
        bool trapIsActive = false;
        int missChance = 0;
        // Only the first open trap of the attackEnemyMiss type counts; the loop breaks, so the
        // penalties of several such traps do not stack.
        for (int i = 0; i < cellsManager.allCells.Length; i++){
            if(cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Trap && cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.attackEnemyMiss){
                trapIsActive = true;
                missChance = cellsManager.allCells[i].cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue;
                break;
            }
        }
        // Swift adds its chance on top of any trap penalty; with a trap at 20 and swiftChance 15,
        // missChance is 35.
        if(isSwift){
            missChance = missChance + swiftChance;
        }
		// With no miss source the blow always lands. Counterblow returns a percent of the player's
		// damage to the player, and a hit wakes a sleeping enemy.
		if(!trapIsActive && !isSwift){
			DealDamageToEnemy(playerDamage);
            if(isCounterblow){
                cellsManager.DecrementPlayerHP((int)(playerDamage*(counterblowValue/100f)));
            }
            WakeUp();
        }
		if(trapIsActive || isSwift){
			// The roll is 1 to 100 and a miss is roll <= missChance, so a missChance of 35 misses
			// on exactly 35 of the 100 values. A miss leaves the enemy asleep.
			int randomMissNum = UnityEngine.Random.Range(1, 101);
			if(randomMissNum <= missChance){
				cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_miss"), transform.position, new Color32(251, 243, 217, 255));
				attackSound = 25;
                attackParticles = 26;
			}
			if(randomMissNum > missChance){
				DealDamageToEnemy(playerDamage);
                if(isCounterblow){
                    cellsManager.DecrementPlayerHP((int)(playerDamage*(counterblowValue/100f)));
                }
                WakeUp();
            }
		}
		// The retaliation roll runs whether or not the swing missed. Slow lowers the roll, which
		// makes evading easier, and luck lowers it further in the first test.
		int randomEvadeNum = UnityEngine.Random.Range(0, 100);
        if(isSlow){
            randomEvadeNum = randomEvadeNum - slowChance;
        }
        // Accurate enemies can never be evaded.
        if(cellsManager.playerEvasion >= randomEvadeNum-(int)(gameManager.playerLuck*0.2) && !isAccurate){
			cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_evade"), new Vector3(-3.4f, 6.8f, 0f), new Color32(251, 243, 217, 255));
		}
        else if(cellsManager.playerEvasion < randomEvadeNum || isAccurate){
			bool enemyAttackAssistIsActive = false;
			// The enemyAttackAssist trap turns the strike into a strike from every awake open
			// enemy; the first matching open trap is enough.
			for (int j = 0; j < cellsManager.allCells.Length; j++){
				if(cellsManager.allCells[j].isOpen && cellsManager.allCells[j].cellContentType == Cell.contentType.Trap && cellsManager.allCells[j].cellContentTrap.GetComponent<CellContentTrap>().trapType == CellContentTrap.Type.enemyAttackAssist){
					enemyAttackAssistIsActive = true;
					break;
				}
			}
            bool uselessArmorIsActive = false;
            // Any open UselessArmor debuff area makes strikes go to HP even when the player has
            // armor.
            for (int j = 0; j < cellsManager.allCells.Length; j++){
                if(cellsManager.allCells[j].isOpen && cellsManager.allCells[j].cellContentType == Cell.contentType.AreaEffect && cellsManager.allCells[j].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[j].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.UselessArmor){
                    uselessArmorIsActive = true;
                }
            }
			// A sleeping enemy does not strike on its own, but it can still strike through the
			// assist trap branch below only if it is awake there too.
			if(!enemyAttackAssistIsActive && !isSleeping){
				// Armor soaks a whole strike for one point, whatever the attack value, but only
				// when the attack is above 0.
				if(cellsManager.playerArmorCurrent > 0 && !uselessArmorIsActive){
                    if(enemyATK > 0){
                        cellsManager.DecrementPlayerArmor(1);
                    }
                }
                else if(gameManager.playerClassId == 0 && cellsManager.playerHPCurrent/(float)cellsManager.playerHP <= 0.2){
                    if(enemyATK > 1){
                        cellsManager.DecrementPlayerHP(enemyATK-1);
                    }
                    else{
                        cellsManager.DecrementPlayerHP(enemyATK);
                    }
                }
                else{
                    cellsManager.DecrementPlayerHP(enemyATK);
                }
                // Every other open, awake, tricky enemy also strikes, using the same armor and
                // class 0 rules. Armor is rechecked per strike, so 1 armor absorbs only the first
                // of these.
                for (int i = 0; i < cellsManager.allCells.Length; i++){
                    if(this != cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>() && cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && !cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isTricky){
                        if(cellsManager.playerArmorCurrent > 0 && !uselessArmorIsActive){
                            if(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK > 0){
                                cellsManager.DecrementPlayerArmor(1);
                            }
                        }
                        else if(gameManager.playerClassId == 0 && cellsManager.playerHPCurrent/(float)cellsManager.playerHP <= 0.2){
                            if(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK > 1){
                                cellsManager.DecrementPlayerHP(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK-1);
                            }
                            else{
                                cellsManager.DecrementPlayerHP(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK);
                            }
                        }
                        else{
                            cellsManager.DecrementPlayerHP(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK);
                        }
                    }
                }
            }
			// Under the assist trap every open awake enemy strikes, this one included if it is
			// awake. Tricky enemies get no extra strike here because this loop replaces the one
			// above.
			if(enemyAttackAssistIsActive){
				for (int j = 0; j < cellsManager.allCells.Length; j++){
					if(cellsManager.allCells[j].isOpen && cellsManager.allCells[j].cellContentType == Cell.contentType.Enemy && !cellsManager.allCells[j].cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping){
                        if(cellsManager.playerArmorCurrent > 0 && !uselessArmorIsActive){
                            if(cellsManager.allCells[j].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK > 0){
                                cellsManager.DecrementPlayerArmor(1);
                            }
                        }                        
                        else if(gameManager.playerClassId == 0 && cellsManager.playerHPCurrent/(float)cellsManager.playerHP <= 0.2){
                            if(cellsManager.allCells[j].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK > 1){
                                cellsManager.DecrementPlayerHP(cellsManager.allCells[j].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK-1);
                            }
                            else{
                                cellsManager.DecrementPlayerHP(cellsManager.allCells[j].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK);
                            }
                        }
                        else{
                            cellsManager.DecrementPlayerHP(cellsManager.allCells[j].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK);
                        }
					}
				}
			}
            // Antimage and berserk trigger whenever the evasion check fails, even if this enemy is
            // asleep and struck nothing. Berserk grows enemyATK by berserkValue each time.
            if(isAntimage){
                cellsManager.DecrementPlayerMP(antimageValue);
            }
            if(isBerserk){
                enemyATK = enemyATK + berserkValue;
                UpdateEnemyContentUI();
            }
		}
		cellsManager.soundManager.PlaySFX(attackSound);
		// The hit effect is offset by up to 0.5 on each axis so repeated hits do not stack on one
		// spot.
		cellsManager.vfxManager.PlayOneShotVFX(transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f), attackParticles);
	}

	/// <summary>
	/// Raw subtraction with no modifiers or clamp. Callers apply resistances first and leave the
	/// death check to Win.
	/// </summary>
	public void DealDamageToEnemy(int damage){
		enemyHP -= damage;
		parentCell.cellsManager.ShowCombatText("-"+damage.ToString(), transform.position, new Color32(255, 24, 0, 255));
		PlayEnemyShakeAnimation();
	}

    public void PlayEnemyShakeAnimation(){
        Sequence shakeSequence = DOTween.Sequence();
        shakeSequence.Append(transform.DOShakePosition(0.1f, 0.05f));
        // After the shake the sprite is eased back to local (0, 0, 0), so it is expected to rest
        // at its parent's origin.
        shakeSequence.Append(transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f));
    }

    /// <summary>
    /// Clearing the flag before cellsManager.BlockBlockedCells lets the board treat this enemy as
    /// awake when blocking is worked out again.
    /// </summary>
    public void WakeUp(){
        isSleeping = false;
        enemySpriteRenderer.color = Color.white;
        cellsManager.BlockBlockedCells();
        VFXSleep.Stop();
    }

    public void Sleep(){
        isSleeping = true;
        enemySpriteRenderer.color = Color.magenta;
        // Neighbouring cells are unblocked around the parent first, and then the board-wide
        // blocking pass runs with isSleeping already true.
        parentCell.UnblockCellsAround();
        cellsManager.BlockBlockedCells();
        VFXSleep.Play();
    }

    public void GotHitByTargetSkill(){
        // Every card waiting for a target is applied to this enemy, and each one then gets its
        // target state, cooldown and mana cost handled at the end of the loop body.
        for (int i = 0; i < skillCards.Length; i++){
            if(skillCards[i].isWaitingForTarget){
                if(skillCards[i].skillSubtype == InventoryItemSkill.Subtype.Damage){
                    cellsManager.soundManager.PlaySFX(36);
                    cellsManager.vfxManager.PlayOneShotVFX(transform.position, 14);
                    Sequence hitSequence = DOTween.Sequence();
                    hitSequence.Append(Camera.main.DOShakePosition(1f, 0.1f));
                    hitSequence.Append(Camera.main.transform.DOLocalMove(new Vector3(0f, 0f, -10f), 1f));
                    // Same resistant-then-stupid chain as DecrementHealth. There is no Win call
                    // here; the click handler runs Win after Interact.
                    if(!isMagic){
                        int skillDamage = skillCards[i].skillDamage;
                        if(isResistant){
                            skillDamage = (int)(skillDamage*((100-resistantValue)/100f));
                        }
                        if(isStupid){
                            skillDamage = skillDamage + (int)(skillDamage*(stupidValue/100f));
                        }
                        DealDamageToEnemy(skillDamage);
                        if(isWildmagic){
                            cellsManager.DecrementPlayerHP((int)(skillDamage*(wildmagicValue/100f)));
                        }
                    }
                    if(isMagic){
                        cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_immune"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
                    }
                    // Damaging skills wake the enemy even when it is magic and took no damage.
                    WakeUp();
                }
                if(skillCards[i].skillSubtype == InventoryItemSkill.Subtype.Hex){
                    // Bosses and immune enemies resist the hex, but they are still woken and the
                    // card is still spent.
                    if(isBoss || isImmune){
                        cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_resist"), transform.position, new Color32(251, 243, 217, 255));
                        cellsManager.soundManager.PlaySFX(54);
                        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 32);
                    } 
                    else{
                        cellsManager.soundManager.PlaySFX(37);
                        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 15);
                        enemyHP = 5;
                        enemyATK = 0;
                        // Stripping abilities also takes back this enemy's leader and defender
                        // buffs from the others, so it must stay after the stat overwrite and
                        // before anything reads the flags.
                        deactivateAllAbilities();
                        int randomSpriteNumber = UnityEngine.Random.Range(0, skillCards[i].sourceHexSprites.Length);
                        enemySpriteRenderer.sprite = skillCards[i].sourceHexSprites[randomSpriteNumber];
                    }
                    WakeUp();
                }
                if(skillCards[i].skillSubtype == InventoryItemSkill.Subtype.Random){
                    // A key holder that is not immune is set to 0 HP, which Win then turns into a
                    // kill with the key dropped. A key-holding boss that is not immune gets both
                    // this and the resist text below.
                    if(hasKey && !isImmune){
                        enemyHP = 0;
                        cellsManager.soundManager.PlaySFX(38);
                        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 16);
                    }
                    if(isBoss || isImmune){
                        cellsManager.soundManager.PlaySFX(54);
                        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 32);
                        cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_resist"), transform.position, new Color32(251, 243, 217, 255));
                    }               
                    if(!isBoss && !hasKey && !isImmune){ 
                        cellsManager.soundManager.PlaySFX(38);
                        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 16);
                        // First roll 1 to 100: values 1 to 40 (40%) transform the enemy in place,
                        // and 41 to 100 (60%) remove it and replace the cell's content.
                        int randomNumber1 = UnityEngine.Random.Range(1, 101);
                        if(randomNumber1 <= 40){
                            WakeUp();
                            int randomNumber2 = UnityEngine.Random.Range(1, 101);
                            // Second roll: values below 75 (74 of 100) give a harmless form with 5
                            // HP and 0 ATK; 75 to 100 (26 of 100) give a form with 100 HP and 5
                            // ATK.
                            if(randomNumber2 < 75){
                                enemyHP = 5;
                                enemyATK = 0;
                                int randomSpriteNumber = UnityEngine.Random.Range(0, skillCards[i].sourceHexSprites.Length);
                                enemySpriteRenderer.sprite = skillCards[i].sourceHexSprites[randomSpriteNumber];
                            }
                            if(75 <= randomNumber2 && randomNumber2 < 101){
                                enemyHP = 100;
                                enemyATK = 5;
                                int randomSpriteNumber = UnityEngine.Random.Range(0, skillCards[i].sourceJabbawackMightyEnemySprites.Length);
                                enemySpriteRenderer.sprite = skillCards[i].sourceJabbawackMightyEnemySprites[randomSpriteNumber];
                            }
                        }
                        if(randomNumber1 > 40){
                            // Removal skips Win entirely, since enemyHP is untouched, so no EXP,
                            // kill count, key or quest item is granted.
                            GetComponent<BoxCollider2D>().enabled = false;
                            parentCell.TransformCellToEmpty();
                            parentCell.UnblockCellsAround();
                            cellsManager.BlockBlockedCells();
                            gameObject.SetActive(false);
                            if(isMarkedByWarlock){
                                // The shared mark effect would otherwise keep playing over the
                                // now-empty cell.
                                cellsManager.vfxManager.customParticleSystems[11].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                            }
                            // Third roll 1 to 100 splits into five bands of 20: coins, gems,
                            // health, mana or a trap. Each one activates the matching child object
                            // and generates its amount from the cellsManager chances.
                            int randomNumber3 = UnityEngine.Random.Range(1, 101);
                            if(1 <= randomNumber3 && randomNumber3 < 21){
                                parentCell.cellContentType = Cell.contentType.Coins;
                                parentCell.cellContentCoins.SetActive(true);
                                parentCell.cellContentCoins.GetComponent<CellContentCoins>().GenerateCoinsAmount(cellsManager.coinsContentChance1, cellsManager.coinsContentChance2);
                            }
                            if(21 <= randomNumber3 && randomNumber3 < 41){
                                parentCell.cellContentType = Cell.contentType.Gems;
                                parentCell.cellContentGems.SetActive(true);
                                parentCell.cellContentGems.GetComponent<CellContentGems>().GenerateGemsAmount(cellsManager.gemsContentChance1, cellsManager.gemsContentChance2);
                            }
                            if(41 <= randomNumber3 && randomNumber3 < 61){
                                parentCell.cellContentType = Cell.contentType.Health;
                                parentCell.cellContentHealth.SetActive(true);
                                parentCell.cellContentHealth.GetComponent<CellContentHealth>().GenerateHealthAmount(cellsManager.healthContentChance1, cellsManager.healthContentChance2);
                            }
                            if(61 <= randomNumber3 && randomNumber3 < 81){
                                parentCell.cellContentType = Cell.contentType.Mana;
                                parentCell.cellContentMana.SetActive(true);
                                parentCell.cellContentMana.GetComponent<CellContentMana>().GenerateManaAmount(cellsManager.manaContentChance1, cellsManager.manaContentChance2);
                            }
                            if(81 <= randomNumber3 && randomNumber3 < 101){
                                parentCell.cellContentType = Cell.contentType.Trap;
                                parentCell.cellContentTrap.SetActive(true);
                                // The trap's data is copied field by field from a random
                                // contentTrapsJabbawack entry, and the sprite and mana text are
                                // set from the copied values afterwards.
                                int randomTrapNumber = UnityEngine.Random.Range(0, cellsManager.contentTrapsJabbawack.Length);
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapName = cellsManager.contentTrapsJabbawack[randomTrapNumber].trapName;
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapDescription = cellsManager.contentTrapsJabbawack[randomTrapNumber].trapDescription;
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapCellContentSprite = cellsManager.contentTrapsJabbawack[randomTrapNumber].trapCellContentSprite;
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapType = (CellContentTrap.Type)cellsManager.contentTrapsJabbawack[randomTrapNumber].trapType;
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue = cellsManager.contentTrapsJabbawack[randomTrapNumber].trapPenaltyValue;
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapManacost = cellsManager.contentTrapsJabbawack[randomTrapNumber].trapManacost;
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapSpriteRenderer.sprite = parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapCellContentSprite;
                                parentCell.cellContentTrap.GetComponent<CellContentTrap>().textTrapManacost.text = "-" + parentCell.cellContentTrap.GetComponent<CellContentTrap>().trapManacost.ToString();
                            }
                            parentCell.ActivateContent();
                        }
                        // Runs for both the transform and the removal outcomes, so the new form
                        // never keeps the old abilities.
                        deactivateAllAbilities();
                    }
                }
                if(skillCards[i].skillSubtype == InventoryItemSkill.Subtype.Sleep){
                    cellsManager.soundManager.PlaySFX(39);
                    cellsManager.vfxManager.PlayOneShotVFX(transform.position, 17);
                    // Sleep has no boss or immune check, so any enemy can be put to sleep.
                    Sleep();
                }
                if(skillCards[i].skillSubtype == InventoryItemSkill.Subtype.Health){
                    cellsManager.soundManager.PlaySFX(40);
                    cellsManager.vfxManager.PlayOneShotVFX(transform.position, 18);
                    Sequence skillSequence = DOTween.Sequence();
                    skillSequence.Append(Camera.main.DOShakePosition(1f, 0.1f));
                    skillSequence.Append(Camera.main.transform.DOLocalMove(new Vector3(0f, 0f, -10f), 1f));
                    if(!isMagic){
                        int skillDamage = skillCards[i].skillDamage;
                        if(isResistant){
                            skillDamage = (int)(skillDamage*((100-resistantValue)/100f));
                        }
                        if(isStupid){
                            skillDamage = skillDamage + (int)(skillDamage*(stupidValue/100f));
                        }
                        // The player heals half the damage, capped at the enemy's remaining HP.
                        // With a skill damage of 12 and 8 HP left, the heal is 4; with 20 HP left
                        // it is 6.
                        if(skillDamage <= enemyHP){
                            cellsManager.RestorePlayerHP((int)(skillDamage * 0.5), 3, 28, 0);
                        }
                        if(skillDamage > enemyHP){
                            cellsManager.RestorePlayerHP((int)(enemyHP * 0.5), 3, 28, 0);
                        }
                        // The heal is worked out before the damage lands, while enemyHP still
                        // holds the pre-hit value.
                        DealDamageToEnemy(skillDamage);
                        if(isWildmagic){
                            cellsManager.DecrementPlayerHP((int)(skillDamage*(wildmagicValue/100f)));
                        }
                    }
                    if(isMagic){
                        cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_immune"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
                    }
                    WakeUp();
                }
                if(skillCards[i].skillSubtype == InventoryItemSkill.Subtype.Disarm){
                    if(isBoss || isImmune){
                        cellsManager.soundManager.PlaySFX(54);
                        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 32);
                        cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_resist"), transform.position, new Color32(251, 243, 217, 255));
                    }   
                    else{
                        cellsManager.soundManager.PlaySFX(41);
                        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 19);
                        enemyATK = 0;
                        WakeUp();
                    }
                }
                // Spending the card happens for every subtype, including the resisted and immune
                // outcomes.
                skillCards[i].AwakeTargetSkill();
                skillCards[i].ActivateCooldown();
                skillCards[i].SpendMana();
                cellsManager.cursorManager.ToggleSwordCursor();
            }
        }
    }

    public void GotHitByWarlockSkill(){
        // The class 5 targeted skill only marks the enemy and moves the shared mark effect onto
        // it. The mark drains the enemy to heal the hero on each move the hero makes.
        if(cellsManager.gameManager.playerClassId == 5 && classSkillCard.isWaitingForTarget){
            // The mark stays set until Win clears it, and the Random skill's removal branch stops
            // the shared effect.
            isMarkedByWarlock = true;
            cellsManager.soundManager.PlaySFX(79);
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 38);
            cellsManager.vfxManager.customParticleSystems[11].Play();
            cellsManager.vfxManager.customParticleSystems[11].gameObject.transform.position = transform.position;
            classSkillCard.AwakeTargetSkill();
            classSkillCard.ActivateCooldown();
            cellsManager.cursorManager.ToggleSwordCursor();
        }
    }

	public void Win(){
		// Nothing happens above 0 HP, which is why every caller can run Win after any action.
		if(enemyHP <= 0){
			bool undeadAreaIsActive = false;
			int undeadAreaChance = 0;
			// No break, so if several open Undead debuff areas exist, the last one scanned sets
			// the chance.
			for (int i = 0; i < cellsManager.allCells.Length; i++){
				if(cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.Undead){
					undeadAreaIsActive = true;
					undeadAreaChance = cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().effectValue;
				}
			}
            // One roll from 0 to 99 serves both revive checks. A chance of 30 revives on rolls 0
            // to 30, which is 31 of 100. The enemy's own undead is tried first, and the area
            // chance only if that fails.
            int randomChanceNum = UnityEngine.Random.Range(0, 100);
            if(isUndead && undeadChance >= randomChanceNum){
                enemyHP = 1;
                cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_revive"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
                cellsManager.soundManager.PlaySFX(53);
                cellsManager.vfxManager.PlayOneShotVFX(transform.position, 25);
            }
            else if(undeadAreaIsActive && undeadAreaChance >= randomChanceNum){
                enemyHP = 1;
                cellsManager.ShowCombatText(LocalizationManager.Localize("combat_text_revive"), transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
                cellsManager.soundManager.PlaySFX(53);
                cellsManager.vfxManager.PlayOneShotVFX(transform.position, 25);
            }              
            else{
                cellsManager.soundManager.PlaySFX(26);    
                if(isBoss){
                    VFXBoss.Stop();
                }
                // The collider is disabled first, so the dead enemy can no longer be clicked while
                // the cell is being changed.
                GetComponent<BoxCollider2D>().enabled = false;
                cellsManager.cursorManager.ResetCursor();
                parentCell.TransformCellToEmpty();
                parentCell.UnblockCellsAround();
                cellsManager.BlockBlockedCells();
                bool breakExpLootIsActive = false;
                // Any open Experience debuff area withholds the EXP, but the kill is still counted
                // through UpdateSummaryInfo(0).
                for (int i = 0; i < cellsManager.allCells.Length; i++){
                    if(cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff && cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.Experience){
                        breakExpLootIsActive = true;
                    }
                }
                if(!breakExpLootIsActive){
                    IncrementExp(enemyEXP);
                    UpdateSummaryInfo(enemyEXP);
                }
                if(breakExpLootIsActive){
                    UpdateSummaryInfo(0);
                }
                if(cellsManager.gameManager.playerClassId == 5){
                    // Class 5 heals by a twentieth of the base HP, with integer division: a base
                    // of 60 heals 3, and a base below 20 heals 0.
                    cellsManager.RestorePlayerHP(referenceEnemy.enemyHP / 20, 39, 92, 1);
                }
                if(isMarkedByWarlock){
                    cellsManager.vfxManager.customParticleSystems[11].Stop();
                }
                isMarkedByWarlock = false;
                // The drops set the cell's content type themselves, so they come after
                // TransformCellToEmpty. If both a key and a quest item drop, the quest item's type
                // is the one left, since it is set last.
                DropKey();
                DropQuestItem();
                // This enemy's leader and defender buffs are removed from the others before bloody
                // and cannibal enemies gain from the kill.
                deactivateAllAbilities();
                ActivateBloodyAbility();
                ActivateCannibalAbility();
                cellsManager.tasksManager.IncrementTaskProgress(26, 1);
                cellsManager.tasksManager.IncrementTaskProgress(27, 1);
                cellsManager.tasksManager.IncrementTaskProgress(28, 1);
                // Deactivating last keeps the component usable for all the board scans above,
                // which compare against this.
                gameObject.SetActive(false);
            }
		}
	}

    public void DropKey(){
        if(hasKey){
            cellContentKey.SetActive(true);
            parentCell.cellContentType = Cell.contentType.Key;
            cellsManager.soundManager.PlaySFX(31);
            cellsManager.vfxManager.PlayOneShotVFX(transform.position + new Vector3(0f, 0.3f, 0f), 12);
        }
    }

    public void DropQuestItem(){
        if(isBoss){
            cellContentQuestItem.SetActive(true);
            // The quest item takes on this enemy's tier.
            cellContentQuestItem.GetComponent<CellContentQuestItem>().questItemTier = enemyTier;
            parentCell.cellContentType = Cell.contentType.QuestItem;
            cellsManager.soundManager.PlaySFX(31);
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 47);
        }
    }

	public void Lose(){
		cellsManager.Lose();
	}
	
	public void UpdateAdventureUI(){
		cellsManager.UpdateAdventureUI();
	}

    public void UpdateEnemyContentUI(){
        textEnemyHealth.text = enemyHP.ToString();
        textEnemyAttack.text = enemyATK.ToString();
        // ATK is shown green above the baseline, red below it and in the default colour when
        // equal; HP is only green above the baseline, never red.
        if(enemyATK > referenceEnemy.enemyATK){
            textEnemyAttack.color = new Color32(36, 255, 0, 255);
        }
        if(enemyATK < referenceEnemy.enemyATK){
            textEnemyAttack.color = new Color32(255, 24, 0, 255);
        }
        if(enemyATK == referenceEnemy.enemyATK){
            textEnemyAttack.color = new Color32(251, 243, 217, 255);
        }
        if(enemyHP > referenceEnemy.enemyHP){
            textEnemyHealth.color = new Color32(36, 255, 0, 255);
        }
        if(enemyHP <= referenceEnemy.enemyHP){
            textEnemyHealth.color = new Color32(251, 243, 217, 255);
        }
        // Both icons and the text are cleared first so that abilities removed since the last
        // refresh do not linger.
        contentDescription = null;
        enemyAbilityIcon1.GetComponent<SpriteRenderer>().sprite = null;
        enemyAbilityIcon2.GetComponent<SpriteRenderer>().sprite = null;
        // The generic description is used only when no ability flag is set; otherwise the text is
        // built only from ability lines, since appending to null yields just the appended string.
        if(isSwift || 
            isAccurate || 
            isUndead || 
            isSturdy || 
            isResistant || 
            isTricky || 
            isLeader || 
            isDefender || 
            isAntimage ||
            isBerserk ||
            isFanatic ||
            isArcane ||
            isBloody ||
            isCannibal ||
            isPrepared ||
            isMagic ||
            isImmune ||
            isCounterblow ||
            isWildmagic ||
            isWeak ||
            isStupid ||
            isSlow
            ){
        }
        else{
            contentDescription = LocalizationManager.Localize("tooltip_content_enemy_description");
        }
        // Abilities are checked in a fixed order, and that order decides which two get the icon
        // slots.
        if(isSwift){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_1") + "\n";
            ApplyAbilityIcon(0);
        }
        if(isAccurate){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_2") + "\n";
            ApplyAbilityIcon(1);
        }
        if(isUndead){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_3") + "\n";
            ApplyAbilityIcon(2);
        }
        if(isSturdy){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_4") + "\n";
            ApplyAbilityIcon(3);
        }
        if(isResistant){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_5") + "\n";
            ApplyAbilityIcon(4);
        }
        if(isTricky){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_6") + "\n";
            ApplyAbilityIcon(5);
        }
        if(isLeader){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_7") + "\n";
            ApplyAbilityIcon(6);
        }
        if(isDefender){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_8") + "\n";
            ApplyAbilityIcon(7);
        }
        if(isAntimage){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_9") + "\n";
            ApplyAbilityIcon(8);
        }
        if(isBerserk){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_10") + "\n";
            ApplyAbilityIcon(9);
        }
        if(isFanatic){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_11") + "\n";
            ApplyAbilityIcon(10);
        }
        if(isArcane){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_12") + "\n";
            ApplyAbilityIcon(11);
        }
        if(isBloody){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_13") + "\n";
            ApplyAbilityIcon(12);
        }
        if(isCannibal){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_14") + "\n";
            ApplyAbilityIcon(13);
        }
        if(isPrepared){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_15") + "\n";
            ApplyAbilityIcon(14);
        }
        if(isMagic){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_16") + "\n";
            ApplyAbilityIcon(15);
        }
        if(isImmune){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_17") + "\n";
            ApplyAbilityIcon(16);
        }
        if(isCounterblow){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_18") + "\n";
            ApplyAbilityIcon(17);
        }
        if(isWildmagic){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_19") + "\n";
            ApplyAbilityIcon(18);
        }
        if(isWeak){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_20") + "\n";
            ApplyAbilityIcon(19);
        }
        if(isStupid){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_21") + "\n";
            ApplyAbilityIcon(20);
        }
        if(isSlow){
            contentDescription = contentDescription + LocalizationManager.Localize("tooltip_enemy_ability_22") + "\n";
            ApplyAbilityIcon(21);
        }
    }

    public void ApplyAbilityIcon(int number){
        // Filling slot 2 is checked before slot 1. Swapping the checks would let a single call
        // fill slot 1 and then copy the same icon into slot 2. Once both slots are set, later
        // abilities get no icon.
        if(enemyAbilityIcon1.GetComponent<SpriteRenderer>().sprite != null && enemyAbilityIcon2.GetComponent<SpriteRenderer>().sprite == null){
            // number indexes enemyAbilitySprites from 0 to 21 in the same order as the tooltip
            // lines.
            enemyAbilityIcon2.GetComponent<SpriteRenderer>().sprite = cellsManager.enemyAbilitySprites[number];
        }
        if(enemyAbilityIcon1.GetComponent<SpriteRenderer>().sprite == null && enemyAbilityIcon2.GetComponent<SpriteRenderer>().sprite == null){
            enemyAbilityIcon1.GetComponent<SpriteRenderer>().sprite = cellsManager.enemyAbilitySprites[number];
        }
    }
	
    public void IncrementExp(int amount){
        gameManager.IncrementExp(amount);
    }

    public void UpdateSummaryInfo(int expAmount) {
		// Each call counts one kill, even when expAmount is 0.
		cellsManager.summaryEXPGained = cellsManager.summaryEXPGained + expAmount;
		cellsManager.summaryKills = cellsManager.summaryKills + 1;
	}

    public void activateLeaderAbility(){
        if(isLeader){
            for (int i = 0; i < cellsManager.allCells.Length; i++){
                // Unlike the bloody and cannibal scans, there is no isOpen check, so the buff
                // reaches enemies on unopened cells too.
                if(this != cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>() && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy){
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK + leaderValue;
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                }
            }
        }
        UpdateAdventureUI();
    }

    public void deactivateLeaderAbility(){
        if(isLeader){
            for (int i = 0; i < cellsManager.allCells.Length; i++){
                if(this != cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>() && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy){
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK - leaderValue;
                    // The removed amount is clamped at 0 ATK, so taking the buff back after other
                    // attack losses never goes negative.
                    if(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK < 0){
                        cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = 0;
                    }
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                }
            }
        }
        UpdateAdventureUI();
    }

    public void activateDefenderAbility(){
        if(isDefender){
            for (int i = 0; i < cellsManager.allCells.Length; i++){
                if(this != cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>() && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy){
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP + defenderValue;
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                }
            }
        }
        UpdateAdventureUI();
    }

    public void deactivateDefenderAbility(){
        if(isDefender){
            for (int i = 0; i < cellsManager.allCells.Length; i++){
                if(this != cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>() && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy){
                    // Removing defender HP is clamped to 1, so taking the buff back can reduce
                    // enemies but never kill them.
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP - defenderValue;
                    if(cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP <= 0){
                        cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = 1;
                    }
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
                }
            }
        }
        UpdateAdventureUI();
    }

    public void ActivateBloodyAbility(){
        for (int i = 0; i < cellsManager.allCells.Length; i++){
            // Only other open enemies that are bloody gain their own bloodyValue of ATK, once per
            // kill that reaches this method.
            if(this != cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>() && cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isBloody){
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK + cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().bloodyValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
    }

    public void ActivateCannibalAbility(){
        for (int i = 0; i < cellsManager.allCells.Length; i++){
            // Only other open enemies that are cannibal gain their own cannibalValue of HP, once
            // per kill.
            if(this != cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>() && cellsManager.allCells[i].isOpen && cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy && cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isCannibal){
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP = cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP + cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().cannibalValue;
                cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().UpdateEnemyContentUI();
            }
        }
    }

    public void deactivateAllAbilities(){
        // The buff removals check isLeader and isDefender, so they must run before those flags are
        // cleared below, or the buffs would stay on the other enemies.
        deactivateLeaderAbility();
        deactivateDefenderAbility();

        isSwift = false;
        isAccurate = false;
        isUndead = false;
        isSturdy = false;
        isResistant = false;
        isTricky = false;
        isLeader = false;
        isDefender = false;
        isAntimage = false;
        isBerserk = false;
        isFanatic = false;
        isArcane = false;
        isBloody = false;
        isCannibal = false;
        isPrepared = false;
        isMagic = false;
        isImmune = false;
        isCounterblow = false;
        isWildmagic = false;
        isWeak = false;
        isStupid = false;
        isSlow = false;
    }
}
