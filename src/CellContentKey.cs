/*
 * Handles a key card on the board: dragging shows its tooltip and a short click tries to use it.
 * Use first scans every cell for an open Key-subtype area effect whose counter is still above 0,
 * which blocks the key with combat text, a sound and a shake. Otherwise each open exit cell is
 * unlocked and the key's cell is emptied and hidden, while each closed exit gives combat text and
 * a shake instead.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CellContentKey : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    /// <summary>
    /// Board cells scanned by TryToUseKey; both loops read its Length, so it must be assigned.
    /// </summary>
    public Cell[] allCells;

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
        // A cellsManager.dragTime above 0.3 counts as a tooltip hold, so release only hides the
        // tooltip; a shorter press counts as a click and uses the key.
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        } else
        {
            cellsManager.HideTooltip();
            TryToUseKey();
        }
    }

    /// <summary>
    /// An open Key-subtype UntilAllCardsOpen effect with its counter above 0 blocks the key;
    /// otherwise the exit search runs once, however many AreaEffect cells are open.
    /// </summary>
    public void TryToUseKey()
    {
        for (int c = 0; c < allCells.Length; c++)
        {
            if (allCells[c].isOpen == true && allCells[c].cellContentType == Cell.contentType.AreaEffect)
            {
                // Blocking needs all three tests: UntilAllCardsOpen type, Key subtype and a
                // counter above 0; once the counter reaches 0 this effect no longer stops the key.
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
        // Each exit cell is handled in turn: an open one consumes the key, a closed one leaves it
        // in place and shakes it.
        for (int d = 0; d < allCells.Length; d++)
        {
            if (allCells[d].isOpen == true && allCells[d].cellContentType == Cell.contentType.Exit)
            {
                cellsManager.soundManager.PlaySFX(33);
                cellsManager.vfxManager.StopCertainOneShotVFX(12);
                cellsManager.cursorManager.ResetCursor();
                allCells[d].cellContentExit.GetComponent<CellContentExit>().Unlock();
                cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 53);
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
        // Shakes for 0.1 with strength 0.05, vibrato 10 and randomness 90, fading out, then
        // DOLocalMove returns the card to its local origin over 1, undoing any offset the shake
        // left.
        cardShakeAnimation.Append(this.transform.DOShakePosition(0.1f, 0.05f, 10, 90, false, true));
        cardShakeAnimation.Append(this.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f, false));
    }
}
