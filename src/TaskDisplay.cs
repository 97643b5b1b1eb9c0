/*
 * Renders one task card. TasksManager calls AssignData to copy a task asset's id, goal, text keys
 * and reward, then calls Prime with the current progress value. Prime picks one of three states by
 * comparing progress to the goal: below it shows a count with a locked claim button, equal shows
 * the claim label with the button enabled, and above shows the completed text with the reward and
 * button hidden. Title and description are stored as localization keys and resolved each time
 * Prime runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class TaskDisplay : MonoBehaviour // THIS IS SAVED VIA TaskManager.
{
    [Header("Set up in inspector.")]
    public TasksManager tasksManager;

    [Header("Main values: generated.")]
    public int taskId;
    public int taskGoalValue;
    public string taskTitle;
    [Multiline] public string taskDescription;
    /// <summary>
    /// The values must line up with TaskScriptableObject.RewardType, because AssignData converts
    /// between them by integer cast; reordering either enum changes which reward is shown.
    /// </summary>
    public enum RewardType { Tutorial, Gold, Gems, Experience, Tutorial2, Tutorial3 }
    public RewardType rewardType;
    public int rewardValue;

    [Header("UI references.")]
    public TextMeshProUGUI textTaskName;
    public TextMeshProUGUI textTaskDescription;
    public TextMeshProUGUI textTaskReward;
    public TextMeshProUGUI textButtonIndicator;
    public TextMeshProUGUI textTaskComplete;
    public Image spriteTaskReadyHighlight;
    public Image spriteIconReward;
    public Button buttonClaimTask;

    // CALLED by some methods from TaskManager.
    public void AssignData(TaskScriptableObject task)
    {
        taskId = task.taskId;
        taskGoalValue = task.taskGoalValue;
        taskTitle = task.taskTitle;
        taskDescription = task.taskDescription;
        rewardType = (RewardType)task.rewardType;
        rewardValue = task.rewardValue;
    }

    // CALLED from TaskManager.
    public void Prime (int taskCurrentValue)
    {
        textTaskName.text = LocalizationManager.Localize(taskTitle);
        textTaskDescription.text = LocalizationManager.Localize(taskDescription);

        // For example, progress 2 with goal 5 shows 2/5 on the button indicator.
        if (taskCurrentValue < taskGoalValue)
        {
            textButtonIndicator.text = taskCurrentValue.ToString() + "/" + taskGoalValue.ToString();

            // Each reward type fills the reward line; gold, gems and experience include
            // rewardValue, while the tutorial types use fixed keys with no amount.
            if (rewardType == RewardType.Experience)
            {
                textTaskReward.text = LocalizationManager.Localize("common_reward_experience", rewardValue.ToString());
            }

            if (rewardType == RewardType.Gems)
            {
                textTaskReward.text = LocalizationManager.Localize("common_reward_gems", rewardValue.ToString());
            }

            if (rewardType == RewardType.Gold)
            {
                textTaskReward.text = LocalizationManager.Localize("common_reward_gold", rewardValue.ToString());
            }

            if (rewardType == RewardType.Tutorial)
            {
                textTaskReward.text = LocalizationManager.Localize("operations_reward_ftue");
            }

            if (rewardType == RewardType.Tutorial2)
            {
                textTaskReward.text = LocalizationManager.Localize("operations_reward_ftue_1");
            }

            if (rewardType == RewardType.Tutorial3)
            {
                textTaskReward.text = LocalizationManager.Localize("operations_reward_ftue_2");
            }

            // The claim button is made non-interactable and also stops being a raycast target, so
            // clicks pass through it.
            spriteTaskReadyHighlight.enabled = false;
            buttonClaimTask.interactable = false;
            buttonClaimTask.image.raycastTarget = false;
            textTaskComplete.text = string.Empty;
            ApplyIcon();
        }

        // Progress equal to the goal means the reward is ready to claim; TasksManager.CompleteTask
        // then pushes progress one past the goal.
        if (taskCurrentValue == taskGoalValue)
        {
            textButtonIndicator.text = LocalizationManager.Localize("operations_common_button");

            if (rewardType == RewardType.Experience)
            {
                textTaskReward.text = LocalizationManager.Localize("common_reward_experience", rewardValue.ToString());
            }

            if (rewardType == RewardType.Gems)
            {
                textTaskReward.text = LocalizationManager.Localize("common_reward_gems", rewardValue.ToString());
            }

            if (rewardType == RewardType.Gold)
            {
                textTaskReward.text = LocalizationManager.Localize("common_reward_gold", rewardValue.ToString());
            }

            if (rewardType == RewardType.Tutorial)
            {
                textTaskReward.text = LocalizationManager.Localize("operations_reward_ftue");
            }

            if (rewardType == RewardType.Tutorial2)
            {
                textTaskReward.text = LocalizationManager.Localize("operations_reward_ftue_1");
            }

            if (rewardType == RewardType.Tutorial3)
            {
                textTaskReward.text = LocalizationManager.Localize("operations_reward_ftue_2");
            }

            spriteTaskReadyHighlight.enabled = true;
            buttonClaimTask.interactable = true;
            buttonClaimTask.image.raycastTarget = true;
            textTaskComplete.text = string.Empty;
            ApplyIcon();
        }

        // Progress above the goal means the reward has been claimed, so the counter, reward text,
        // highlight, button and reward icon are cleared and the complete label is shown.
        if (taskCurrentValue > taskGoalValue)
        {
            textButtonIndicator.text = string.Empty;
            buttonClaimTask.interactable = false;
            buttonClaimTask.image.enabled = false;
            buttonClaimTask.image.raycastTarget = false;
            textTaskReward.text = string.Empty;
            spriteTaskReadyHighlight.enabled = false;
            textTaskComplete.text = LocalizationManager.Localize("operations_common_complete");
            spriteIconReward.enabled = false;
        }
    }

    /// <summary>
    /// Maps the reward type to an index in TasksManager.spritesRewardIcons: all three tutorial
    /// types share 0, gems use 1, gold 2 and experience 3.
    /// </summary>
    public void ApplyIcon()
    {
        if (rewardType == RewardType.Tutorial || rewardType == RewardType.Tutorial2 || rewardType == RewardType.Tutorial3)
        {
            spriteIconReward.sprite = tasksManager.spritesRewardIcons[0];
        }

        if (rewardType == RewardType.Gems)
        {
            spriteIconReward.sprite = tasksManager.spritesRewardIcons[1];
        }

        if (rewardType == RewardType.Gold)
        {
            spriteIconReward.sprite = tasksManager.spritesRewardIcons[2];
        }

        if (rewardType == RewardType.Experience)
        {
            spriteIconReward.sprite = tasksManager.spritesRewardIcons[3];
        }
    }
}
