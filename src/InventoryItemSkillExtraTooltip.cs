/*
 * While the mouse is held and dragged on this object, shows the parent skill's extra tooltip; on
 * release, hides the tooltip.
 */
using UnityEngine;

public class InventoryItemSkillExtraTooltip : MonoBehaviour
{
    public CellsManager cellsManager;
    public InventoryItemSkill parentInventoryItemSkill;

    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    private void OnMouseDrag()
    {
        parentInventoryItemSkill.ShowExtraTooltip();
    }
}
