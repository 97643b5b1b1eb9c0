/*
 * Runs one dice-check event tile: a short tap opens a shared popup and fills it with the event's
 * localized texts and a success chance, and a roll then grants a reward or applies a penalty.
 * Prime registers this instance with CellContentEventPopup, whose buttons forward RollDice,
 * CloseEventPopup, Lose and RemoveCellContentEvent back here. The popup has three panels: state 0
 * before the roll, state 1 after a success and state 2 after a failure. Resources change through
 * GameManager, while CellsManager takes the run summary counters, HP and MP changes, sounds,
 * effects and tooltip calls.
 */
using UnityEngine;
using TMPro;
 
public class CellContentEvent : MonoBehaviour
{
    [Header ("Event Type:")]
    public Type eventType;
    /// <summary>
    /// Target that the d20 roll plus the matching attribute must reach for success.
    /// </summary>
    public int eventDifficulty;
 
    [Header ("Event Texts (Body):")]
    public string eventName;
    [Multiline (7)]
    public string eventDescription;
    [Multiline (7)]
    public string successDescription;
    [Multiline (7)]
    public string penaltyDescription;
    /// <summary>
    /// Overwritten in Prime with built text, so any Inspector value is replaced each time the event
    /// opens.
    /// </summary>
    [Multiline (7)]
    public string state0Description;
    /// <summary>
    /// Percent shown in the popup; Prime recomputes it from difficulty and attribute, so an
    /// Inspector value is not kept.
    /// </summary>
    public int successChance;
    public Reward eventReward;
    public int rewardValue;
    public Penalty eventPenalty;
    public int penaltyValue;
 
    [Header ("Event Tooltip Texts:")]
    [Multiline (7)]
    public string contentDescription;
    public string tooltipHeader;
 
    [Header ("Scripts:")]
    public GameManager gameManager;
    public CellsManager cellsManager;
    public CellContentEventPopup adventureEventPopupScript;
 
    [Header ("Objects:")]
    public GameObject adventureEventPopup;
    public Cell parentCell;
 
    [Header ("Elements:")]
    public TextMeshProUGUI textEventName;
    public TextMeshProUGUI textEventDescription;
    public TextMeshProUGUI textDiceRollValue;
    public TextMeshProUGUI textState0Description;
    public TextMeshProUGUI textState1Description;
    public TextMeshProUGUI textState2Description;
    public TextMeshProUGUI textTooltipHeader;
    public TextMeshProUGUI textTooltipDescription;
    public SpriteRenderer eventPopupDiceSpriteRenderer;
    public GameObject eventPopupState0;
    public GameObject eventPopupState1;
    public GameObject eventPopupState2;
    public GameObject tooltip;
    public GameObject tooltipHighlight;
    public GameObject eventPopupButtonTry;
    public GameObject eventPopupButtonLeave;
    public GameObject eventPopupButtonFinish;
    public SpriteRenderer eventPopupRewardIcon;
    public SpriteRenderer eventPopupPenaltyIcon;
 
    void OnMouseUp()
    {
        // Releasing the press hides the tooltip opened by OnMouseDrag.
        cellsManager.HideTooltip();
    }
    void OnMouseDrag()
    {
        // Runs every frame while the press is held, keeping the tooltip at this tile's position.
        cellsManager.ShowTooltip(tooltipHeader, contentDescription, gameObject.transform.position);
    }
 
    void OnMouseUpAsButton()
    {
        // A dragTime above 0.3 counts as holding to read the tooltip rather than a tap, so the
        // event does not open.
        if (cellsManager.dragTime > 0.3f)
            cellsManager.HideTooltip();
        else
        {
            cellsManager.HideTooltip();
            Prime();
        }
    }
 
    /// <summary>
    /// These enums are separate types from the same-named ones in CellContentEventScriptableObject,
    /// though they list the same members in the same order.
    /// </summary>
    public enum Type {Strength, Agility, Intellect};
    public enum Reward {Gold, Gems, Experience, Health, Mana};
    public enum Penalty {Gold, Gems, Experience, Health, Mana};
 
