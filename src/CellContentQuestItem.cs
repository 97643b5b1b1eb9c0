/*
 * Handles a quest item card that is used like a key. Dragging shows its tooltip; a short click
 * first checks for an open Key-subtype area effect whose counter is above 0, which blocks use.
 * Otherwise every open exit is unlocked, optional quest status is updated with questItemTier and
 * the card's cell is emptied. Every closed exit instead gives combat text and a shake.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CellContentQuestItem : MonoBehaviour
{
    /// <summary>
    /// Passed to gameManager.UpdateOptionalQuestsStatus when an exit is unlocked.
    /// </summary>
    public int questItemTier;
    public Cell parentCell;
    public Cell[] allCells;
    public GameManager gameManager;
    public CellsManager cellsManager;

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

    private void OnMouseUpAsButton()
    {
        // A cellsManager.dragTime above 0.3 is treated as a hold, so release only hides the
        // tooltip.
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            TryToUseQuestItem();
        }
    }

    /// <summary>
    /// Same gating as the key: an open Key-subtype UntilAllCardsOpen effect with a counter above 0
    /// blocks use; otherwise the exit search runs once.
    /// </summary>
    public void TryToUseQuestItem()
    {
        for (int c = 0; c < allCells.Length; c++)
        {
            if (allCells[c].isOpen == true && allCells[c].cellContentType == Cell.contentType.AreaEffect)
            {
                if (allCells[c].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.UntilAllCardsOpen &&
                    allCells[c].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.Key &&
                    allCells[c].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().counterValueCurrent > 0)
                {
                    cellsManager.ShowCombatText(Assets.SimpleLocalization.LocalizationManager.Localize("gameplay_spell_blocked"), this.transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
                    cellsManager.soundManager.PlaySFX(32);
                    PlayCardShakeAnimation();
                    return;
                }
            }
        }
        for (int d = 0; d < allCells.Length; d++)
        {
            // Unlike the key, success also shows the artifact fade, and the optional quest status
            // is updated before UpdateAdventureUI runs.
            if (allCells[d].isOpen == true && allCells[d].cellContentType == Cell.contentType.Exit)
            {
                cellsManager.soundManager.PlaySFX(17);
                cellsManager.vfxManager.StopCertainOneShotVFX(47);
                cellsManager.cursorManager.ResetCursor();
                cellsManager.ShowArtifactFade();
                allCells[d].cellContentExit.GetComponent<CellContentExit>().Unlock();
                gameManager.UpdateOptionalQuestsStatus(questItemTier);
                cellsManager.UpdateAdventureUI();
                cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 54);
                parentCell.TransformCellToEmpty();
                this.gameObject.SetActive(false);
            }
            else if (allCells[d].isOpen == false && allCells[d].cellContentType == Cell.contentType.Exit)
            {
                cellsManager.ShowCombatText(Assets.SimpleLocalization.LocalizationManager.Localize("combat_text_key"), this.transform.position + new Vector3(0f, 0.5f, 0f), new Color32(251, 243, 217, 255));
                cellsManager.soundManager.PlaySFX(32);
                PlayCardShakeAnimation();
            }
        }
    }

    public void PlayCardShakeAnimation()
    {
        Sequence cardShakeAnimation = DOTween.Sequence();
        // A short fading shake, then a move back to the local origin over 1, which undoes any
        // offset.
        cardShakeAnimation.Append(this.transform.DOShakePosition(0.1f, 0.05f, 10, 90, false, true));
        cardShakeAnimation.Append(this.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f, false));
    }
}
