/*
 * Gem pickup tile. Generation picks one of three sizes from a luck-adjusted roll, and a tap
 * collects it, adds the gems to GameManager and the run summary, empties the cell and hides the
 * tile.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
 
public class CellContentGems : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public GameManager gameManager;
    public Sprite[] gemsSprites;
    public int gemsAmount;
    public TextMeshProUGUI textGemsAmount;
 
    [Header ("Tooltip Texts:")]
    [Multiline (5)]
    public string contentDescription;
    public string tooltipHeader;
 
    void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }
    void OnMouseDrag()
    {
        cellsManager.ShowTooltip(tooltipHeader, contentDescription, gameObject.transform.position);
    }
 
    void OnMouseUpAsButton()
    {
        // Presses held beyond 0.3 only close the tooltip; a short tap collects.
        if (cellsManager.dragTime > 0.3f)
            cellsManager.HideTooltip();
        else
        {
            cellsManager.HideTooltip();
            cellsManager.cursorManager.ResetCursor();
            IncrementGems(gemsAmount);
            // Disabling the collider stops further clicks on this tile.
            GetComponent<BoxCollider2D>().enabled = false;
            parentCell.TransformCellToEmpty();
            UpdateAdventureUI ();
            UpdateSummaryInfo (gemsAmount);
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 50);
            gameObject.SetActive(false);
        }
    }
 
    public void GenerateGemsAmount(int chance1, int chance2)
    {
        // Rolls 0 to 99 plus half the player's luck, truncated. Below chance1 gives 1 gem, below
        // chance2 gives 2, otherwise 3; e.g. chance1 60, chance2 90, luck 10: a roll of 57 becomes
        // 62, so 2 gems.
        int gemsChance = Random.Range(0,100) + (int)(cellsManager.playerLuck*0.5f);
        if (0 <= gemsChance && gemsChance < chance1)
        {
            GetComponent<SpriteRenderer>().sprite = gemsSprites[0];
            gemsAmount = 1;
        }
        else if (chance1 <= gemsChance && gemsChance < chance2)
        {
            GetComponent<SpriteRenderer>().sprite = gemsSprites[1];
            gemsAmount = 2;
        }
        else if (chance2 <= gemsChance)
        {
            GetComponent<SpriteRenderer>().sprite = gemsSprites[2];
            gemsAmount = 3;
        }
        textGemsAmount.text = "+" + gemsAmount.ToString();
    }
 
    public void IncrementGems(int amount)
    {
        gameManager.IncrementGems(amount);
    }
 
    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }
 
    public void UpdateSummaryInfo(int gemsAmount)
    {
        cellsManager.summaryGemsCollected += gemsAmount;
    }
}
