/*
 * On click, passes a fixed page number to GameManager, has the journal navigation reload its
 * current page, toggles the journal popup and plays a fixed sound effect.
 */
using UnityEngine;

public class OpenAdventurePopup : MonoBehaviour
{
    public GameManager gameManager;
    public SoundManager soundManager;
    public OpenClosePages journalNavigation;
    public int journalPageNumber;
    public OpenCloseUIPopups journalButton;

    private void OnMouseUpAsButton()
    {
        gameManager.UpdateJournalPage(journalPageNumber);
        journalNavigation.UpdateCurrentPage();
        journalButton.OpenCloseUIPopup();
        soundManager.PlaySFX(83);
    }
}
