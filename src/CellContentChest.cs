/*
 * On mouse release, a chest card copies the current tier from the cells manager and then calls
 * TryToPickChest; PickChest disables the collider, empties the parent cell and hides the card.
 */
using UnityEngine;

public class CellContentChest : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public ChestsManager chestsManager;
    public int chestTier;

    private void OnMouseUp()
    {
        UnderstandChestTier();
        TryToPickChest();
    }

    public void UnderstandChestTier()
    {
        chestTier = cellsManager.tier;
    }
    
    public void TryToPickChest()
    {
        
    }

    public void PickChest()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        gameObject.SetActive(false);
    }
}
