/*
 * Creates one display per item under a parent transform and keeps them in a list whose order
 * Inventory mirrors with its own item lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InventoryDisplay : MonoBehaviour
{
    public Transform targetTransform;
    public List<InventoryItemDisplay> itemDisplays = new List<InventoryItemDisplay>();
    public InventoryItemDisplay itemDisplayPrefab;

    public GameObject gameManager;

    /// <summary>
    /// Appends without clearing, so callers pass only the items new to this list.
    /// </summary>
    public void Prime (List<InventoryItem> items)
    {
        foreach (InventoryItem item in items)
        {
            InventoryItemDisplay newDisplay =
            Instantiate(itemDisplayPrefab);
            // False keeps the local layout relative to the parent.
            newDisplay.transform.SetParent(targetTransform, false);
            newDisplay.Prime(item);
            itemDisplays.Add(newDisplay);
        }
    }

    public void RemoveAllItemsFromList()
    {
        foreach(InventoryItemDisplay display in itemDisplays)
        {
            display.RemoveInventoryItemDisplay();
        }
        itemDisplays.Clear();
    }
}
