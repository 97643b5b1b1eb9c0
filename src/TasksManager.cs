/*
 * Tracks progress for every task in an int array indexed by task id, the same index used for task
 * assets and task displays, and writes it to a JSON file after each change. A task's value climbs
 * from 0 to its goal through IncrementTaskProgress. At the goal it is claimable, and CompleteTask
 * pushes it to goal plus one, pays the reward and counts it toward the overall percentage. Each of
 * these paths refreshes the card, the badge or the progress bar as needed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;

public class TasksManager : MonoBehaviour
{
    /// <summary>
    /// Entry i pairs with allTaskScriptableObjects[i] and allTaskDisplays[i], and the loops index
    /// across these arrays with the same i, so their lengths must agree.
    /// </summary>
    [Header("This data is saved in .save file.")]
    public int[] tasksProgress;

    [Header("This data is generated.")]
    public float totalTasksProgress;
    public int totalTasksComplete;

    [Header("Main references.")]
    public TaskScriptableObject[] allTaskScriptableObjects;
    public TaskDisplay[] allTaskDisplays;
    public GameManager gameManager;
    public ChestsManager chestsManager;
    public Sprite[] spritesRewardIcons;
    public VFXManager vfxManager;

    [Header("UI references.")]
    public TextMeshProUGUI textTotalTasksProgress;
    public Slider totalTasksProgressSlider;
    public GameObject tasksNotify;
    public GameObject briefingScrollHighlight;
    
    /// <summary>
    /// Uses whatever tasksProgress holds at this point, because LoadData is not called here.
    /// </summary>
    private void Start()
    {
        Prime();
        PrimeTotalProgressBar();
        TurnOnOffTasksNotify();
        UpdateBriefingScrollHighlight();
    }

    public void InitializeData()
    {
        // Zeroes progress in place, keeping the array length, then writes the file.
        for (int i = 0; i < tasksProgress.Length; i ++)
        {
            tasksProgress[i] = 0;
        }
        SaveData();
    }

    // CALLED from other scripts.
    public void IncrementTaskProgress(int taskId, int value = 1)
    {
        // Only tasks below their goal advance, and the result is clamped to the goal: with goal 5,
        // progress 4 and value 3, the result is 5, not 7. A task at or past its goal is left
        // unchanged and not saved, but the badge is still refreshed.
        if (tasksProgress[taskId] < allTaskScriptableObjects[taskId].taskGoalValue)
        {
            tasksProgress[taskId] += value;
            if (tasksProgress[taskId] > allTaskScriptableObjects[taskId].taskGoalValue)
            {
                tasksProgress[taskId] = allTaskScriptableObjects[taskId].taskGoalValue;
            }
            PrimeCertainTaskDisplay(taskId);
            SaveData();
        }
        TurnOnOffTasksNotify();
    }

    // CALLED from TaskDisplay buttons.
    public void CompleteTask(int taskId)
    {
        if (tasksProgress[taskId] == allTaskScriptableObjects[taskId].taskGoalValue)
        {
            // Going one past the goal marks the task as claimed, and the guard above makes a
            // second claim do nothing.
            tasksProgress[taskId] ++;
            PrimeCertainTaskDisplay(taskId);
            SaveData();
            PrimeTotalProgressBar();

            // Tutorial rewards add the first, second or third FTUE chest, while gems, gold and
            // experience add rewardValue through GameManager.
            if (allTaskScriptableObjects[taskId].rewardType == TaskScriptableObject.RewardType.Tutorial)
            {
                chestsManager.AddFTUEChest(0);
                gameManager.soundManager.PlaySFX(18);
            }

            if (allTaskScriptableObjects[taskId].rewardType == TaskScriptableObject.RewardType.Tutorial2)
            {
                chestsManager.AddFTUEChest(1);
                gameManager.soundManager.PlaySFX(18);
            }

            if (allTaskScriptableObjects[taskId].rewardType == TaskScriptableObject.RewardType.Tutorial3)
            {
                chestsManager.AddFTUEChest(2);
                gameManager.soundManager.PlaySFX(18);
            }

            if (allTaskScriptableObjects[taskId].rewardType == TaskScriptableObject.RewardType.Gems)
            {
                gameManager.IncrementGems(allTaskScriptableObjects[taskId].rewardValue);
            }

            if (allTaskScriptableObjects[taskId].rewardType == TaskScriptableObject.RewardType.Gold)
            {
                gameManager.IncrementCoins(allTaskScriptableObjects[taskId].rewardValue);
            }

            if (allTaskScriptableObjects[taskId].rewardType == TaskScriptableObject.RewardType.Experience)
            {
                gameManager.IncrementExp(allTaskScriptableObjects[taskId].rewardValue);
                gameManager.soundManager.PlaySFX(17);
            }

            TurnOnOffTasksNotify();

            // Plays a fixed effect at the card's position, so allTaskDisplays must hold an entry
            // for this id.
            vfxManager.PlayOneShotVFX(allTaskDisplays[taskId].transform.position, 7);
        }
    }

    // CALLED from various methods.
    public void TurnOnOffTasksNotify()
    {
        // The badge is cleared first, then turned on if any task sits exactly at its goal, meaning
        // it is claimable.
        tasksNotify.SetActive(false);

        for (int i = 0; i < tasksProgress.Length; i ++)
        {
            if (tasksProgress[i] == allTaskScriptableObjects[i].taskGoalValue)
            {
                tasksNotify.SetActive(true);
            }
        }
    }

    public void UpdateBriefingScrollHighlight()
    {
        // The highlight stays on while task 0 has no progress at all.
        if (tasksProgress[0] == 0)
        {
            briefingScrollHighlight.SetActive(true);
        }
        else
        {
            briefingScrollHighlight.SetActive(false);
        }
    }

    // CALLED onStart.
    public void Prime()
    {
        for (int i = 0; i < allTaskDisplays.Length; i ++)
        {
            allTaskDisplays[i].AssignData(allTaskScriptableObjects[i]);
            allTaskDisplays[i].Prime(tasksProgress[i]);
        }
    }

    // CALLED from other methods.
    public void PrimeCertainTaskDisplay(int taskId)
    {
        allTaskDisplays[taskId].AssignData(allTaskScriptableObjects[taskId]);
        allTaskDisplays[taskId].Prime(tasksProgress[taskId]);
    }

    // CALLED from other methods.
    public void PrimeTotalProgressBar()
    {
        // Counts only claimed tasks, those past their goal. With 3 of 8 claimed, 3/8*100 = 37.5,
        // which is shown rounded as 38.
        totalTasksComplete = 0;

        for (int i = 0; i < tasksProgress.Length; i ++)
        {
            if (tasksProgress[i] > allTaskScriptableObjects[i].taskGoalValue)
            {
                totalTasksComplete ++;
            }
        }

        // The cast to float keeps integer division from truncating the ratio to 0; an empty
        // progress array divides zero by zero and gives NaN.
        totalTasksProgress = ((float)totalTasksComplete / tasksProgress.Length) * 100;

        textTotalTasksProgress.text = Assets.SimpleLocalization.LocalizationManager.Localize("operations_progress", Math.Round(totalTasksProgress, 0).ToString());
        totalTasksProgressSlider.minValue = 0f;
        totalTasksProgressSlider.maxValue = 100f;
        totalTasksProgressSlider.value = totalTasksProgress;
    }

    public void SaveData()
    {
        PlayerTasksData data = new PlayerTasksData();
        
        // The array reference itself is assigned to the save object, not a copy, before
        // serialization.
        data.tasksProgressSaveData = tasksProgress;

        File.WriteAllText(Application.persistentDataPath + "/tasksData.save", JsonUtility.ToJson(data));
    }

    public void LoadData()
    {
        if (File.Exists(Application.persistentDataPath + "/tasksData.save"))
        {
            PlayerTasksData data = null;
            try
            {
                // A malformed file throws ArgumentException, which is caught, so data stays null
                // and the current progress is kept.
                data = JsonUtility.FromJson<PlayerTasksData>(File.ReadAllText(Application.persistentDataPath + "/tasksData.save"));
            }
            catch (ArgumentException)
            {
            }

            if (data != null && data.tasksProgressSaveData != null)
            {
                // The loaded array replaces the current one entirely, including its length, so a
                // save written with a different task count changes tasksProgress.Length.
                tasksProgress = data.tasksProgressSaveData;
            }
        }
    }
}
