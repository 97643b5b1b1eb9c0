/*
 * Holds item definitions as inspector-filled lists: one full list, plus fifteen lists split by
 * tier 1 to 5 and by weapon, armor and helmet.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryItemDatabase : MonoBehaviour
{
    /// <summary>
    /// Inventory.UpdateItemSkin scans this list linearly, matching each entry's referenceID to the
    /// equipped item's and taking its male or female sprite by playerGenderId; with duplicate IDs
    /// the last match wins, and with no match the sprite stays as it was.
    /// </summary>
    public List<InventoryItemScriptableObject> allItems = new List<InventoryItemScriptableObject>();

    /// <summary>
    /// Each tier list is independent of allItems, and UpdateItemSkin finds only entries placed in
    /// allItems.
    /// </summary>
    public List<InventoryItemScriptableObject> Tier1Weapons = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier2Weapons = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier3Weapons = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier4Weapons = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier5Weapons = new List<InventoryItemScriptableObject>();

    public List<InventoryItemScriptableObject> Tier1Armors = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier2Armors = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier3Armors = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier4Armors = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier5Armors = new List<InventoryItemScriptableObject>();

    public List<InventoryItemScriptableObject> Tier1Helmets = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier2Helmets = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier3Helmets = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier4Helmets = new List<InventoryItemScriptableObject>();
    public List<InventoryItemScriptableObject> Tier5Helmets = new List<InventoryItemScriptableObject>();
}
