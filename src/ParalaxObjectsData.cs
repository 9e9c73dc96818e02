/*
 * Inspector-edited settings for background parallax layers. They give random size ranges for
 * clouds, islands and rocks, and a speed coefficient for each layer, from clouds up to very large
 * mountains.
 */
using UnityEngine;

public class ParalaxObjectsData : ScriptableObject
{
    [Header("минимальный коэффицент размера облака")]
    public float MinCloudSizeAmplifier;

    [Header("максимальный коэффицент размера облака")]
    public float MaxCloudSizeAmplifier;

    [Header("минимальный коэффицент размера острова")]
    public float MinIslandSizeAmplifier;

    [Header("максимальный коэффицент размера острова")]
    public float MaxIslandSizeAmplifier;

    [Header("минимальный коэффицент размера горы")]
    public float MinRockSizeAmplifier;

    [Header("максимальный коэффицент размера горы")]
    public float MaxRockSizeAmplifier;

    /// <summary>
    /// Each layer has its own speed coefficient, so each kind of object can scroll at its own rate.
    /// </summary>
    [Header("коэфицент скорости облака")]
    public float CloudSpeedCoefficent;

    [Header("коэффицент скорости острова")]
    public float IslandSpeedCoefficent;

    [Header("коэффицент скорости горы")]
    public float RockSpeedCoefficent;

    [Header("коэффицент скорости большой горы")]
    public float MountainSpeedCoefficent;

    [Header("коэффицент скорости очень большой горы")]
    public float MountainBigSpeedCoefficent;
}
