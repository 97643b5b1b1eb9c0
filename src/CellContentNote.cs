/*
 * Handles a note card: a short click opens the note popup with the localized name, text and
 * reward, and hides the core UI. The experience is granted and the cell emptied at once, so the
 * popup stays open after the card is gone until CellContentNotePopup closes it.
 */
using System;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine;

public class CellContentNote : MonoBehaviour
{
    public string noteName;
    [Multiline]
    public string noteDescription;
    public int rewardExperienceValue;
    public GameManager gameManager;
    public CellsManager cellsManager;
    public GameObject adventureNotePopup;
    public Cell parentCell;
    public TextMeshProUGUI textNoteName;
    public TextMeshProUGUI textNoteDescription;
    public TextMeshProUGUI textNoteReward;

    [Multiline]
    public string contentDescription;
    public string tooltipHeader;

    void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    void OnMouseDrag()
    {
        cellsManager.ShowTooltip(this.tooltipHeader, this.contentDescription, this.transform.position);
    }

    void OnMouseUpAsButton()
    {
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            cellsManager.cursorManager.ResetCursor();
            Prime();
            GrantReward();
            RemoveCellContentEvent();
        }
    }

    public void Prime()
    {
        cellsManager.settingsPopupLite.HideSettingsButton();
        cellsManager.soundManager.PlaySFX(17);
        adventureNotePopup.SetActive(true);
        gameManager.UICore.SetActive(false);
        textNoteName.text = LocalizationManager.Localize(noteName);
        textNoteDescription.text = LocalizationManager.Localize(noteDescription);
        // Localized text may hold the two-character sequence backslash-n; this turns each one into
        // a real line break.
        textNoteDescription.text = textNoteDescription.text.Replace(@"\n", "\n");
        textNoteReward.text = LocalizationManager.Localize("common_reward_experience", rewardExperienceValue);
    }

    public void GrantReward()
    {
        gameManager.IncrementExp(rewardExperienceValue);
        cellsManager.UpdateAdventureUI();
        // The run summary grows by the same amount as the EXP, and task entries 38, 39 and 40 each
        // get one increment.
        cellsManager.summaryEXPGained += rewardExperienceValue;
        cellsManager.tasksManager.IncrementTaskProgress(38);
        cellsManager.tasksManager.IncrementTaskProgress(39);
        cellsManager.tasksManager.IncrementTaskProgress(40);
    }

    public void RemoveCellContentEvent()
    {
        // The collider is turned off first so no further click reaches this card, then the cell
        // becomes empty and the object is hidden.
        this.GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        this.gameObject.SetActive(false);
    }
}
