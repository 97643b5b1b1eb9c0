/*
 * Over a magic-tagged skill card, shows the magnifier when the skill can't be used now and the
 * magic cursor otherwise; leaving resets the cursor.
 */
using UnityEngine;

public class CursorHoverCheckerSkill : MonoBehaviour {

    public CursorManager cursorManager;
    public CellsManager cellsManager;
    public InventoryItemSkill skillCard;

    private void OnMouseEnter() {
        if (gameObject.tag == "magic") {
            // A skill can't be used when it is blocked, still cooling down, or costs more mana
            // than the player has. Having exactly enough mana is enough.
            if (skillCard.isBlocked || skillCard.skillCooldownCurrent > 0 || skillCard.skillManacost > cellsManager.playerManaCurrent) {
                cursorManager.ToggleMagnifierCursor();
            } else {
                cursorManager.ToggleMagicCursor();
            }
        }
    }

    private void OnMouseExit() {
        cursorManager.ResetCursor();
    }
}
