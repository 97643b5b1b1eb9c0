/*
 * Picks the cursor for a world object by its tag when the mouse enters the object's collider, and
 * restores the default cursor on exit. OnMouseEnter and OnMouseExit need a collider on the object.
 */
using UnityEngine;

public class CursorHoverChecker : MonoBehaviour {

    public CursorManager cursorManager;

    private void OnMouseEnter() {
        // Any tag other than the four listed gives the default cursor.
        if (gameObject.tag == "hand") {
            cursorManager.ToggleHandCursor();
        } else
        if (gameObject.tag == "sword") {
            cursorManager.ToggleSwordCursor();
        } else
        if (gameObject.tag == "magic") {
            cursorManager.ToggleMagicCursor();
        } else
        if (gameObject.tag == "magnifier") {
            cursorManager.ToggleMagnifierCursor();
        } else {
            cursorManager.ResetCursor();
        }
    }

    private void OnMouseExit() {
        cursorManager.ResetCursor();
    }
}
