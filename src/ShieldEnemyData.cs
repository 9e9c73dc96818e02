/*
 * Extends the enemy settings with a divisor for how much a shield weakens being pushed back.
 */
using UnityEngine;

public class ShieldEnemyData : EnemyData
{
    [Header("во сколько раз уменьшается отталкивающий эффект")]
    public float ShieldMovementDecreaser;
}