    /// <summary>
    /// Must run before the popup's buttons are used, since it makes this instance the one they
    /// forward to and prepares both result panels ahead of the roll.
    /// </summary>
    public void Prime () {
        cellsManager.settingsPopupLite.HideSettingsButton();
        cellsManager.soundManager.PlaySFX(71);
 
        adventureEventPopup.SetActive(true);
        eventPopupState0.SetActive(true);
 
        for (int x = 0; x < cellsManager.allSkillCards.Length; x++)
        {
            cellsManager.allSkillCards[x].SendToRestOtherSkills();
        };
 
        // From here on, popup button presses reach this event.
        adventureEventPopupScript.AcceptCellContentEvent(this);
 
        textEventName.text = Assets.SimpleLocalization.LocalizationManager.Localize(eventName);
        textEventDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize(eventDescription);
        textDiceRollValue.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_header_rolldice");
 
        textTooltipHeader.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_tooltip_header");
 
        // Rebuilt from the localized type label on each opening, so repeated openings do not
        // append text twice.
        state0Description = (Assets.SimpleLocalization.LocalizationManager.Localize("event_body_type") + " ");
 
        if (eventType == CellContentEvent.Type.Agility)
        {
            // The second argument is the lowest winning roll, difficulty minus attribute; e.g.
            // difficulty 14 and agility 3 need 11.
            textTooltipDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_tooltip_description_agi", gameManager.attributeAgility.ToString(),(eventDifficulty - gameManager.attributeAgility).ToString());
 
            // A roll of 1 always fails, so when difficulty minus attribute is below 2 the needed
            // roll is shown as 2.
            if (eventDifficulty - gameManager.attributeAgility < 2)
            {
                textTooltipDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_tooltip_description_agi", gameManager.attributeAgility.ToString(),2);
            }
            
            // Dice sprite index follows the popup's header order: 0 agility, 1 strength, 2
            // intellect.
            eventPopupDiceSpriteRenderer.sprite = adventureEventPopupScript.diceSprites[0];
 
            state0Description = state0Description + "<color=#6a8932>" + Assets.SimpleLocalization.LocalizationManager.Localize("event_type_agility") + "</color>";
 
            // Turns the count of winning d20 faces into a percentage: difficulty 14 and agility 3
            // give (20-14+3+1)/20 = 0.5, so 50, matching the 10 faces 11 through 20 that win.
            successChance = (int)(((20 - eventDifficulty + (gameManager.attributeAgility)+1)/20f)*100);
 
            // With a needed roll below 2 every face except 1 wins, 19 of 20, so the chance is
            // fixed at 95.
            if (eventDifficulty - gameManager.attributeAgility < 2)
            {
                successChance = 95;
            }
        }
        else if (eventType == CellContentEvent.Type.Strength)
        {
            // Same calculation as the agility branch, using strength and the second dice sprite.
            textTooltipDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_tooltip_description_str", gameManager.attributeStrength.ToString(),(eventDifficulty - gameManager.attributeStrength).ToString());
            
            if (eventDifficulty - gameManager.attributeStrength < 2)
            {
                textTooltipDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_tooltip_description_str", gameManager.attributeStrength.ToString(),2);
            }
 
            eventPopupDiceSpriteRenderer.sprite = adventureEventPopupScript.diceSprites[1];
 
            state0Description = state0Description + "<color=#cc2c06>" + Assets.SimpleLocalization.LocalizationManager.Localize("event_type_strength") + "</color>";
 
            successChance = (int)(((20 - eventDifficulty + (gameManager.attributeStrength)+1)/20f)*100);
 
            if (eventDifficulty - gameManager.attributeStrength < 2)
            {
                successChance = 95;
            }
        }
        else if (eventType == CellContentEvent.Type.Intellect)
        {
            // Same again for intellect, with the third dice sprite.
            textTooltipDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_tooltip_description_int", gameManager.attributeIntellect.ToString(),(eventDifficulty - gameManager.attributeIntellect).ToString());
 
            if (eventDifficulty - gameManager.attributeIntellect < 2)
            {
                textTooltipDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_tooltip_description_int", gameManager.attributeIntellect.ToString(),2);
            }
 
            eventPopupDiceSpriteRenderer.sprite = adventureEventPopupScript.diceSprites[2];
 
            state0Description = state0Description + "<color=#36b2ff>" + Assets.SimpleLocalization.LocalizationManager.Localize("event_type_intellect") + "</color>";
 
            successChance = (int)(((20 - eventDifficulty + (gameManager.attributeIntellect)+1)/20f)*100);
 
            if (eventDifficulty - gameManager.attributeIntellect < 2)
            {
                successChance = 95;
            }
        }
        // Localized strings may hold the two characters backslash and n; this turns them into real
        // line breaks.
        textTooltipDescription.text = textTooltipDescription.text.Replace("\\n", "\n");
        // Applies the saved tooltip visibility preference to this popup.
        ShowTooltip();
 
        if (successChance > 100)
        {
            successChance = 100;
        }
 
        // The chance is coloured by band, below 30 red, 30 to 69 yellow, 70 and above green, and
        // each band also adds the difficulty line.
        if (successChance < 30)
        {
            state0Description = state0Description + "\n" + Assets.SimpleLocalization.LocalizationManager.Localize("event_body_difficulty",eventDifficulty.ToString()) + "\n"  + Assets.SimpleLocalization.LocalizationManager.Localize("event_body_chance") + " <color=#ff1800>" + successChance.ToString() + "%</color>";
        }
        if (successChance >= 30 & successChance < 70)
        {
            state0Description = state0Description + "\n" + Assets.SimpleLocalization.LocalizationManager.Localize("event_body_difficulty",eventDifficulty.ToString()) + "\n"  + Assets.SimpleLocalization.LocalizationManager.Localize("event_body_chance") + " <color=#ffd323>" + successChance.ToString() + "%</color>";
        }
        if (successChance >= 70)
        {
            state0Description = state0Description + "\n" + Assets.SimpleLocalization.LocalizationManager.Localize("event_body_difficulty",eventDifficulty.ToString()) + "\n"  + Assets.SimpleLocalization.LocalizationManager.Localize("event_body_chance") + " <color=#24ff00>" + successChance.ToString() + "%</color>";
        }
 
        textState0Description.text = state0Description;
        // Strips carriage returns from the built text, leaving only \n line breaks.
        textState0Description.text = textState0Description.text.Replace("\r", string.Empty);
 
        // Resets buttons and panels to the before-roll layout, since the shared popup may still
        // show the previous event's result.
        eventPopupButtonTry.SetActive(true);
        eventPopupButtonLeave.SetActive(true);
        eventPopupButtonFinish.SetActive(false);
        eventPopupState1.SetActive(false);
        eventPopupState2.SetActive(false);
 
        // Reward and penalty panels are filled now, before the roll, so whichever one RollDice
        // reveals already has its text and icon.
        if (eventReward == CellContentEvent.Reward.Gold)
        {
            textState1Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_gold", rewardValue.ToString());
            // Icon indices follow the popup's sprite order (gold, gems, health, mana, experience),
            // which differs from the enum order, where Experience is third.
            eventPopupRewardIcon.sprite = adventureEventPopupScript.rewardIconsSprites[0];
        }
        if (eventReward == CellContentEvent.Reward.Gems)
        {
            textState1Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_gems", rewardValue.ToString());
            eventPopupRewardIcon.sprite = adventureEventPopupScript.rewardIconsSprites[1];
        }
        if (eventReward == CellContentEvent.Reward.Health)
        {
            textState1Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_health", rewardValue.ToString());
            eventPopupRewardIcon.sprite = adventureEventPopupScript.rewardIconsSprites[2];
        }
        if (eventReward == CellContentEvent.Reward.Mana)
        {
            textState1Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_mana", rewardValue.ToString());
            eventPopupRewardIcon.sprite = adventureEventPopupScript.rewardIconsSprites[3];
        }
        if (eventReward == CellContentEvent.Reward.Experience)
        {
            textState1Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_reward_experience", rewardValue.ToString());
            eventPopupRewardIcon.sprite = adventureEventPopupScript.rewardIconsSprites[4];
        }
 
        if (eventPenalty == CellContentEvent.Penalty.Gold)
        {
            textState2Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_gold", penaltyValue.ToString());
            eventPopupPenaltyIcon.sprite = adventureEventPopupScript.penaltyIconsSprites[0];
        }
        if (eventPenalty == CellContentEvent.Penalty.Gems)
        {
            textState2Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_gems", penaltyValue.ToString());
            eventPopupPenaltyIcon.sprite = adventureEventPopupScript.penaltyIconsSprites[1];
        }
        if (eventPenalty == CellContentEvent.Penalty.Health)
        {
            textState2Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_health", penaltyValue.ToString());
            eventPopupPenaltyIcon.sprite = adventureEventPopupScript.penaltyIconsSprites[2];
        }
        if (eventPenalty == CellContentEvent.Penalty.Mana)
        {
            textState2Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_mana", penaltyValue.ToString());
            eventPopupPenaltyIcon.sprite = adventureEventPopupScript.penaltyIconsSprites[3];
        }
        if (eventPenalty == CellContentEvent.Penalty.Experience)
        {
            textState2Description.text = Assets.SimpleLocalization.LocalizationManager.Localize("common_penalty_experience", penaltyValue.ToString());
            eventPopupPenaltyIcon.sprite = adventureEventPopupScript.penaltyIconsSprites[4];
        }
    }
 
