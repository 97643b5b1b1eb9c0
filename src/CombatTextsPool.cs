/*
 * Hands out combat text objects from a fixed array in round-robin order: nextPoolItem holds the
 * current object, and Count moves the index on, wrapping to zero after the last.
 */
using UnityEngine;

public class CombatTextsPool : MonoBehaviour
{

    public GameObject[] combatTextsPool;

    public GameObject nextPoolItem;
    public int poolCounter;

    private void Start()
    {
        AssignNextPoolItem();
    }

    /// <summary>
    /// With three items the counter goes 0, 1, 2, then wraps back to 0, and nextPoolItem is
    /// reassigned after every step.
    /// </summary>
    public void Count()
    {
        if (poolCounter < combatTextsPool.Length)
        {
            poolCounter ++;
        }

        if (poolCounter == combatTextsPool.Length)
        {
            poolCounter = 0;
        }

        AssignNextPoolItem();
    }

    public void AssignNextPoolItem()
    {
        nextPoolItem = combatTextsPool[poolCounter];
    }
}
