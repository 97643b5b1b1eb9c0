/*
 * Opens the tab indexed by the chosen class id and closes the others; every class id must index
 * allTabsButtons.
 */
using UnityEngine;

public class ClassOpenCorrectTab : MonoBehaviour
{
    public GameManager gameManager;
    public OpenCloseUITabs[] allTabsButtons;
    public void ActivateCorrectTab()
    {
        allTabsButtons[gameManager.playerClassId].OpenTab();
        allTabsButtons[gameManager.playerClassId].CloseOtherTabs();
    }


}
