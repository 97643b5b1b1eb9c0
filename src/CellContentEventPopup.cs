/*
 * Shared event popup that its buttons target; it forwards each action to whichever event last
 * registered through AcceptCellContentEvent, and it supplies the sprite tables that event indexes
 * into.
 */
using UnityEngine;
 
public class CellContentEventPopup : MonoBehaviour
{
    [Header ("Sprites for die (0 - agility / 1 - strength / 2 - intellect):")]
    public Sprite[] diceSprites;
 
    [Header ("Sprites for rewards (0 - coin / 1 - gem / 2 - health / 3 - mana / 4 - experience):")]
    public Sprite[] rewardIconsSprites;
 
    [Header ("Sprites for penalties (0 - coin / 1 - gem / 2 - health / 3 - mana / 4 - experience):")]
    public Sprite[] penaltyIconsSprites;
 
    [Header ("Last cell content event that was opened:")]
    public CellContentEvent lastCellContentEvent;
 
    public void AcceptCellContentEvent (CellContentEvent lastEvent) {
        lastCellContentEvent = lastEvent;
    }
 
    public void CloseEventPopup () {
        lastCellContentEvent.CloseEventPopup();
    }
 
    public void RollDice () {
        lastCellContentEvent.RollDice();
    }
    public void Lose () {
        lastCellContentEvent.Lose();
    }
 
    public void RemoveCellContentEvent () {
        lastCellContentEvent.RemoveCellContentEvent();
    }
 
    /// <summary>
    /// Flips the saved tooltip preference through the current event, rather than only showing the
    /// tooltip.
    /// </summary>
    public void ShowTooltip () {
        lastCellContentEvent.ToggleOnOffTooltip();
    }
 
}
