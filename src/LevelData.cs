/*
 * Inspector-edited level-generation settings, mostly as min/max pairs: gaps between islands and
 * coins dropped by chests and enemies, plus chances for clouds and patterns.
 */
using UnityEngine;

public class LevelData : ScriptableObject
{
    /// <summary>
    /// Each minimum pairs with the matching maximum below it; keeping min at or under max is left
    /// to whoever edits the asset.
    /// </summary>
    [Header("минимальное расстояние между островами")]
    public float MinDistBetweenIslands;

    [Header("максимальное расстояние между островами")]
    public float MaxDistBetweenIslands;

    [Header("минимальное количество монет, выпадающих из сундука")]
    public int MinCoinsFromChest;

    [Header("максимальное количество монет, выпадающих из сундука")]
    public int MaxCoinsFromChest;

    [Header("минимальное количество монет, выпадающих из врага")]
    public int MinCoinsFromEnemy;

    [Header("максимальное количество монет, выпадающих из врага")]
    public int MaxCoinsFromEnemy;

    [Header("шанс герерации облака над островом")]
    public float CloudGenerationChance;

    [Header("шанс генерации патерна")]
    public float PatternGenerationChance;
}
