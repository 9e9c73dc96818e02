/*
 * Holds one float duration for each bonus kind (sword, axe, bomb, bow and shield) as an asset
 * edited in the Inspector.
 */
using UnityEngine;

public class BonusDurations : ScriptableObject
{
	[Header("продолжительность бонуса МЕЧ")]
	public float SwordDuration;
	[Header("продолжительность бонуса ТОПОР")]
	public float AxeDuration;
	[Header("продолжительность бонуса БОМБА")]
	public float BombDuration;
	[Header("продолжительность бонуса ЛУК")]
	public float BowDuration;
	[Header("продолжительность бонуса ЩИТ")]
	public float ShieldDuration;
}
