/*
 * Adds one float to EnemyData, the factor by which knockback is reduced.
 */
using UnityEngine;

public class BigEnemyData : EnemyData
{
	[Header("во сколько раз уменьшается отталкивающий эффект")]
	public float MovementDecreaser;
}
