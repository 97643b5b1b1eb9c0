/*
 * Holds a list of skill assets, which starts empty until assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryItemSkillDatabase : MonoBehaviour
{
    public List<InventoryItemSkillScriptableObject> allSkills = new List<InventoryItemSkillScriptableObject>();
}
