/*
 * Shared enemy settings asset that AxeEnemyData, BigEnemyData and BombEnemyData extend. It holds
 * health, jump delay, force and gravity, the number of small jumps before a big one, enemy type,
 * final scale and position coefficients, and the enemy's emotions with an integer chance of
 * showing one.
 */
using UnityEngine;

public class EnemyData : ScriptableObject
{
	[Header("количество жизней")]
	public int HealthPoints;

	[Header("задержка между прыжками")]
	public float JumpDelay;
	[Header("вертикальная сила прыжка")]
	public float JumpForce;
	[Header("коэффицент гравитации")]
	public float GravityScale;

	[Header("сколько маленьких прыжков совершает враг перед большим")]
	public int SmallJumpsBeforeBig;

	[Header("тип противника")]
	public EnemyType Type;

	[Header("финальный коэффицент сжатия")]
	public float FinalScaleCoefficent;
	[Header("финальный коэффицент позиции")]
	public float FinalPositionCoefficent;

	[Header("какие эмоции есть у врага")]
	public EnemyEmotionType[] Emotions;
	[Header("вероятность показа эмоции")]
	public int EmotionShowPosibility;
}
