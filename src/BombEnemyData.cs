/*
 * Adds bomb settings to EnemyData: activation distance, delay from activation to explosion, and
 * explosion radius.
 */
using UnityEngine;

public class BombEnemyData : EnemyData
{
	[Header("растояние, на котором активиреутеся бомба")]
	public float BombActivationDistance;
	[Header("задержка перед взрывом бомбы с момента активации")]
	public float BombExplosionDelay;
	[Header("радиус взрыва бомбы")]
	public float BombExplosionRadius;
}
