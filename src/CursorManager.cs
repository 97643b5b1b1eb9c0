/*
 * Sets the system cursor from a texture array by fixed index: 0 default, 1 hand, 2 sword, 3 magic,
 * 4 magnifier. At least five textures are needed.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour {

    public Texture2D[] cursorTextures;
    public CursorMode cursorMode = CursorMode.Auto;
    /// <summary>
    /// A zero hotspot puts the click point at the texture's top-left corner.
    /// </summary>
    public Vector2 hotSpot = Vector2.zero;

    public void ToggleHandCursor() {
        Cursor.SetCursor(cursorTextures[1], hotSpot, cursorMode);
    }

    public void ToggleSwordCursor() {
        Cursor.SetCursor(cursorTextures[2], hotSpot, cursorMode);
    }

    public void ToggleMagicCursor() {
        Cursor.SetCursor(cursorTextures[3], hotSpot, cursorMode);
    }

    public void ToggleMagnifierCursor() {
        Cursor.SetCursor(cursorTextures[4], hotSpot, cursorMode);
    }

    public void ResetCursor() {
        Cursor.SetCursor(cursorTextures[0], hotSpot, cursorMode);
    }
}
