/*
 * Switches the cursor for UI elements through the CursorManager on the main camera: the hand
 * cursor on pointer enter, and the default cursor on exit or click. Every event looks the manager
 * up again, so it must sit on Camera.main.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CursorEventTrigger : EventTrigger {
	public override void OnPointerEnter(PointerEventData data) {
		Camera.main.GetComponent<CursorManager>().ToggleHandCursor();
    }
	public override void OnPointerExit(PointerEventData data) {
		Camera.main.GetComponent<CursorManager>().ResetCursor();
    }
	public override void OnPointerClick(PointerEventData data) {
		Camera.main.GetComponent<CursorManager>().ResetCursor();
    }
}
