/*
 * Handles a skill card: dragging shows its tooltip, and a short click opens the skill popup,
 * primes it with skillReference and this card, and plays a sound. RemoveCellContentSkill disables
 * the collider, empties the cell and hides the card.
 */
using UnityEngine;

public class CellContentSkill : MonoBehaviour
{
    public InventoryItemSkillScriptableObject skillReference;

    [Multiline]
    public string contentDescription;
    public string tooltipHeader;

    public CellsManager cellsManager;
    public CellContentSkillPopup skillPopupScript;
    public Cell parentCell;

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
        // A cellsManager.dragTime above 0.3 counts as a hold, so release only hides the tooltip.
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        } else
        {
            cellsManager.HideTooltip();
            Prime(skillReference);
        }
    }

    public void Prime(InventoryItemSkillScriptableObject skill)
    {
        skillPopupScript.OpenPopup();
        skillPopupScript.Prime(skill, this);
        cellsManager.soundManager.PlaySFX(66);
    }

    public void RemoveCellContentSkill()
    {
        this.GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        this.gameObject.SetActive(false);
    }
}
