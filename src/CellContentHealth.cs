/*
 * Health pickup tile. Generation picks one of three sizes from a luck-adjusted roll, and a tap
 * passes the amount to the cells manager's HP restore, empties the cell and hides the tile. For
 * player class 5 the amount is negated and shown in red.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
 
public class CellContentHealth : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public Sprite[] healthSprites;
    public int healthAmount;
    public TextMeshProUGUI textHealthAmount;
 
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
        if (cellsManager.dragTime > 0.3f)
            cellsManager.HideTooltip();
        else
        {
            cellsManager.HideTooltip();
            cellsManager.cursorManager.ResetCursor();
            IncrementHealth(healthAmount);
            GetComponent<BoxCollider2D>().enabled = false;
            parentCell.TransformCellToEmpty();
            UpdateAdventureUI ();
            cellsManager.vfxManager.PlayOneShotVFX(transform.position, 52);
            gameObject.SetActive(false);
        }
    }
 
    public void GenerateHealthAmount(int chance1, int chance2)
    {
        // Same banding as gems: below chance1 gives 1, below chance2 gives 5 to 10, otherwise 15
        // to 25, because Random.Range excludes its int upper bound.
        int healthChance = Random.Range(0,100) + (int)(cellsManager.playerLuck * 0.5f);
        if (0 <= healthChance && healthChance < chance1)
        {
            GetComponent<SpriteRenderer>().sprite = healthSprites[0];
            healthAmount = 1;
        }
        else if (chance1 <= healthChance && healthChance < chance2)
        {
            GetComponent<SpriteRenderer>().sprite = healthSprites[1];
            healthAmount = Random.Range(5,11);
        }
        else if (chance2 <= healthChance)
        {
            GetComponent<SpriteRenderer>().sprite = healthSprites[2];
            healthAmount = Random.Range(15,26);
        }
        textHealthAmount.text = "+" + healthAmount.ToString();
        textHealthAmount.color = new Color32(251, 243, 217, 255);
 
        // The amount is negated after the label was built, so the text is rewritten as e.g. -12,
        // without the plus sign, in red.
        if (cellsManager.gameManager.playerClassId == 5)
        {
            healthAmount = healthAmount*-1;
            textHealthAmount.text = healthAmount.ToString();
            textHealthAmount.color = new Color32(255, 24, 0, 255);
        }
    }
 
    public void IncrementHealth(int amount)
    {
        cellsManager.RestorePlayerHP(amount, 3, 28, 0);
        // Lose is called right after each HP change from this pickup.
        cellsManager.Lose ();
    }
 
    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }
}
