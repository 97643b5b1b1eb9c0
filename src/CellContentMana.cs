/*
 * Handles a mana card: a short click restores manaAmount MP to the player. For each open
 * SpoiledMana debuff area effect, it then deals the same amount as HP damage and calls Lose,
 * before emptying the cell. GenerateManaAmount picks the amount, 1 to 3, and its sprite from a
 * luck-shifted roll.
 */
using System;
using TMPro;
using UnityEngine;

public class CellContentMana : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public Sprite[] manaSprites;
    public int manaAmount;
    public TextMeshProUGUI textManaAmount;

    [Multiline]
    public string contentDescription;
    public string tooltipHeader;

    void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    void OnMouseDrag()
    {
        cellsManager.ShowTooltip(this.tooltipHeader, this.contentDescription, this.transform.position);
    }

    private void OnMouseUpAsButton()
    {
        // Above 0.3 the release only ends a tooltip hold and nothing is consumed.
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            cellsManager.cursorManager.ResetCursor();
            IncrementMana(manaAmount);
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].isOpen == true && cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect)
                {
                    if (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.Debuff &&
                        cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.SpoiledMana)
                    {
                        // The damage equals the mana just gained, and Lose is called once for
                        // every matching effect found.
                        cellsManager.DecrementPlayerHP(manaAmount);
                        cellsManager.Lose();
                    }
                }
            }
            cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 51);
            // Disabling the collider before emptying the cell stops any further click from
            // reaching this card.
            this.GetComponent<BoxCollider2D>().enabled = false;
            parentCell.TransformCellToEmpty();
            UpdateAdventureUI();
            this.gameObject.SetActive(false);
        }
    }

    public void GenerateManaAmount(int chance1, int chance2)
    {
        // Range(0, 100) gives 0 to 99, and half the luck is added after truncation. With chance1
        // 50, chance2 85 and luck 21: a roll of 45 plus 10 gives 55, which falls in the middle
        // band, so 2 mana. A negative total matches no branch and leaves the sprite and amount
        // unchanged.
        int manaLuckRandom = UnityEngine.Random.Range(0, 100) + (int)(cellsManager.playerLuck * 0.5f);

        if (0 <= manaLuckRandom && manaLuckRandom < chance1)
        {
            GetComponent<SpriteRenderer>().sprite = manaSprites[0];
            manaAmount = 1;
        }
        else if (chance1 <= manaLuckRandom && manaLuckRandom < chance2)
        {
            GetComponent<SpriteRenderer>().sprite = manaSprites[1];
            manaAmount = 2;
        }
        else if (chance2 <= manaLuckRandom)
        {
            GetComponent<SpriteRenderer>().sprite = manaSprites[2];
            manaAmount = 3;
        }
        this.textManaAmount.text = "+" + manaAmount.ToString();
    }

    public void IncrementMana(int amount)
    {
        cellsManager.RestorePlayerMP(amount);
    }

    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }
}
