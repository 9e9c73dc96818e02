/*
 * Holds the bonus coin amount for each day and the total number of bonus days.
 */
using UnityEngine;

public class DailyBonusData : ScriptableObject
{
	public int[] DailyBonusCoins;

	public int TotalDailyBonusDays;
}
