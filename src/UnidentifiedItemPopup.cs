/*
 * Drives the popup for an unopened chest. Prime copies tier and art from the source ChestDisplay,
 * shows the identify, reforge and sale prices, and colours and enables the buttons by rarity and
 * by the player's gems. Identify, Reforge and Sell pass the action to that ChestDisplay and then
 * update the popups. sourceChestDisplay must be set before any of them runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class UnidentifiedItemPopup : MonoBehaviour {

    public ChestDisplay sourceChestDisplay;

    public OpenCloseUIPopups thisPopup;
    public OpenCloseUIPopups identifiedItemPopup;
    public IdentifiedItemPopup identifiedItemClass;
    public GameManager gameManager;
    public VFXManager vfxManager;
    public TextMeshProUGUI textChestTier;
    public TextMeshProUGUI textChestRarityAndType;
    public TextMeshProUGUI textChestMagic;
    public TextMeshProUGUI textChestIdentifyPrice;
    public TextMeshProUGUI textChestReforgePrice;
    public TextMeshProUGUI textChestSellPrice;
    public Image chestSprite;

    public Button buttonIdentify;
    public TextMeshProUGUI textButtonIdentify;
    public Button buttonReforge;
    public TextMeshProUGUI textButtonReforge;

    public void Prime() {
        textChestTier.text = sourceChestDisplay.textChestTier.text;
        chestSprite.sprite = sourceChestDisplay.chestSprite.sprite;
        textChestIdentifyPrice.text = LocalizationManager.Localize("common_penalty_gems", new object[] { sourceChestDisplay.chest.unlockPrice.ToString() });
        // An unlockPrice of 0, as AddFTUEChest sets, replaces the gem price with the free text.
        if (sourceChestDisplay.chest.unlockPrice == 0) {
            textChestIdentifyPrice.text = LocalizationManager.Localize("identify_free");
        }
        textChestReforgePrice.text = LocalizationManager.Localize("common_penalty_gems", new object[] { sourceChestDisplay.chest.reforgePrice.ToString() });
        textChestSellPrice.text = LocalizationManager.Localize("common_reward_gold", new object[] { sourceChestDisplay.chest.salePrice.ToString() });

        // Common and Uncommon chests state that there is no magic. Rare and above show ??? in the
        // skill colour instead.
        if (sourceChestDisplay.chest.chestRarity == Chest.Rarity.Common) {
            textChestRarityAndType.color = new Color32(127, 127, 127, 255);
            textChestMagic.text = LocalizationManager.Localize("identify_item_nomagic");
            textChestMagic.color = new Color32(127, 127, 127, 255);
            textChestRarityAndType.text = LocalizationManager.Localize("inventory_rarity_1");
        }
        if (sourceChestDisplay.chest.chestRarity == Chest.Rarity.Uncommon) {
            textChestRarityAndType.color = new Color32(106, 137, 50, 255);
            textChestMagic.text = LocalizationManager.Localize("identify_item_nomagic");
            textChestMagic.color = new Color32(127, 127, 127, 255);
            textChestRarityAndType.text = LocalizationManager.Localize("inventory_rarity_2");
        }
        if (sourceChestDisplay.chest.chestRarity == Chest.Rarity.Rare) {
            textChestRarityAndType.color = new Color32(54, 178, 255, 255);
            textChestMagic.text = "???";
            textChestMagic.color = new Color32(54, 178, 255, 255);
            textChestRarityAndType.text = LocalizationManager.Localize("inventory_rarity_3");
        }
        if (sourceChestDisplay.chest.chestRarity == Chest.Rarity.Epic) {
            textChestRarityAndType.color = new Color32(213, 100, 255, 255);
            textChestMagic.text = "???";
            textChestMagic.color = new Color32(54, 178, 255, 255);
            textChestRarityAndType.text = LocalizationManager.Localize("inventory_rarity_4");
        }
        if (sourceChestDisplay.chest.chestRarity == Chest.Rarity.Legendary) {
            textChestRarityAndType.color = new Color32(255, 153, 51, 255);
            textChestMagic.text = "???";
            textChestMagic.color = new Color32(54, 178, 255, 255);
            textChestRarityAndType.text = LocalizationManager.Localize("inventory_rarity_5");
        }

        // A button is disabled and its price turned red only when the price exceeds the gems; an
        // equal amount is enough.
        if (sourceChestDisplay.chest.unlockPrice > gameManager.gems) {
            buttonIdentify.interactable = false;
            textButtonIdentify.color = new Color32(127, 127, 127, 255);
            textChestIdentifyPrice.color = new Color32(255, 24, 0, 255);
        } else {
            buttonIdentify.interactable = true;
            textButtonIdentify.color = new Color32(254, 254, 254, 255);
            textChestIdentifyPrice.color = new Color32(255, 248, 220, 255);
        }

        // The same rule applies to reforging.
        if (sourceChestDisplay.chest.reforgePrice > gameManager.gems) {
            buttonReforge.interactable = false;
            textButtonReforge.color = new Color32(127, 127, 127, 255);
            textChestReforgePrice.color = new Color32(255, 24, 0, 255);
        } else {
            buttonReforge.interactable = true;
            textButtonReforge.color = new Color32(254, 254, 254, 255);
            textChestReforgePrice.color = new Color32(255, 248, 220, 255);
        }
    }

    /// <summary>
    /// Identification counts as done only when OpenChest leaves the slot at tier 0, the empty
    /// marker ChestsManager uses. This popup is then toggled, and the display's genericItem goes to
    /// the identified popup. That popup is primed before opening so it shows the new item, and an
    /// effect plays. Otherwise nothing more happens here.
    /// </summary>
    public void Identify() {
        sourceChestDisplay.OpenChest();
        if (sourceChestDisplay.chest.chestTier == 0) {
            thisPopup.OpenCloseUIPopup();
            identifiedItemClass.item = sourceChestDisplay.genericItem;
            identifiedItemClass.Prime();
            identifiedItemPopup.OpenCloseUIPopup();
            vfxManager.PlayOneShotVFX(new Vector3(-3, 0.5f, 0), 5);
        }
    }

    /// <summary>
    /// Prime runs again, so the new type and the gem checks show right away.
    /// </summary>
    public void Reforge() {
        sourceChestDisplay.ReforgeChest();
        Prime();
        vfxManager.PlayOneShotVFX(new Vector3(-3, 0.5f, 0), 6);
    }

    /// <summary>
    /// Toggles this popup after the display sells the chest.
    /// </summary>
    public void Sell() {
        sourceChestDisplay.SellChest();
        thisPopup.OpenCloseUIPopup();
    }
}
