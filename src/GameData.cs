/*
 * Holds inspector-assigned data for the player, weapons, enemies, level, camera, interface,
 * islands, achievements and per-platform store ids, and gives other scripts one static point of
 * access to it. Instance finds the component in the scene on first use and caches it.
 */
using UnityEngine;
/// <summary>
/// Данные игры. 
/// </summary>
public class GameData : MonoBehaviour
{

    #region Объекты-подключения

    /// <summary>
    /// Headers only group these fields in the inspector.
    /// </summary>
    [Header("Игрок")]
    public PlayerData Player;
    public ThrowingWeaponsData ThrowingWeapons;
    public MeeleWeaponsData MeeleWeapons;
    public BonusDurations BonusDurations;
    public TowerData Tower;

    [Header("Враги")]
    public EnemyData SimpleEnemy;
    public AxeEnemyData AxeEnemy;
    public BombEnemyData BombEnemy;
    public ShieldEnemyData ShieldEnemy;
    public BigEnemyData BigEnemy;

    [Header("Уровень")]
    public LevelData Level;
    public FallingBricksData FallingBricks;
    public MillData Mill;
    public CollectedCoinsData CollectedCoins;
    public ChestData Chest;

    [Header("Камера")]
    public CameraData Camera;
    public ParalaxObjectsData Paralax;

    [Header("Интерфейс")]
    public RouletteData Roulette;
    public RetentionGiftData RetentionGift;
    public DailyBonusData DailyBonus;

    [Header("Острова")]
    public IslandData[] Islands;

    [Header("Ачивки")]
    public AchievementsData Achievements;

    /// <summary>
    /// Store id lists kept separately for each platform, with the season ids in arrays of their
    /// own.
    /// </summary>
    [Header("покупки в Android")]
    public string[] AndroidIds;
    [Header("покупки в iOS")]
    public string[] iOSIds;
    public string[] AndroidSeasonIds;
    public string[] iOSSeasonsIds;
    #endregion

    public static GameData _data;
    /// <summary>
    /// Геттер: необходимо использовать только такой способ обращения к данным. 
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (_data == null)
            {
                // Searched only while the cache is null. If nothing is found, an error is logged,
                // null is returned, and the search repeats on the next access.
                _data = FindObjectOfType<GameData>();
                if (_data == null)
                {
                    Debug.LogError("No object of type GameData found");
                }
            }

            return _data;
        }
    }
}