    /// <summary>
    /// Hides the popup and restores the settings button that Prime hid.
    /// </summary>
    public void CloseEventPopup () {
        adventureEventPopup.SetActive(false);
        cellsManager.settingsPopupLite.ShowSettingsButton();
    }
 
    /// <summary>
    /// Reached through CellContentEventPopup.RollDice after Prime has prepared the panels.
    /// </summary>
    public void RollDice () {
        // Adds 1 to each of three task counters on every roll, win or lose.
        cellsManager.tasksManager.IncrementTaskProgress(35,1);
        cellsManager.tasksManager.IncrementTaskProgress(36,1);
        cellsManager.tasksManager.IncrementTaskProgress(37,1);
 
        // Only Finish stays visible, so Try cannot start a second roll from this popup.
        eventPopupButtonTry.SetActive(false);
        eventPopupButtonLeave.SetActive(false);
        eventPopupButtonFinish.SetActive(true);
 
 
 
        // Random.Range with int arguments excludes the upper bound, so this is a d20 from 1 to 20.
        int diceRollValue = Random.Range(1, 21);
 
        eventPopupState0.SetActive(false);
 
        if (eventType == CellContentEvent.Type.Agility)
        {
            // Wins when roll plus attribute reaches the difficulty, but a natural 1 always loses;
            // e.g. difficulty 14, agility 3: roll 11 wins, roll 10 loses.
            if (diceRollValue + gameManager.attributeAgility >= eventDifficulty && diceRollValue != 1)
            {
                GrantReward(diceRollValue);
            }
            else
            {
                GrantPenalty(diceRollValue);
            }
        }
        if (eventType == CellContentEvent.Type.Strength)
        {
            if (diceRollValue + gameManager.attributeStrength >= eventDifficulty && diceRollValue != 1)
            {
                GrantReward(diceRollValue);
            }
            else
            {
                GrantPenalty(diceRollValue);
            }
        }
        if (eventType == CellContentEvent.Type.Intellect)
        {
            if (diceRollValue + gameManager.attributeIntellect >= eventDifficulty && diceRollValue != 1)
            {
                GrantReward(diceRollValue);
            }
            else
            {
                GrantPenalty(diceRollValue);
            }
        }
    }
 
