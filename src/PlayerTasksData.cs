/*
 * Wraps the task progress array for saving to and loading from JSON.
 */
using UnityEngine;

[System.Serializable]
class PlayerTasksData
{
    public int[] tasksProgressSaveData;
}
