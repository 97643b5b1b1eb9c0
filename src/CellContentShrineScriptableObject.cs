/*
 * Asset holding a shrine's religion, name, description, sprite, reward and penalty with their
 * values. Its enums match CellContentShrine's by member order but are separate types, so
 * converting between them needs a cast.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewShrine", menuName = "Crossroads/Shrine", order = 1)]
public class CellContentShrineScriptableObject : ScriptableObject
{
    public enum Reward { Gold, Health, Mana, Experience, Gems };
    public enum Penalty { Gold, Health, Mana, Experience, Gems };

    public int shrineReligionId;
    public string shrineName;
    [Multiline]
    public string shrineDescription;
    public Sprite shrineCellContentSprite;
    public Reward shrineReward;
    public int shrineRewardValue;
    public Penalty shrinePenalty;
    public int shrinePenaltyValue;
}
