/*
 * Inspector-edited settings for thrown arrows and axes: flight speed, firing on every Xth tap, how
 * many enemies in a row one can pass through, and the axe's spin speed in flight.
 */
using UnityEngine;

public class ThrowingWeaponsData : ScriptableObject
{
    [Header("скорость полета стрелы")]
    public float ArrowSpeed;

    /// <summary>
    /// For example, a rate of 3 fires on every third tap, per the header.
    /// </summary>
    [Header("запуск стрелы на каждый X тап")]
    public int ArrowLaunchTapRate;

    [Header("скольких врагов в ряд убьет стрела")]
    public int ArrowPenetrationRate;

    [Header("скорость полета топора")]
    public float AxeSpeed;

    [Header("запуск топора на каждый X тап")]
    public int AxeLaunchTapRate;

    [Header("скольких врагов в ряд пробьет топор")]
    public int AxePenetrationRate;

    [Header("угловая скорость вращения топора в полете")]
    public float AxeRotationSpeed;
}
