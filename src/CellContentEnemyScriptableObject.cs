/*
 * Defines an enemy asset that designers create from the Crossroads/Enemy entry of the asset menu;
 * it holds data only and has no behaviour. Base stats, sprites and tier come first, then trait
 * flags, most of which are paired with an int named after the trait.
 */
using UnityEngine;
 
[CreateAssetMenu (fileName = "NewEnemy", menuName = "Crossroads/Enemy", order = 1)]
public class CellContentEnemyScriptableObject : ScriptableObject
{
    public int enemyHP;
    public int enemyATK;
    public Sprite enemySprite;
    public int enemyEXP;
    public int enemyTier;
    /// <summary>
    /// Each trait flag defaults to off, so a new asset has no traits until they are enabled in the
    /// Inspector.
    /// </summary>
    public bool isBoss = false;
    public Sprite questItemSprite;
    public bool isSwift = false;
    public int swiftChance;
    public bool isAccurate = false;
    public bool isUndead = false;
    /// <summary>
    /// undeadChance is the only paired int given an explicit default, here 0.
    /// </summary>
    public int undeadChance = 0;
    public bool isSturdy = false;
    public int sturdyValue;
    public bool isResistant = false;
    public int resistantValue;
    public bool isTricky = false;
    public bool isLeader = false;
    public int leaderValue;
    public bool isDefender = false;
    public int defenderValue;
    public bool isAntimage = false;
    public int antimageValue;
    public bool isBerserk = false;
    public int berserkValue;
    public bool isFanatic = false;
    public int fanaticValue;
    public bool isArcane = false;
    public int arcaneValue;
    public bool isBloody = false;
    public int bloodyValue;
    public bool isCannibal = false;
    public int cannibalValue;
    public bool isPrepared = false;
    public int preparedValue;
    public bool isMagic = false;
    public bool isImmune = false;
    public bool isCounterblow = false;
    public int counterblowValue;
    public bool isWildmagic = false;
    public int wildmagicValue;
    public bool isWeak = false;
    public int weakValue;
    public bool isStupid = false;
    public int stupidValue;
    public bool isSlow = false;
    public int slowChance;
}
