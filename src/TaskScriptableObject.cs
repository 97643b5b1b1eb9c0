/*
 * Defines a task asset with an id, a goal count, localization keys for title and description, and
 * a reward type and amount, which TaskDisplay and TasksManager read.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTask", menuName = "Crossroads/Task", order = 1)]
public class TaskScriptableObject : ScriptableObject
{
    public int taskId;
    public int taskGoalValue;
    public string taskTitle;
    [Multiline] public string taskDescription;
    public enum RewardType { Tutorial, Gold, Gems, Experience, Tutorial2, Tutorial3 }
    public RewardType rewardType;
    public int rewardValue;
}
