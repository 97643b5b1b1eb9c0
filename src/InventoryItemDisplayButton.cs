/*
 * Turns one inventory entry's button presses into calls on the matching Inventory. At Start it
 * finds the inventory manager named after the item's type and takes that manager's info popup.
 * Every action that passes an index refreshes itemId from the display first, because the entry's
 * list position can change between presses. Sell, Boost and Enchant send equipped items to the
 * equipped variants, which take no index.
 */
using UnityEngine;

public class InventoryItemDisplayButton : MonoBehaviour
{
    public InventoryItemDisplay inventoryItemDisplay;

    public GameObject inventoryDisplay;
    public GameObject inventory;
    /// <summary>
    /// The item's itemType enum as text; it completes the manager name, e.g. "Inventory Manager "
    /// followed by that type name.
    /// </summary>
    public string inventoryType;

    public int itemId;

    public GameObject inventoryItemInfoPopup;

    private void Start()
    {
        inventoryType = inventoryItemDisplay.item.itemType.ToString();
        // GameObject.Find only returns an active object with exactly this name.
        inventory = GameObject.Find("Inventory Manager " + inventoryType);
        inventoryItemInfoPopup = inventory.GetComponent<Inventory>().inventoryItemInfoPopup;

        GetItemId();
    }

    public void GetItemId()
    {
        inventoryItemDisplay.FindItemId();
        itemId = inventoryItemDisplay.itemId;
    }

    /// <summary>
    /// The popup is given its source display and button before Prime, so Prime can read the item
    /// and this button.
    /// </summary>
    public void OpenItemInfoPopup()
    {
        GetItemId();
        inventoryItemInfoPopup.GetComponent<OpenCloseUIPopups>().ChangeState();
        inventoryItemInfoPopup.GetComponent<OpenCloseUIPopups>().Open();
        inventoryItemInfoPopup.GetComponent<OpenCloseUIPopups>().Close();
        inventoryItemInfoPopup.GetComponent<InventoryItemInfoPopup>().sourceItemDisplay = inventoryItemDisplay;
        inventoryItemInfoPopup.GetComponent<InventoryItemInfoPopup>().sourceItemDisplayButton = this;
        inventoryItemInfoPopup.GetComponent<InventoryItemInfoPopup>().Prime();
        inventory.GetComponent<Inventory>().soundManager.PlaySFX(10); // Close/open item popup SFX.
    }

    public void Sell()
    {
        // Not equipped items.
        if (inventoryItemDisplay.item.isEquipped == false)
        {
            GetItemId();
            // Sells the item.
            inventory.GetComponent<Inventory>().SellItem(itemId);
        }
        // Equipped items.
        if (inventoryItemDisplay.item.isEquipped == true)
        {
            // Sells the equipped item.
            inventory.GetComponent<Inventory>().SellEquippedItem();
        }
    }

    public void Boost()
    {
        // Not equipped items.
        if (inventoryItemDisplay.item.isEquipped == false)
        {
            GetItemId();
            // Boosts the item.
            inventory.GetComponent<Inventory>().BoostItem(itemId);
        }
        // Equipped items.
        if (inventoryItemDisplay.item.isEquipped == true)
        {
            // Boosts the equipped item.
            inventory.GetComponent<Inventory>().BoostEquippedItem();
        }
    }

    public void Enchant(int spellReferenceId)
    {
        // Not equipped items.
        if (inventoryItemDisplay.item.isEquipped == false)
        {
            GetItemId();
            // Enchants the item.
            inventory.GetComponent<Inventory>().EnchantItem(itemId, spellReferenceId);
        }
        // Equipped items.
        if (inventoryItemDisplay.item.isEquipped == true)
        {
            // Enchants the equipped item.
            inventory.GetComponent<Inventory>().EnchantEquippedItem(spellReferenceId);
        }
    }

    public void Equip()
    {
        // Equip sends the list index with no equipped check; Unequip below does the same.
        GetItemId();
        inventory.GetComponent<Inventory>().EquipItem(itemId);
        // Equip SFX.
        inventory.GetComponent<Inventory>().soundManager.PlaySFX(3);
    }

    public void Unequip()
    {
        GetItemId();
        inventory.GetComponent<Inventory>().UnequipItem(itemId);
        // Unequip SFX.
        inventory.GetComponent<Inventory>().soundManager.PlaySFX(2);
    }
}
