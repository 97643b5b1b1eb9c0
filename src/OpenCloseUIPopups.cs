/*
 * Toggles a popup. ChangeState flips isOpen, then Open and Close each act only when the flag
 * matches their case, so one of them does the work for each toggle. Opening also closes and
 * deselects every sibling in otherPopups, hides the listed objects and clears the optional badge.
 * Closing hides the popup and its highlight and shows the listed objects.
 */
using UnityEngine;

public class OpenCloseUIPopups : MonoBehaviour
{
    public GameObject thisPopup;
    public GameObject thisPopupSelectedHighlight;
    public OpenCloseUIPopups[] otherPopups;
    public GameObject[] objectsToHideOnOpen;
    public GameObject[] objectsToShowOnClose;
    public bool isOpen;

    [Header("Optional:")]
    public GameObject thisPopupNotify;

    private void OnMouseUpAsButton()
    {
        ChangeState();
        Open();
        Close();
    }

    public void OpenCloseUIPopup()
    {
        ChangeState();
        Open();
        Close();
    }

    public void ChangeState()
    {
        isOpen = !isOpen;
    }

    public void Open()
    {
        if (isOpen)
        {
            thisPopup.SetActive(true);
            
            if (thisPopupSelectedHighlight != null)
            {
                thisPopupSelectedHighlight.SetActive(true);
            }

            // Each sibling's flag is forced false before its Close, so Close's check passes and
            // the sibling is hidden even if it was open.
            for (int i = 0; i < otherPopups.Length; i ++)
            {
                otherPopups[i].isOpen = false;
                otherPopups[i].Close();
                otherPopups[i].Deselect();
            }

            for (int i = 0; i < objectsToHideOnOpen.Length; i ++)
            {
                objectsToHideOnOpen[i].SetActive(false);
            }

            HidePopupNotify();
        }
    }

    public void Close()
    {
        if (!isOpen)
        {
            thisPopup.SetActive(false);

            if (thisPopupSelectedHighlight != null)
            {
                thisPopupSelectedHighlight.SetActive(false);
            }

            for (int i = 0; i < objectsToShowOnClose.Length; i ++)
            {
                objectsToShowOnClose[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only drops the highlight and leaves the popup's flag and visibility as they are.
    /// </summary>
    public void Deselect()
    {
        if (thisPopupSelectedHighlight != null)
        {
            thisPopupSelectedHighlight.SetActive(false);
        }
    }

    public void HidePopupNotify()
    {
        if (thisPopupNotify != null)
        {
            thisPopupNotify.SetActive(false);
        }
    }
}
