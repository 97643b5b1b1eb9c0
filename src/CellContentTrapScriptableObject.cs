/*
 * Asset holding one trap's design data: name, tooltip text, sprite, kind, penalty and disarm cost;
 * its Type matches the trap component's enum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTrap", menuName = "Crossroads/Trap", order = 1)]
public class CellContentTrapScriptableObject : ScriptableObject
{

    public string trapName;
    [Multiline]
    public string trapDescription;
    public Sprite trapCellContentSprite;


    public enum Type { enemyAttackIncrease, damagePerMove, skillsUseBlock,
        enemyHealthIncrease, skillsManacostIncrease, enemyAttackAssist,
        attackEnemyMiss, spoilHealthConsumables, decreasePlayerAttack,
        damagePerSkill };

    public Type trapType;

    public int trapPenaltyValue;
    public int trapManacost;

   

}
