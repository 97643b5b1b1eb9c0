/*
 * Closes the note popup and restores the core UI and settings button that CellContentNote.Prime
 * hid.
 */
using UnityEngine;

public class CellContentNotePopup : MonoBehaviour
{
    public GameManager gameManager;

    public void CloseNotePopup()
    {
        this.gameObject.SetActive(false);
        gameManager.UICore.SetActive(true);
        gameManager.cellsManager.settingsPopupLite.ShowSettingsButton();
    }
}
