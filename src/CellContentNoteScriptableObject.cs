/*
 * Asset holding a note's name, multiline description and experience reward, matching
 * CellContentNote's fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewNote", menuName = "Crossroads/Note", order = 1)]
public class CellContentNoteScriptableObject : ScriptableObject
{
    public string noteName;
    [Multiline] public string noteDescription;
    public int rewardExperienceValue;
}
