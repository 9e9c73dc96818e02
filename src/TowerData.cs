/*
 * Holds the maximum tower level and the upgrade price for each level, indexed by level.
 */
using UnityEngine;

public class TowerData : ScriptableObject
{
    [Header("максимальный уровень башни")]
    public int MaximumTowerLevel;

    [Header("цены на улучшение башни")]
    public int[] TowerImprovementsCost;
}
