/*
 * Extra hit area for a skill card: dragging over it shows the parent ClassSkill's name and
 * description, and releasing hides the tooltip.
 */
using UnityEngine;

public class ClassSkillExtraTooltip : MonoBehaviour
{
    public CellsManager cellsManager;
    public ClassSkill parentClassSkill;
    
    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    private void OnMouseDrag()
    {
        cellsManager.ShowTooltip(parentClassSkill.skillName,parentClassSkill.skillDescription, transform.position);
    }
}
