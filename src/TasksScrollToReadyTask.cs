/*
 * Scrolls the task list to the first claimable task by mapping that task's index to a normalized
 * vertical position.
 */
using UnityEngine;
using UnityEngine.UI;

public class TasksScrollToReadyTask : MonoBehaviour
{

    public ScrollRect tasksScrollRect;
    public TasksManager tasksManager;

    public void ScrollToPosition(float value)
    {
        tasksScrollRect.verticalNormalizedPosition = value;
    }

    public void ScrollToNextReadyTask()
    {
        for (int i = 0; i < tasksManager.tasksProgress.Length; i ++)
        {
            if (tasksManager.tasksProgress[i] == tasksManager.allTaskScriptableObjects[i].taskGoalValue)
            {
                // Index 0 maps to 1, the top, and the last index maps to 0, the bottom; with 5
                // tasks, index 2 gives 1 - 2/4 = 0.5.
                ScrollToPosition(1 - ((float)i / (tasksManager.tasksProgress.Length - 1)));
                break;
            }
        }
    }
}
