/*
 * Holds the windmill rotation speed, edited in the inspector.
 */
using UnityEngine;

public class MillData : ScriptableObject
{
    [Header("скорость вращения мельницы")]
    public float MillRotationSpeed;
}
