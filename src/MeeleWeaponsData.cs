/*
 * Inspector-edited settings for the sword swing and for bombs: how often a bomb is granted, its
 * fuse delay and its blast radius.
 */
using UnityEngine;

public class MeeleWeaponsData : ScriptableObject
{
    [Header("угловая скорость вращения меча")]
    public float SwordRotationDuration;

    [Header("угловая скорость вращения меча")]
    public float SwordRotationSpeed;

    [Header("задержка между получениями бомбы")]
    public float BombEquipentDelay;

    [Header("задержка перед взрывом бомбы")]
    public float BombExplosionDelay;

    [Header("радиус взрыва бомбы")]
    public float BombExplosionRadius;
}
