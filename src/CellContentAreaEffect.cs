/*
 * Runs an area card whose effect depends on its type and subtype pair. ActivateAreaEffect copies
 * the starting counter, refreshes the counter display through Prime, and then applies one-time
 * changes to matching cells held by the cells manager: sleeping enemies, harder events, multiplied
 * coins or gems, divided health potions, swapped enemy sprites, or a flag on the next recovery.
 * Each Count call ticks the counter down with a shake. When the counter reaches zero, the display
 * resets and TriggerCounterAreaEffect applies the delayed effect, such as draining or restoring
 * the player's mana or health. Holding the card shows its description as a tooltip.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CellContentAreaEffect : MonoBehaviour
{
    [Header("Values: picked from reference area.")]
    [Multiline] public string areaDescription;
    /// <summary>
    /// The meaning depends on the subtype: a multiplier for DoubleGold and DoubleGems, a divisor
    /// for UselessHealthPotions, an amount added to event difficulty for Events, and the mana or
    /// health amount for counter effects.
    /// </summary>
    public int effectValue;
    /// <summary>
    /// Starting value that ActivateAreaEffect copies into counterValueCurrent; zero means the card
    /// starts with no counter shown.
    /// </summary>
    public int counterValue;
    public Type areaType;
    public Subtype areaSubtype;
    public Sprite areaSprite;
    
    [Header("References: set up in inspector.")]
    public CellsManager cellsManager;
    public SpriteRenderer spriteRendererCardArea;
    public SpriteRenderer spriteRendererIconCounter;
    public TextMeshProUGUI textCardCounter;
    public TextMeshProUGUI textCardFloor;
    
    /// <summary>
    /// Live countdown that Count lowers; Prime and Count read it to choose between the dark tint
    /// with a number and the plain white card.
    /// </summary>
    [Header("Values: gameplay.")]
    public int counterValueCurrent;

    /// <summary>
    /// Unity serializes enums as integers, so reordering members changes values already saved in
    /// scenes; the order matches the enum on the scriptable object.
    /// </summary>
    public enum Type
    {
        Debuff, UntilAllCardsOpen, Buff, MovesCounter
    }
    
    public enum Subtype
    {
        HeroPowerCooldown, 
        Key, 
        SpoiledMana, 
        SleepingEnemies, 
        Experience, 
        Traps, 
        Events, 
        HeroPowerHealthDamage, 
        UselessArmor, 
        DoubleGold, 
        LoseMana,
        SpellCooldownIncrease, 
        SpellHandUse, 
        DoubleGems, 
        Recovery,
        LoseHealth,
        SpellCooldownReverse, 
        CardsRummage,        
        Mana, 
        LoseArmor, 
        UselessHealthPotions, 
        Undead, 
        HeroPowerManaDamage, 
        Health
    }
    
    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }
    
    /// <summary>
    /// Unity calls this every frame while the mouse is held on the collider, so the tooltip stays
    /// up for as long as the card is pressed.
    /// </summary>
    private void OnMouseDrag()
    {
        cellsManager.ShowTooltip("tooltip_content_floor_header", areaDescription, transform.position);
    }

    /// <summary>
    /// A release after a drag time above 0.3 counts as a drag. The card has no click action, so
    /// both paths only hide the tooltip.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
            return;
        }

        cellsManager.HideTooltip();
    }

    public void ActivateAreaEffect()
    {
        // The counter is reset before Prime so that the display shows the fresh value.
        counterValueCurrent = counterValue;
        Prime();
        // Each block below tests one exact type and subtype pair; any other pair does nothing in
        // this method.
        if (areaType == Type.Buff && areaSubtype == Subtype.SleepingEnemies)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
                {
                    // A sleeping enemy is also tinted magenta as the visible sign.
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().isSleeping = true;
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemySpriteRenderer.color = Color.magenta;
                }
            }
        }

        if (areaType == Type.Debuff && areaSubtype == Subtype.Events)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Event)
                {
                    // For example, difficulty 4 with effectValue 2 becomes 6.
                    cellsManager.allCells[i].cellContentEvent.GetComponent<CellContentEvent>().eventDifficulty += effectValue;
                }
            }
        }

        if (areaType == Type.Buff && areaSubtype == Subtype.DoubleGold)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Coins)
                {
                    // This multiplies whatever amount the coin card holds now, e.g. 3 with
                    // effectValue 2 becomes 6 and the label reads +6. A later GenerateCoinsAmount
                    // call would overwrite it.
                    cellsManager.allCells[i].cellContentCoins.GetComponent<CellContentCoins>().coinsAmount *= effectValue;
                    cellsManager.allCells[i].cellContentCoins.GetComponent<CellContentCoins>().textCoinsAmount.text ="+" + cellsManager.allCells[i].cellContentCoins.GetComponent<CellContentCoins>().coinsAmount.ToString();
                }
            }
        }
        
        if (areaType == Type.Buff && areaSubtype == Subtype.DoubleGems)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Gems)
                {
                    // Same as gold: the current gem amount is multiplied and the label is
                    // rewritten.
                    cellsManager.allCells[i].cellContentGems.GetComponent<CellContentGems>().gemsAmount *= effectValue;
                    cellsManager.allCells[i].cellContentGems.GetComponent<CellContentGems>().textGemsAmount.text ="+" + cellsManager.allCells[i].cellContentGems.GetComponent<CellContentGems>().gemsAmount.ToString();
                }
            }
        }

        if (areaType == Type.Debuff && areaSubtype == Subtype.Recovery)
        {
            // Only a flag is set here; the cells manager reads it elsewhere.
            cellsManager.isNextRecoveryUseless = true;
        }
        
        if (areaType == Type.Debuff && areaSubtype == Subtype.CardsRummage)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Enemy)
                {
                    // The integer Random.Range excludes its upper bound, so any index from 0 to
                    // Length-1 can come up. Each enemy rolls separately.
                    cellsManager.allCells[i].cellContentEnemy.GetComponent<CellContentEnemy>().enemySpriteRenderer.sprite = cellsManager.spritesCardsRummage[Random.Range(0, cellsManager.spritesCardsRummage.Length)];
                }
            }
        }
        
        if (areaType == Type.Debuff && areaSubtype == Subtype.UselessHealthPotions)
        {
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].cellContentType == Cell.contentType.Health)
                {
                    // Integer division is used, and an amount of 1 is skipped. For example, with
                    // effectValue 2, 5 becomes 2 and 1 stays 1; with effectValue 4, 3 becomes 0.
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount > 1)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount /= effectValue;
                    }
                    
                    // Positive amounts get a plus sign; zero or less is shown bare, such as "0".
                    if (cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount > 0)
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text ="+" + cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                    }
                    else
                    {
                        cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text = cellsManager.allCells[i].cellContentHealth.GetComponent<CellContentHealth>().healthAmount.ToString();
                    }
                }
            }
        }
    }

    public void Prime()
    {
        // A positive counter shows its number and icon and darkens the card to a grey tint. Zero
        // clears them and restores the white tint. A negative counter matches neither branch and
        // leaves the visuals as they are.
        if (counterValueCurrent > 0)
        {
            textCardCounter.text = counterValueCurrent.ToString();
            spriteRendererIconCounter.enabled = true;
            spriteRendererCardArea.color = new Color32(49, 49, 49, 255);
        }
        
        if (counterValueCurrent == 0)
        {
            textCardCounter.text = string.Empty;
            spriteRendererIconCounter.enabled = false;
            spriteRendererCardArea.color = new Color32(255, 255, 255, 255);
        }
    }

    public void Count()
    {
        // The counter is only decremented while it is positive, and each decrement shakes the
        // card.
        if (counterValueCurrent > 0)
        {
            counterValueCurrent--;
            textCardCounter.text = counterValueCurrent.ToString();
            PlayCardShakeAnimation();
        }

        if (counterValueCurrent == 0)
        {
            textCardCounter.text = string.Empty;
            spriteRendererIconCounter.enabled = false;
            spriteRendererCardArea.color = new Color32(255, 255, 255, 255);
        }

        // This check runs after the decrement step, so the effect fires on the call that reaches
        // zero and on any later call made while the counter is already zero.
        if (counterValueCurrent == 0)
        {
            TriggerCounterAreaEffect();
        }
    }

    public void TriggerCounterAreaEffect()
    {
        if (areaType == Type.UntilAllCardsOpen && areaSubtype == Subtype.Key)
        {
            cellsManager.soundManager.PlaySFX(93);
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 41);
        }
        
        // The mana is drained first, and then every skill card in the cells manager is sent to
        // rest.
        if (areaType == Type.MovesCounter && areaSubtype == Subtype.LoseMana)
        {
            cellsManager.DecrementPlayerMP(effectValue);
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 42);

            for (int i = 0; i < cellsManager.allSkillCards.Length; i++)
            {
                cellsManager.allSkillCards[i].SendToRestOtherSkills();
            }
        }
        
        if (areaType == Type.MovesCounter && areaSubtype == Subtype.LoseHealth)
        {
            cellsManager.soundManager.PlaySFX(94);
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 43);
            // Damage is applied before Lose is called.
            cellsManager.DecrementPlayerHP(effectValue);
            cellsManager.Lose();
        }
        
        if (areaType == Type.UntilAllCardsOpen && areaSubtype == Subtype.Mana)
        {
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 44);
            cellsManager.RestorePlayerMP(effectValue);
        }
        
        if (areaType == Type.UntilAllCardsOpen && areaSubtype == Subtype.Health)
        {
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 45);
            cellsManager.RestorePlayerHP(effectValue, 3, 28, 0);
        }
    }

    public void PlayCardShakeAnimation()
    {
        // The card shakes for 0.1 seconds with strength 0.05. It then moves to local position
        // (0,0,0) over one second, so it always ends at its parent's origin.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOShakePosition(0.1f, 0.05f, 10, 90, false, true));
        sequence.Append(transform.DOLocalMove(new Vector3(0, 0, 0), 1.0f));
    }
}
