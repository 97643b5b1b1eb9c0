/*
 * Runs a shrine card's offer: a short click fills a shared popup with this shrine's reward and
 * penalty, and the Yes button is enabled only when the player can pay the penalty.
 * CellContentShrinePopup keeps the last primed shrine and routes its Pray and Close buttons back
 * here. Pray advances three tasks, applies the reward and then the penalty, empties the cell and
 * closes the popup. Closing without praying leaves the shrine in place.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CellContentShrine : MonoBehaviour
{
    /// <summary>
    /// Reward and Penalty share member names and order but are distinct types. The popup icon
    /// arrays are indexed Gold 0, Gems 1, Health 2, Mana 3, Experience 4, which is not the enum
    /// order.
    /// </summary>
    public enum Reward { Gold, Health, Mana, Experience, Gems };
    public enum Penalty { Gold, Health, Mana, Experience, Gems };

    /// <summary>
    /// Compared with gameManager.playerReligionId to show or hide the double-effect label.
    /// </summary>
    public int shrineReligionId;
    public string shrineName;
    [Multiline]
    public string shrineDescription;
    public Sprite shrineCellContentSprite;
    public Reward shrineReward;
    /// <summary>
    /// Shown through the localized reward string and applied unchanged by GrantReward.
    /// </summary>
    public int shrineRewardValue;
    public Penalty shrinePenalty;
    /// <summary>
    /// Also drives the affordability check in Prime; GrantPenalty passes the full value to the
    /// decrement calls.
    /// </summary>
    public int shrinePenaltyValue;

    public GameManager gameManager;
    public CellsManager cellsManager;
    public SpriteRenderer shrineCellContentSpriteRenderer;
    /// <summary>
    /// Shared popup script; Prime registers this shrine with it so its buttons act on the right
    /// shrine.
    /// </summary>
    public CellContentShrinePopup adventureShrinePopupScript;
    public GameObject adventureShrinePopup;
    public Cell parentCell;
    public SpriteRenderer shrinePopupCardSpriteRenderer;
    public SpriteRenderer shrinePopupRewardIcon;
    public SpriteRenderer shrinePopupPenaltyIcon;
    public Button buttonYes;
    public TextMeshProUGUI textButtonYes;
    public TextMeshProUGUI textShrineName;
    public TextMeshProUGUI textShrineDescription;
    public TextMeshProUGUI textShrineReward;
    public TextMeshProUGUI textShrinePenalty;
    public TextMeshProUGUI textDoubleEffect;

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
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            Prime();
        }
    }

    public void Prime()
    {
        // The settings button is hidden while the popup is open; both CloseShrinePopup and Pray
        // show it again.
        cellsManager.settingsPopupLite.HideSettingsButton();
        cellsManager.soundManager.PlaySFX(69);
        adventureShrinePopup.SetActive(true);
        // Every skill card is sent to rest before the popup is filled.
        for (int c = 0; c < cellsManager.allSkillCards.Length; c++)
        {
            cellsManager.allSkillCards[c].SendToRestOtherSkills();
        }
        // This must happen before any button press, because the popup's Pray and Close act on
        // whichever shrine was accepted last.
        adventureShrinePopupScript.AcceptCellContentShrine(this);
        textShrineName.text = Assets.SimpleLocalization.LocalizationManager.Localize(shrineName);
        textShrineDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize(shrineDescription);
        shrinePopupCardSpriteRenderer.sprite = shrineCellContentSprite;
        // Each reward branch picks its icon by the fixed array order noted on the enums and passes
        // the value into the localized string.
        if (shrineReward == Reward.Gold)
        {
            shrinePopupRewardIcon.sprite = adventureShrinePopupScript.rewardIconsSprites[0];
            textShrineReward.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_gold", shrineRewardValue);
        }
        if (shrineReward == Reward.Gems)
        {
            shrinePopupRewardIcon.sprite = adventureShrinePopupScript.rewardIconsSprites[1];
            textShrineReward.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_gems", shrineRewardValue);
        }
        if (shrineReward == Reward.Health)
        {
            shrinePopupRewardIcon.sprite = adventureShrinePopupScript.rewardIconsSprites[2];
            textShrineReward.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_health", shrineRewardValue);
        }
        if (shrineReward == Reward.Mana)
        {
            shrinePopupRewardIcon.sprite = adventureShrinePopupScript.rewardIconsSprites[3];
            textShrineReward.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_mana", shrineRewardValue);
        }
        if (shrineReward == Reward.Experience)
        {
            shrinePopupRewardIcon.sprite = adventureShrinePopupScript.rewardIconsSprites[4];
            textShrineReward.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_experience", shrineRewardValue);
        }
        // Each penalty branch also decides affordability: Yes is disabled and both texts are
        // recolored when the penalty exceeds what the player holds. With 5 coins, a penalty of 6
        // disables Yes and a penalty of 5 enables it.
        if (shrinePenalty == Penalty.Gold)
        {
            shrinePopupPenaltyIcon.sprite = adventureShrinePopupScript.penaltyIconsSprites[0];
            textShrinePenalty.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_gold", shrinePenaltyValue);
            if (shrinePenaltyValue > gameManager.coins)
            {
                buttonYes.interactable = false;
                textShrinePenalty.color = new Color32(255, 24, 0, 255);
                textButtonYes.color = new Color32(127, 127, 127, 255);
            }
            else
            {
                buttonYes.interactable = true;
                textShrinePenalty.color = new Color32(255, 248, 220, 255);
                textButtonYes.color = new Color32(254, 254, 254, 255);
            }
        }
        // Gems follow the same rule as gold, checked against gameManager.gems.
        if (shrinePenalty == Penalty.Gems)
        {
            shrinePopupPenaltyIcon.sprite = adventureShrinePopupScript.penaltyIconsSprites[1];
            textShrinePenalty.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_gems", shrinePenaltyValue);
            if (shrinePenaltyValue > gameManager.gems)
            {
                buttonYes.interactable = false;
                textShrinePenalty.color = new Color32(255, 24, 0, 255);
                textButtonYes.color = new Color32(127, 127, 127, 255);
            }
            else
            {
                buttonYes.interactable = true;
                textShrinePenalty.color = new Color32(255, 248, 220, 255);
                textButtonYes.color = new Color32(254, 254, 254, 255);
            }
        }
        if (shrinePenalty == Penalty.Health)
        {
            shrinePopupPenaltyIcon.sprite = adventureShrinePopupScript.penaltyIconsSprites[2];
            textShrinePenalty.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_health", shrinePenaltyValue);
            // Health must leave at least 1 HP: with 10 HP, a penalty of 9 is allowed and a penalty
            // of 10 is not.
            if (shrinePenaltyValue > cellsManager.playerHPCurrent - 1)
            {
                buttonYes.interactable = false;
                textShrinePenalty.color = new Color32(255, 24, 0, 255);
                textButtonYes.color = new Color32(127, 127, 127, 255);
            }
            else
            {
                buttonYes.interactable = true;
                textShrinePenalty.color = new Color32(255, 248, 220, 255);
                textButtonYes.color = new Color32(254, 254, 254, 255);
            }
        }
        if (shrinePenalty == Penalty.Mana)
        {
            shrinePopupPenaltyIcon.sprite = adventureShrinePopupScript.penaltyIconsSprites[3];
            textShrinePenalty.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_mana", shrinePenaltyValue);
            // Mana may be drained to exactly 0.
            if (shrinePenaltyValue > cellsManager.playerManaCurrent)
            {
                buttonYes.interactable = false;
                textShrinePenalty.color = new Color32(255, 24, 0, 255);
                textButtonYes.color = new Color32(127, 127, 127, 255);
            }
            else
            {
                buttonYes.interactable = true;
                textShrinePenalty.color = new Color32(255, 248, 220, 255);
                textButtonYes.color = new Color32(254, 254, 254, 255);
            }
        }
        if (shrinePenalty == Penalty.Experience)
        {
            shrinePopupPenaltyIcon.sprite = adventureShrinePopupScript.penaltyIconsSprites[4];
            textShrinePenalty.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_experience", shrinePenaltyValue);
            // Checked against the current playerEXP, so a penalty equal to it is allowed.
            if (shrinePenaltyValue > gameManager.playerEXP)
            {
                buttonYes.interactable = false;
                textShrinePenalty.color = new Color32(255, 24, 0, 255);
                textButtonYes.color = new Color32(127, 127, 127, 255);
            }
            else
            {
                buttonYes.interactable = true;
                textShrinePenalty.color = new Color32(255, 248, 220, 255);
                textButtonYes.color = new Color32(254, 254, 254, 255);
            }
        }
        // Only the label is toggled here; GrantReward and GrantPenalty apply the values as set.
        if (shrineReligionId == gameManager.playerReligionId)
        {
            textDoubleEffect.enabled = true;
        }
        else
        {
            textDoubleEffect.enabled = false;
        }
    }

    /// <summary>
    /// Hides the popup and restores the settings button without touching the card, so its collider
    /// and content remain.
    /// </summary>
    public void CloseShrinePopup()
    {
        adventureShrinePopup.SetActive(false);
        cellsManager.settingsPopupLite.ShowSettingsButton();
    }

    /// <summary>
    /// The reward is granted before the penalty, so with a Gold reward and a Gold penalty the
    /// reward is already in gameManager.coins when the penalty is taken.
    /// </summary>
    public void Pray()
    {
        cellsManager.tasksManager.IncrementTaskProgress(32);
        cellsManager.tasksManager.IncrementTaskProgress(33);
        cellsManager.tasksManager.IncrementTaskProgress(34);
        GrantReward();
        GrantPenalty();
        RemoveCellContentEvent();
        adventureShrinePopup.SetActive(false);
        cellsManager.settingsPopupLite.ShowSettingsButton();
    }

    /// <summary>
    /// Gold, Experience and Gems also add to the run summary counters; Health and Mana go through
    /// cellsManager restore calls and change no summary counter.
    /// </summary>
    public void GrantReward()
    {
        if (shrineReward == Reward.Gold)
        {
            gameManager.IncrementCoins(shrineRewardValue);
            cellsManager.summaryCoinsCollected += shrineRewardValue;
        }
        if (shrineReward == Reward.Experience)
        {
            gameManager.IncrementExp(shrineRewardValue);
            cellsManager.summaryEXPGained += shrineRewardValue;
        }
        if (shrineReward == Reward.Gems)
        {
            gameManager.IncrementGems(shrineRewardValue);
            cellsManager.summaryGemsCollected += shrineRewardValue;
        }
        if (shrineReward == Reward.Health)
        {
            // Health goes through RestorePlayerHP with three fixed extra arguments.
            cellsManager.RestorePlayerHP(shrineRewardValue, 3, 28, 0);
        }
        if (shrineReward == Reward.Mana) 
        {
            cellsManager.RestorePlayerMP(shrineRewardValue);
        }
        // One UI refresh runs after whichever reward branch ran; GrantPenalty refreshes again.
        cellsManager.UpdateAdventureUI();
    }

    /// <summary>
    /// Summary counters drop by what is actually lost: with 4 coins and a penalty of 10,
    /// summaryCoinsCollected falls by 4 while DecrementCoins still receives 10. The checks must run
    /// before the decrement because they read the balance before the penalty.
    /// </summary>
    public void GrantPenalty()
    {
        if (shrinePenalty == Penalty.Gold)
        {
            if (gameManager.coins >= shrinePenaltyValue)
            {
                cellsManager.summaryCoinsCollected -= shrinePenaltyValue;
            }
            if (gameManager.coins < shrinePenaltyValue)
            {
                cellsManager.summaryCoinsCollected -= gameManager.coins;
            }
            gameManager.DecrementCoins(shrinePenaltyValue);
        }
        if (shrinePenalty == Penalty.Experience)
        {
            if (gameManager.playerEXP >= shrinePenaltyValue)
            {
                cellsManager.summaryEXPGained -= shrinePenaltyValue;
            }
            if (gameManager.playerEXP < shrinePenaltyValue)
            {
                // Mirrors gold: the summary drops by at most the current playerEXP.
                cellsManager.summaryEXPGained -= gameManager.playerEXP;
            }
            gameManager.DecrementExp(shrinePenaltyValue);
        }
        if (shrinePenalty == Penalty.Gems)
        {
            if (gameManager.gems >= shrinePenaltyValue)
            {
                cellsManager.summaryGemsCollected -= shrinePenaltyValue;
            }
            if (gameManager.gems < shrinePenaltyValue)
            {
                cellsManager.summaryGemsCollected -= gameManager.gems;
            }
            gameManager.DecrementGems(shrinePenaltyValue);
        }
        if (shrinePenalty == Penalty.Health)
        {
            // HP damage is not clamped here; Prime's check kept the penalty below current HP when
            // the popup opened.
            cellsManager.DecrementPlayerHP(shrinePenaltyValue);
        }
        if (shrinePenalty == Penalty.Mana)
        {
            cellsManager.DecrementPlayerMP(shrinePenaltyValue);
        }
        cellsManager.UpdateAdventureUI();
    }

    public void RemoveCellContentEvent()
    {
        // The collider is turned off first so the emptied card takes no further clicks before it
        // is deactivated.
        this.GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        this.gameObject.SetActive(false);
    }
}
