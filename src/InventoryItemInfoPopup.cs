/*
 * Fills an item detail popup from an existing inventory item display, copying its visible text,
 * colours and sprites and localizing the item's lore. It also prices the forge actions. Boosting
 * costs the item's priceBoost in coins and enchanting costs 25 gems. When the player can't pay,
 * the button is disabled and the price turns red. Sell, Boost and EnchantBySpellId forward to
 * sourceItemDisplayButton, and Boost and EnchantBySpellId re-run Prime so the popup shows the
 * changed item. sourceItemDisplay and sourceItemDisplayButton must be set before Prime or any
 * action runs.
 */
using Assets.SimpleLocalization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemInfoPopup : MonoBehaviour
{
    public InventoryItemDisplay sourceItemDisplay;
    public InventoryItemDisplayButton sourceItemDisplayButton;
    public OpenCloseUIPopups inventoryBottomButton;
    public GameManager gameManager;
    public InventoryItemEnchantPopup itemEnchantPopup;
    public TextMeshProUGUI textItemName;
    public TextMeshProUGUI textItemTier;
    public TextMeshProUGUI textItemRarityAndType;
    public TextMeshProUGUI textItemMagicName;
    public TextMeshProUGUI textItemStats;
    public TextMeshProUGUI textItemLoreName;
    public TextMeshProUGUI textItemLoreDescription;
    public Image itemSprite;
    public Image itemSkillSprite;
    public Image[] statsIcons;
    public TextMeshProUGUI textEffectBoost;
    public TextMeshProUGUI textPriceBoost;
    public TextMeshProUGUI textChanceBoost;
    public Button buttonBoost;
    public TextMeshProUGUI textButtonBoost;
    public TextMeshProUGUI textMagicCurrent;
    public TextMeshProUGUI textPriceMagic;
    public Button buttonMagic;
    public TextMeshProUGUI textButtonMagic;
    public TextMeshProUGUI textPriceSell;

    /// <summary>
    /// Reads only from sourceItemDisplay, its item and gameManager's coins, gems and luck, so
    /// calling it again after any change refreshes the whole popup.
    /// </summary>
    public void Prime()
    {
        textItemName.text = sourceItemDisplay.textItemName.text;
        textItemTier.text = sourceItemDisplay.textItemTier.text;
        textItemRarityAndType.text = sourceItemDisplay.textItemRarityAndType.text;
        textItemRarityAndType.color = sourceItemDisplay.textItemRarityAndType.color;
        textItemLoreName.text = LocalizationManager.Localize(sourceItemDisplay.item.itemName);
        textItemLoreDescription.text = LocalizationManager.Localize(sourceItemDisplay.item.itemDescription);
        itemSprite.sprite = sourceItemDisplay.itemSprite.sprite;
        textItemMagicName.text = sourceItemDisplay.textItemMagic.text;
        textItemMagicName.color = sourceItemDisplay.textItemMagic.color;
        itemSkillSprite.sprite = sourceItemDisplay.itemSkillSprite.sprite;
        itemSkillSprite.color = sourceItemDisplay.itemSkillSprite.color;
        // Indexes sourceItemDisplay.statsIcons with this array's indices, so the source must have
        // at least as many icons as statsIcons.
        for (int i = 0; i < statsIcons.Length; i++)
        {
            statsIcons[i].sprite = sourceItemDisplay.statsIcons[i].sprite;
            statsIcons[i].color = sourceItemDisplay.statsIcons[i].color;
        }
        textItemStats.text = sourceItemDisplay.textItemStats.text;
        textPriceBoost.text = LocalizationManager.Localize("common_penalty_gold", sourceItemDisplay.item.priceBoost);
        // The boost chance is the item's base chance plus a fifth of player luck, truncated to
        // int. For example, base 20 and luck 7 give 21.4, which is shown as 21 in red.
        string boostChanceText = ((int)(sourceItemDisplay.item.itemBoostChance + gameManager.playerLuck * 0.2)).ToString();
        // The tiers below pick the colour: under 30 is red, 30 to 69 is yellow, and 70 or above is
        // green.
        if ((int)(sourceItemDisplay.item.itemBoostChance + gameManager.playerLuck * 0.2) < 30)
        {
            textChanceBoost.text = LocalizationManager.Localize("forge_boost_chance") + " <color=#ff1800>" + boostChanceText + "%</color>";
            // Line breaks are stripped so a translated label containing newlines stays on one
            // line.
            textChanceBoost.text = textChanceBoost.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
        if ((int)(sourceItemDisplay.item.itemBoostChance + gameManager.playerLuck * 0.2) >= 30 && (int)(sourceItemDisplay.item.itemBoostChance + gameManager.playerLuck * 0.2) < 70)
        {
            textChanceBoost.text = LocalizationManager.Localize("forge_boost_chance") + " <color=#ffd323>" + boostChanceText + "%</color>";
            textChanceBoost.text = textChanceBoost.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
        if ((int)(sourceItemDisplay.item.itemBoostChance + gameManager.playerLuck * 0.2) >= 70)
        {
            textChanceBoost.text = LocalizationManager.Localize("forge_boost_chance") + " <color=#24ff00>" + boostChanceText + "%</color>";
            textChanceBoost.text = textChanceBoost.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
        // This is checked after the green tier, so any chance above 100 overwrites the text with
        // 100%. For example, base 90 and luck 60 give 102, which is displayed as 100%.
        if ((int)(sourceItemDisplay.item.itemBoostChance + gameManager.playerLuck * 0.2) > 100)
        {
            textChanceBoost.text = LocalizationManager.Localize("forge_boost_chance") + " <color=#24ff00>100%</color>";
            textChanceBoost.text = textChanceBoost.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
        // If both HP and minimum attack are zero, the second description wins because it is
        // assigned last. If neither is zero, the text keeps whatever it held before.
        if (sourceItemDisplay.item.itemHP == 0)
        {
            textEffectBoost.text = LocalizationManager.Localize("forge_boost_description_1");
        }
        if (sourceItemDisplay.item.itemATKMin == 0)
        {
            textEffectBoost.text = LocalizationManager.Localize("forge_boost_description_2");
        }
        // Affordability is judged against coins only, and coins equal to the price count as
        // affordable.
        if (sourceItemDisplay.item.priceBoost > gameManager.coins)
        {
            buttonBoost.interactable = false;
            textButtonBoost.color = new Color32(127, 127, 127, 255);
            textPriceBoost.color = new Color32(255, 24, 0, 255);
        }
        else
        {
            buttonBoost.interactable = true;
            textButtonBoost.color = new Color32(254, 254, 254, 255);
            textPriceBoost.color = new Color32(255, 248, 220, 255);
        }
        // Current magic is shown only when the source magic text has one of these two exact
        // colours. Any other colour leaves textMagicCurrent with its previous text.
        if (sourceItemDisplay.textItemMagic.color == new Color32(127, 127, 127, 255))
        {
            textMagicCurrent.text = LocalizationManager.Localize("forge_magic_current") + " <color=#7f7f7f>" + sourceItemDisplay.textItemMagic.text + "</color>";
            textMagicCurrent.text = textMagicCurrent.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
        if (sourceItemDisplay.textItemMagic.color == new Color32(54, 178, 255, 255))
        {
            textMagicCurrent.text = LocalizationManager.Localize("forge_magic_current") + " <color=#36b2ff>" + sourceItemDisplay.textItemMagic.text + "</color>";
            textMagicCurrent.text = textMagicCurrent.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
        // The enchant price is fixed at 25 gems in both branches; only interactability and colours
        // differ.
        if (25 > gameManager.gems)
        {
            buttonMagic.interactable = false;
            textButtonMagic.color = new Color32(127, 127, 127, 255);
            textPriceMagic.color = new Color32(255, 24, 0, 255);
            textPriceMagic.text = LocalizationManager.Localize("common_penalty_gems", 25);
        }
        else
        {
            buttonMagic.interactable = true;
            textButtonMagic.color = new Color32(254, 254, 254, 255);
            textPriceMagic.color = new Color32(255, 248, 220, 255);
            textPriceMagic.text = LocalizationManager.Localize("common_penalty_gems", 25);
        }
        // The sell field shows the item's price as a gold reward.
        textPriceSell.text = LocalizationManager.Localize("common_reward_gold", sourceItemDisplay.item.price);
    }

    /// <summary>
    /// Sells through the button and refreshes item ids on the display. It then calls ChangeState,
    /// Open and Close on the inventory bottom button, in that order.
    /// </summary>
    public void Sell()
    {
        sourceItemDisplayButton.Sell();
        sourceItemDisplay.UpdateItemIds();
        inventoryBottomButton.ChangeState();
        inventoryBottomButton.Open();
        inventoryBottomButton.Close();
    }

    /// <summary>
    /// The boost itself is delegated to the button. Prime then rereads the updated display so
    /// chance, price and stats reflect the result.
    /// </summary>
    public void Boost()
    {
        sourceItemDisplayButton.Boost();
        Prime();
    }

    /// <summary>
    /// Primes itemEnchantPopup and takes the 25 gems here. The spell itself is applied separately
    /// through EnchantBySpellId.
    /// </summary>
    public void Enchant()
    {
        itemEnchantPopup.Prime();
        gameManager.DecrementGems(25);
    }

    /// <summary>
    /// Applies the spell with the given id through the button, then re-primes to show the new magic
    /// name and colour.
    /// </summary>
    public void EnchantBySpellId(int id)
    {
        sourceItemDisplayButton.Enchant(id);
        Prime();
    }
}
