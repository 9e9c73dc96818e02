/*
 * Adds two attack timings to EnemyData: the delay between attacks and the attack length.
 */
using UnityEngine;

public class AxeEnemyData : EnemyData
{
	[Header("промежуток между атаками мечом")]
	public float AttackDelay;

	[Header("длительность атаки")]
	public float AttackLenght;
}
