/*
 * Exit tile. While locked, a tap only shows a localized closed message, plays a sound and shakes
 * the tile; once unlocked, a tap stops two effects and builds the next floor's field through the
 * cells manager. Lock and Unlock switch the lock and icon sprites, and both write the floor
 * number.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
 
public class CellContentExit : MonoBehaviour
{
    public CellsManager cellsManager;
    public GameObject lockSprite;
    public GameObject closedIconSprite;
    public GameObject openIconSprite;
    public TextMeshProUGUI textFloor;
    public bool isLocked = true;
 
    [Header ("Tooltip Texts:")]
    [Multiline (5)]
    public string contentDescription;
    public string tooltipHeader;
 
    void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }
    void OnMouseDrag()
    {
        cellsManager.ShowTooltip(tooltipHeader, contentDescription, gameObject.transform.position);
    }
 
    public void OnMouseUpAsButton()
    {
        // A press held beyond 0.3 counts as reading the tooltip, so the exit is not tried.
        if (cellsManager.dragTime > 0.3f)
            cellsManager.HideTooltip();
        else
        {
            cellsManager.HideTooltip();
            TryToEnter();
        }
    }
 
    public void TryToEnter()
    {
        // The locked branch leaves isLocked unchanged, so only one of the two branches runs per
        // call.
        if (isLocked == true)
        {
            cellsManager.ShowCombatText(Assets.SimpleLocalization.LocalizationManager.Localize("combat_text_closed"),gameObject.transform.position + new Vector3(0f,0.5f,0f),new Color32(251, 243, 217, 255));
            cellsManager.soundManager.PlaySFX(30);
            PlayCardShakeAnimation();
        }
        if (isLocked == false)
        {
            cellsManager.vfxManager.StopCertainOneShotVFX (53);
            cellsManager.vfxManager.StopCertainOneShotVFX (54);
            cellsManager.GenerateNextLevelCellsField();
        }
    }
 
    public void Unlock()
    {
        isLocked = false;
        lockSprite.SetActive(false);
        closedIconSprite.SetActive(false);
        openIconSprite.SetActive(true);
        // Shows currentFloor + 1; e.g. currentFloor 3 displays 4.
        textFloor.text = (cellsManager.currentFloor+1).ToString();
    }
 
    public void Lock()
    {
        isLocked = true;
        lockSprite.SetActive(true);
        closedIconSprite.SetActive(true);
        openIconSprite.SetActive(false);
        textFloor.text = (cellsManager.currentFloor+1).ToString();
    }
 
    public void PlayCardShakeAnimation()
    {
        Sequence cardShakeAnimation = DOTween.Sequence();
        cardShakeAnimation.Append(transform.DOShakePosition(0.1f, 0.05f, 10, 90, false, true));
        // After the shake the tile eases back to its local origin over one second, so repeated
        // shakes do not leave it offset.
        cardShakeAnimation.Append(transform.DOLocalMove(new Vector3(0f, 0, 0), 1, false));
    }
}