    /// <summary>
    /// The diceRollValue parameter is only displayed; the outcome was already decided in RollDice.
    /// </summary>
    public void GrantReward (int diceRollValue) {
        cellsManager.soundManager.PlaySFX(11);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(-2.7f,-4.3f,0), 8);
 
        eventPopupState1.SetActive(true);
        textEventDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize(successDescription);
        textDiceRollValue.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_header_result") + " <color=#24ff00>" + diceRollValue.ToString() + "</color>";
        // Removes line breaks so the result header stays on one line.
        textDiceRollValue.text = textDiceRollValue.text.Replace("\r",string.Empty).Replace("\n",string.Empty);
 
        if (eventReward == CellContentEvent.Reward.Gold)
        {
            gameManager.IncrementCoins(rewardValue);
            // Gold, experience and gems also go into the run summary counters; health and mana
            // rewards do not.
            cellsManager.summaryCoinsCollected += rewardValue;
        }
        if (eventReward == CellContentEvent.Reward.Experience)
        {
            gameManager.IncrementExp(rewardValue);
            cellsManager.summaryEXPGained += rewardValue;
        }
        if (eventReward == CellContentEvent.Reward.Gems)
        {
            gameManager.IncrementGems(rewardValue);
            cellsManager.summaryGemsCollected += rewardValue;
        }
        if (eventReward == CellContentEvent.Reward.Health)
        {
            cellsManager.RestorePlayerHP(rewardValue, 3, 28, 0);
        }
        if (eventReward == CellContentEvent.Reward.Mana)
        {
            cellsManager.RestorePlayerMP(rewardValue);
        }
        // Refreshes the displayed counters after the change.
        cellsManager.UpdateAdventureUI ();
    }
 
    /// <summary>
    /// Mirror of GrantReward for a failed roll, with the roll value in red and the failure panel
    /// shown.
    /// </summary>
    public void GrantPenalty (int diceRollValue) {
        cellsManager.soundManager.PlaySFX(12);
        cellsManager.vfxManager.PlayOneShotVFX(new Vector3(-2.7f,-4.3f,0), 9);
 
        eventPopupState2.SetActive(true);
        textEventDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize(penaltyDescription);
        textDiceRollValue.text = Assets.SimpleLocalization.LocalizationManager.Localize("event_header_result") + " <color=#ff1800>" + diceRollValue.ToString() + "</color>";
        textDiceRollValue.text = textDiceRollValue.text.Replace("\r",string.Empty).Replace("\n",string.Empty);
 
        if (eventPenalty == CellContentEvent.Penalty.Gold)
        {
            // The summary drops by what the player actually loses: with 7 coins and a penalty of
            // 10 it drops by 7. These checks read the balance before DecrementCoins, so they must
            // stay above that call.
            if (gameManager.coins >= penaltyValue)
            {
                cellsManager.summaryCoinsCollected -= penaltyValue;
            }
            if (gameManager.coins < penaltyValue)
            {
                cellsManager.summaryCoinsCollected -= gameManager.coins;
            }
            gameManager.DecrementCoins(penaltyValue);
        }
        if (eventPenalty == CellContentEvent.Penalty.Experience)
        {
            // Same capped deduction for experience, and below for gems.
            if (gameManager.playerEXP >= penaltyValue)
            {
                cellsManager.summaryEXPGained -= penaltyValue;
            }
            if (gameManager.playerEXP < penaltyValue)
            {
                cellsManager.summaryEXPGained -= gameManager.playerEXP;
            }
            gameManager.DecrementExp(penaltyValue);
        }
        if (eventPenalty == CellContentEvent.Penalty.Gems)
        {
            if (gameManager.gems >= penaltyValue)
            {
                cellsManager.summaryGemsCollected -= penaltyValue;
            }
            if (gameManager.gems < penaltyValue)
            {
                cellsManager.summaryGemsCollected -= gameManager.gems;
            }
            gameManager.DecrementGems(penaltyValue);
        }
        if (eventPenalty == CellContentEvent.Penalty.Health)
        {
            // Health and mana penalties change the player directly and leave the summary counters
            // alone.
            cellsManager.DecrementPlayerHP(penaltyValue);
        }
        if (eventPenalty == CellContentEvent.Penalty.Mana)
        {
            cellsManager.DecrementPlayerMP(penaltyValue);
        }
        cellsManager.UpdateAdventureUI ();
    }
 
    /// <summary>
    /// Forwards the popup's Lose action to the cells manager.
    /// </summary>
    public void Lose()
    {
        cellsManager.Lose();
    }
 
    /// <summary>
    /// Clears the tile once the event is over: the collider goes off so it takes no more clicks,
    /// the cell becomes empty and the object is hidden.
    /// </summary>
    public void RemoveCellContentEvent () {
        GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        gameObject.SetActive(false);
    }
 
    /// <summary>
    /// Matches the tooltip and its highlight to a flag kept on GameManager, not on each event.
    /// </summary>
    public void ShowTooltip () {
        if (gameManager.isEventTooltipOpen == true)
        {
            tooltip.SetActive(true);
            tooltipHighlight.SetActive(true);
        }
        else
        {
            tooltip.SetActive(false);
            tooltipHighlight.SetActive(false);
        }
    }
 
    public void ToggleOnOffTooltip () {
        // Flips the preference and saves it before redrawing, so the choice persists.
        gameManager.isEventTooltipOpen = !gameManager.isEventTooltipOpen;
        gameManager.SaveData();
        ShowTooltip();
    }
}
