/*
 * Stores string arrays for each achievement category: earned points and coins, enemy kills overall
 * and per weapon (bomb, bow, axe, sword), map chests, retention chests and tower building. It
 * holds data only and nothing here reads or checks it.
 */
using UnityEngine;

public class AchievementsData : ScriptableObject
{
	[Header("получить очки")]
	public string[] EarnPoints;

	[Header("получить монеты")]
	public string[] EarnCoins;

	[Header("убить врагов")]
	public string[] KillEnemies;
	[Header("убить врагов бомбой")]
	public string[] KillEnemiesBomb;
	[Header("убить врагов луком")]
	public string[] KillEnemiesBow;
	[Header("убить врагов топором")]
	public string[] KillEnemiesAxe;
	[Header("убить врагов мечом")]
	public string[] KillEnemiesSword;

	[Header("поднять сундук на карте")]
	public string[] PickMapChest;

	[Header("получить сундук ретеншена")]
	public string[] GetRetentionChest;

	[Header("построить башню")]
	public string[] BuildTower;
}
