/*
 * Opens the tab for the stored religion id and closes the others; the id indexes allTabsButtons
 * directly.
 */
using UnityEngine;

public class ReligionOpenCorrectTab : MonoBehaviour
{
    public GameManager gameManager;

    public OpenCloseUITabs[] allTabsButtons;

    public void ActivateCorrectTab()
    {
        allTabsButtons[gameManager.playerReligionId].OpenTab();
        allTabsButtons[gameManager.playerReligionId].CloseOtherTabs();
    }
}
