/*
 * Pages through a journal in which each page is one adventure starter object and only the current
 * page is active. The shared page index lives in gameManager.journalPage: UpdateCurrentPage reads
 * it, and the flip methods write their new index back to it. After every change, the arrow buttons
 * are enabled according to how many quests are unlocked, and the arrow and map badges are
 * recomputed from quest state.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenClosePages : MonoBehaviour
{
    public GameManager gameManager;
    public int currentPage;
    public AdventureStarter[] allAdventureStarters;
    public Button buttonForward;
    public Button buttonBackward;
    public GameObject notifyForward;
    public GameObject notifyBackward;
    public GameObject[] mapNotifies;

    private void Start()
    {
        UpdateCurrentPage();
    }
    
    public void UpdateCurrentPage()
    {
        // The old page is hidden before the new index is read, so the starter that was showing is
        // the one switched off.
        allAdventureStarters[currentPage].gameObject.SetActive(false);
        currentPage = gameManager.journalPage;
        allAdventureStarters[currentPage].gameObject.SetActive(true);
        EnableDisableButtons();
        EnableDisableNotify();
    }

    public void FlipForward()
    {
        allAdventureStarters[currentPage].gameObject.SetActive(false);
        currentPage++;
        allAdventureStarters[currentPage].gameObject.SetActive(true);
        // Moving forward always leaves a page behind, so the back button can be enabled before the
        // full recount below.
        buttonBackward.interactable = true;
        EnableDisableButtons();
        EnableDisableNotify();
        gameManager.UpdateJournalPage(currentPage);
    }

     public void FlipBackward()
    {
        // At page 0 nothing moves, but the buttons, badges and stored page are still refreshed.
        if (currentPage > 0)
        {
            allAdventureStarters[currentPage].gameObject.SetActive(false);
            currentPage --;
            allAdventureStarters[currentPage].gameObject.SetActive(true);
            buttonForward.interactable = true;
        }

        EnableDisableButtons();
        EnableDisableNotify();
        gameManager.UpdateJournalPage(currentPage);
    }

    public void EnableDisableButtons()
    {
        // A page counts as unlocked when its quest status is above zero. With statuses {2,1,0,0},
        // two pages are unlocked, so the forward button is off on page 1.
        int pagesUnlocked = 0;
        for (int i = 0; i < gameManager.questStatus.Length; i++)
        {
            if (gameManager.questStatus[i] > 0)
            {
                pagesUnlocked ++;
            }
        }

        if (currentPage == pagesUnlocked - 1)
        {
            buttonForward.interactable = false;
        }
        else
        {
            buttonForward.interactable = true;
        }
        
        if (currentPage == 0)
        {
            buttonBackward.interactable = false;
        }
        else
        {
            buttonBackward.interactable = true;
        }
    }

    public void EnableDisableNotify()
    {
        // If no quest matches, the arrow badges stay off.
        notifyForward.SetActive(false);
        notifyBackward.SetActive(false);
        // Later quests overwrite earlier ones, so the arrow badges reflect the last matching quest
        // by index. With matches at 0 and 3 and the current page at 2, index 3 runs last and
        // leaves the forward badge on.
        for (int i = 0; i < gameManager.questStatus.Length; i++)
        {

            if (gameManager.questStatus[i] == 1 && gameManager.tierFloorMax[i] == 0) // If mission is unlocked BUT NOT COMPLETE, then continue.
            {
                if (i > currentPage)
                {
                    notifyForward.SetActive(true);
                    notifyBackward.SetActive(false);            
                }

                if (i < currentPage)
                {
                    notifyForward.SetActive(false);
                    notifyBackward.SetActive(true);            
                }

                if (i == currentPage)
                {
                    notifyForward.SetActive(false);
                    notifyBackward.SetActive(false);
                }


                // Each quest's map badge follows that quest's own state, whatever the current page
                // is.
                mapNotifies[i].SetActive(true);
            } 
            else
            {
                mapNotifies[i].SetActive(false);
            }
        }
    }
}
