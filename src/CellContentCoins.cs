/*
 * A coin card on the board. GenerateCoinsAmount rolls a luck-weighted number against two
 * thresholds to choose one of three sprites and an amount. Holding the card shows a tooltip. A
 * release after a drag time above 0.3 only hides the tooltip; a shorter one adds the coins through
 * the game manager, empties the cell, refreshes the UI and summary, plays an effect and hides the
 * card.
 */
using TMPro;
using UnityEngine;

public class CellContentCoins : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public GameManager gameManager;
    public Sprite[] coinsSprites;
    public int coinsAmount;
    public TextMeshProUGUI textCoinsAmount;
    [Multiline] public string contentDescription;
    public string tooltipHeader;

    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    private void OnMouseDrag()
    {
        cellsManager.ShowTooltip(tooltipHeader, contentDescription, transform.position);
    }

    private void OnMouseUpAsButton()
    {
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
            return;
        }
        
        cellsManager.HideTooltip();
        cellsManager.cursorManager.ResetCursor();
        IncrementCoins(coinsAmount);
        GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        UpdateAdventureUI();
        UpdateSummaryInfo(coinsAmount);
        cellsManager.vfxManager.PlayOneShotVFX(transform.position, 49);
        gameObject.SetActive(false);
    }

    public void GenerateCoinsAmount(int chance1, int chance2)
    {
        // The roll is 0 to 99 plus half the luck, truncated. For example, with chance1 50, chance2
        // 85 and luck 20, a roll of 45 gives 55, so the middle sprite is used and 2 to 5 coins. A
        // result of 85 or more gives 6 to 10. A negative result matches no branch and keeps the
        // old sprite and amount.
        int chance = Random.Range(0, 100) + (int)(cellsManager.playerLuck * 0.5);

        if (0 <= chance && chance < chance1)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = coinsSprites[0];
            coinsAmount = 1;
        }
        else if (chance1 <= chance && chance < (chance2))
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = coinsSprites[1];
            coinsAmount = Random.Range(2, 6);
        }
        else if ((chance2) <= chance)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = coinsSprites[2];
            coinsAmount = Random.Range(6, 11);
        }
            
        textCoinsAmount.text = "+" + coinsAmount;
    }

    public void IncrementCoins(int amount)
    {
        gameManager.IncrementCoins(amount);
    }
    
    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }

    public void UpdateSummaryInfo(int coinsAmount)
    {
        cellsManager.summaryCoinsCollected += coinsAmount;
    }
}
