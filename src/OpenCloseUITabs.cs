/*
 * Switches between tabs: a click or ButtonOpenTab shows this tab and hides every tab in
 * tabsToClose. Opening and closing also recolor the optional label and image.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OpenCloseUITabs : MonoBehaviour
{
    public GameObject thisTab;
    public TextMeshProUGUI textTab;
    public Image imageTab;
    /// <summary>
    /// This list should not include this tab itself, or the close loop would undo the open step
    /// that runs just before it.
    /// </summary>
    public OpenCloseUITabs[] tabsToClose;

    private void OnMouseUpAsButton()
    {
        OpenTab();
        CloseOtherTabs();
    }

    public void OpenTab()
    {
        thisTab.SetActive(true);

        if (textTab != null)
        {
            // An open tab gets one text color and a fully opaque image; CloseTab sets another text
            // color and alpha 0, which hides the image.
            textTab.color = new Color32(254, 254, 254, 255);
        }

        if (imageTab != null)
        {
            imageTab.color = new Color32(255, 255, 255, 255);
        }
    }

    public void CloseTab()
    {
        thisTab.SetActive(false);

        if (textTab != null)
        {
            textTab.color = new Color32(253, 212, 147, 255);
        }

        if (imageTab != null)
        {
            imageTab.color = new Color32(255, 255, 255, 0);
        }
    }

    public void CloseOtherTabs()
    {
        for (int i = 0; i < tabsToClose.Length; i ++)
        {
            tabsToClose[i].CloseTab();
        }
    }

    // CALLED by the main battle button.
    public void ButtonOpenTab()
    {
        OpenTab();
        CloseOtherTabs();
    }
}
