/*
 * Asset created from the Crossroads/Event menu entry that holds one event's settings: check type
 * and difficulty, texts, reward, penalty and a sprite.
 */
using UnityEngine;
 
[CreateAssetMenu (fileName = "NewEvent", menuName = "Crossroads/Event", order = 1)]
public class CellContentEventScriptableObject : ScriptableObject
{
    [Header ("Event Type:")]
    public Type eventType;
    public int eventDifficulty;
 
    [Header ("Event Texts:")]
    public string eventName;
    [Multiline (7)]
    public string eventDescription;
    [Multiline (7)]
    public string successDescription;
    [Multiline (7)]
    public string penaltyDescription;
    public Reward eventReward;
    public int rewardValue;
    public Penalty eventPenalty;
    public int penaltyValue;
    public Sprite eventContentSprite;
 
    /// <summary>
    /// These enums are distinct types from those in CellContentEvent, although their members and
    /// order match.
    /// </summary>
    public enum Type {Strength, Agility, Intellect};
    public enum Reward {Gold, Gems, Experience, Health, Mana};
    public enum Penalty {Gold, Gems, Experience, Health, Mana};
}
