/*
 * Inspector-edited tuning values for floating islands: vertical bob speed and range, and the
 * chances of spawning a chest or surroundings.
 */
using UnityEngine;

public class IslandData : ScriptableObject
{
    [Header("скорость вертикального движения острова")]
    public float MovementSpeed;

    [Header("максимальное расстояние от начальной точки в процессе полета")]
    public float MaxDeltaPosition;

    /// <summary>
    /// Per its header, this chance uses a 0 to 100 scale with the upper bound excluded.
    /// </summary>
    [Header("шанс спавна сундука на острове [0; 100)")]
    public float ChestSpawnChance;

    [Header("вероятность спавна окружения на острове")]
    public float ObstacleSpawnChance;
}
