/*
 * Shows the hand cursor over a hand-tagged cell that is neither blocked nor dimmed, and the
 * default cursor over one that is; leaving the cell resets the cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CursorHoverCheckerCell : MonoBehaviour {

    public CursorManager cursorManager;
    public Cell thisCell;

    private void OnMouseEnter() {
        // Other tags change nothing on enter.
        if (gameObject.tag == "hand") {
            if (thisCell.isBlocked || thisCell.isDimmed) {
                cursorManager.ResetCursor();
            } else {
                cursorManager.ToggleHandCursor();
            }
            
        } 
    }

    private void OnMouseExit() {
        cursorManager.ResetCursor();
    }
}
