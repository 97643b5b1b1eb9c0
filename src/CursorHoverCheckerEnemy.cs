/*
 * Over a sword-tagged enemy, shows the sword cursor when no skill card or class card is waiting
 * for a target, and the magic cursor when one is; leaving resets the cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CursorHoverCheckerEnemy : MonoBehaviour {

    public CursorManager cursorManager;
    public InventoryItemSkill[] skillCards;
    public ClassSkill classCard;

    private void OnMouseEnter() {
        if (gameObject.tag == "sword") {
            // Reads exactly the first three skill cards, so skillCards needs at least three
            // entries.
            if (skillCards[0].isWaitingForTarget == false && skillCards[1].isWaitingForTarget == false && skillCards[2].isWaitingForTarget == false && classCard.isWaitingForTarget == false) {
                cursorManager.ToggleSwordCursor();
            } else {
                cursorManager.ToggleMagicCursor();
            }
        }
    }

    private void OnMouseExit() {
        cursorManager.ResetCursor();
    }
}
