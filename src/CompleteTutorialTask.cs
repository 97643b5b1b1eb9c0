/*
 * When its object is clicked, adds a set amount to one task's progress, refreshes the briefing
 * highlight and plays a fixed sound; CompleteAnyTask adds the same amount to any given id without
 * the extras.
 */
using UnityEngine;

public class CompleteTutorialTask : MonoBehaviour
{
    public TasksManager tasksManager;
    public SoundManager soundManager;
    public int taskId;
    public int value;

    private void OnMouseUpAsButton()
    {
        tasksManager.IncrementTaskProgress(taskId, value);
        tasksManager.UpdateBriefingScrollHighlight();
        soundManager.PlaySFX(83);
    }

    public void CompleteAnyTask(int id)
    {
        tasksManager.IncrementTaskProgress(id, value);
    }
}
