/*
 * Runs level generation and shared level services. It restores the season and blood setting from
 * PlayerPrefs, places the next single island or prefab pattern to the right of the previous one,
 * scatters pooled parallax clouds and background islands, and spawns enemies, chests, coins and
 * timed particle effects. Instance returns null from OnDisable or OnDestroy until the next Awake.
 * Tuning values come from GameData in Start, so generation requested before Start sees zero
 * distances and a zero pattern chance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stored in PlayerPrefs as its integer value, so Classic must stay 0 and Japan 1; reordering or
/// inserting members changes what saved games load as.
/// </summary>
public enum Seasons
{
    Classic, Japan
}

public class LevelController : MonoBehaviour
{
    private const string GAME_AFTER_RESPAWN = "gameAfterRespawn";
    private const string SEASON_STRING = "currentSeasonNumber";
    private static LevelController _levelController = null;


    public static LevelController Instance
    {
        get
        {
            // isActive is static, so it is shared by every LevelController. Awake sets it and
            // OnDisable or OnDestroy clears it. While it is false the getter returns null, even if
            // a cached controller exists.
            if(!isActive)
            {
                return null;
            }
            if(_levelController == null)
            {
                _levelController = FindObjectOfType<LevelController>();
            }
            return _levelController;
        }
    }


    /// <summary>
    /// _generateSingle picks from this array uniformly, and checks mill islands by their exact
    /// prefab names.
    /// </summary>
    public GameObject[] IslandPrefabs;


    [Header("Paralax")]
    public GameObject Cloud;
    public GameObject BackgroundIsland;
    public GameObject BackgroundRock;
    private float _minCloudSizeAmplifier;
    private float _maxCloudSizeAmplifier;
    private float _minIslandSizeAmplifier;
    private float _maxIslandSizeAmplifier;
    /// <summary>
    /// True only when the device reports more than 1024 MB of system memory, which is checked once
    /// in Awake.
    /// </summary>
    public bool EnablePS { get; private set; }


    private static bool isActive;
    private const string SEASON_TESTING_NOW = "seasonTest";

    /// <summary>
    /// Сезон
    /// </summary>
    public Seasons CurrentSeason;
    
    /// <summary>
    /// Fired by both ChangeSeason and SetSeasonPreview. OnDestroy sets it to null so subscribers
    /// are not kept past this controller.
    /// </summary>
    public System.Action SeasonChanged;


    /// <summary>
    /// Saves 0 for Classic and 1 for Japan, then notifies. A value matching neither branch is
    /// applied and announced but not saved.
    /// </summary>
    [ContextMenu("Поменять сезон")]
    public void ChangeSeason(Seasons newSeasonType)
    {
        CurrentSeason = newSeasonType;
        if (CurrentSeason == Seasons.Classic)
        {
            PlayerPrefs.SetInt(SEASON_STRING, 0);
        }else if(CurrentSeason == Seasons.Japan)
        {
            PlayerPrefs.SetInt(SEASON_STRING, 1);
        }
        if(SeasonChanged != null)
        {
            SeasonChanged();
        }
    }

    /// <summary>
    /// Same notification without writing PlayerPrefs, so the next _solveSeason restores the saved
    /// season.
    /// </summary>
    public void SetSeasonPreview(Seasons prewSeason)
    {
        CurrentSeason = prewSeason;
        if (SeasonChanged != null)
        {
            SeasonChanged();
        }
    }

    void _solveSeason()
    {
        int season = PlayerPrefs.GetInt(SEASON_STRING, 0);
        // An out-of-range stored number becomes an unnamed Seasons value.
        CurrentSeason = (Seasons)season;
        // A stored 1 under this key forces Japan over whatever season was saved.
        if(PlayerPrefs.GetInt(SEASON_TESTING_NOW,0) == 1)
        {
            CurrentSeason = Seasons.Japan;
        }
    }

    void Awake()
    {
        isActive = true;
        EnablePS = SystemInfo.systemMemorySize > 1024;
        _solveSeason();
    }

    private void Start()
    {
        _setParalaxObjectsData();
        _setPatternsData();

        // Blood is stored inverted: 0 means on. A missing key reads as 0, so blood starts on.
        BloodIsOn = PlayerPrefs.GetInt(BLOOD_IS_ON) == 0;

        // When the respawn flag is 1, the level finger, level text and the child Logo object are
        // hidden.
        if (PlayerPrefs.GetInt(GAME_AFTER_RESPAWN, 0) == 1)
        {
            LevelFinger.SetActive(false);
            LevelText.SetActive(false);
            GetComponentInChildren<Logo>().gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        isActive = false;
        SeasonChanged = null;
    }

    private void OnDisable()
    {
        isActive = false;
    }

    void _setParalaxObjectsData()
    {
        _minCloudSizeAmplifier = GameData.Instance.Paralax.MinCloudSizeAmplifier;
        _maxCloudSizeAmplifier = GameData.Instance.Paralax.MaxCloudSizeAmplifier;
        _minIslandSizeAmplifier = GameData.Instance.Paralax.MinIslandSizeAmplifier;
        _maxIslandSizeAmplifier = GameData.Instance.Paralax.MaxIslandSizeAmplifier;
    }

    /// <summary>
    /// Falling-brick calls and scenes without a Tower always get a single island. Otherwise a draw
    /// in [0,100) below the chance gives a pattern, but only once the tower level is above 0. For
    /// example, with a chance of 30 a draw of 25 gives a pattern and 31 gives a single island.
    /// </summary>
    public void GenerateNewLand(Vector2 previousIslandPosition, float previousIslandLength, bool isCallFromFallingBrick)
    {
        if (isCallFromFallingBrick) 
        {
            StartCoroutine(_generateSingle(previousIslandPosition, previousIslandLength, isCallFromFallingBrick)); 
            return;
        }
        var firstRandomNumber = UnityEngine.Random.Range(0f,100f);
        if(Tower.Instance == null)
        {
            StartCoroutine(_generateSingle(previousIslandPosition, previousIslandLength, isCallFromFallingBrick));
            return;
        }
        if (firstRandomNumber < _patternGenerationChance && Tower.Instance.TowerLevel > 0)
        {
            _generatePattern(previousIslandPosition, previousIslandLength);
        }
        else
        {
            StartCoroutine(_generateSingle(previousIslandPosition, previousIslandLength, isCallFromFallingBrick));
        }
    }

    //паттерны мостов клетки
    [SerializeField]
    public GameObject[] Patterns;
    /// <summary>
    /// Percent chance, compared against Random.Range(0f,100f) in GenerateNewLand.
    /// </summary>
    private float _patternGenerationChance; //шанс спавна паттерна 



    void _setPatternsData() // получаем патерны из таблицы
    {
        _patternGenerationChance = GameData.Instance.Level.PatternGenerationChance;
    }
    /// <summary>
    /// Set only in _generateSingle and reused by _generatePattern, so a pattern takes the last
    /// single island's vertical offset, or 0 before any single island has been placed.
    /// </summary>
    private float OffsetY;

    public void _generatePattern(Vector2 previousIslandPosition, float previousIslandLength) //Генерация паттерна (выбор патерна и высчитвание дистанции до островка)
    {
        // The int Range excludes its upper bound, so a tower level of n picks among the first n
        // patterns. Patterns therefore needs at least TowerLevel entries.
        int pattenNumber = UnityEngine.Random.Range(0, Tower.Instance.TowerLevel); //получаем случайный паттерн
        var pattern = Patterns[pattenNumber];                                      //обьявляем его
        var thisPatterLength = pattern.GetComponent<Pattern>().Length;             //получаем длинну паттерна

        // Centre-to-centre distance: half of each length plus a random gap. For example, previous
        // length 4, pattern length 6 and a gap of 1.5 give 2 + 3 + 1.5 = 6.5.
        var generationDistanceX = previousIslandLength / 2 + thisPatterLength / 2 + UnityEngine.Random.Range(GameData.Instance.Level.MinDistBetweenIslands, GameData.Instance.Level.MaxDistBetweenIslands); //получаем дистанцию до паттерна
        Instantiate(pattern, (previousIslandPosition + new Vector2(generationDistanceX, OffsetY)), Quaternion.identity);  //генирейт паттерна
    }

    /// <summary>
    /// Counts non-mill islands since the last mill. A mill is accepted only after at least 5 of
    /// them, and accepting it resets the count.
    /// </summary>
    private int currentStreakWithoutMills;
    private bool isLadder;
    private const int ladderLength = 5;
    private int currentLadderLength;
    IEnumerator _generateSingle(Vector2 previousIslandPosition, float previousIslandLength, bool isCallFromFallingBrick)
    {
        var randomIslandNum = UnityEngine.Random.Range(0, IslandPrefabs.Length);
        var islandPrefab = IslandPrefabs[randomIslandNum];
        if (islandPrefab.name == "IslandMill1" || islandPrefab.name == "IslandMill2" || islandPrefab.name == "IslandMill3")
        {
            if (currentStreakWithoutMills < 5)
            {
                // A rejected mill starts a fresh coroutine with a new random pick and ends this
                // one. The streak counter is unchanged by the rejection.
                StartCoroutine(_generateSingle(previousIslandPosition, previousIslandLength, isCallFromFallingBrick));
                yield break;
            }
            else currentStreakWithoutMills = 0;
        }
        else currentStreakWithoutMills++;
        var island = islandPrefab.GetComponent<Land>();
        var currentIslandLenght = 0f;
        yield return new WaitForEndOfFrame();

        // A FallingBricks pick during a falling-brick call is rerouted through GenerateNewLand
        // with the same arguments, which starts another single-island attempt. Land types other
        // than Island and FallingBricks keep a length of 0.
        if (island is Island) currentIslandLenght = island.Lenght;
        else if (island is FallingBricks)
        {
            if (isCallFromFallingBrick)
            {
                GenerateNewLand(previousIslandPosition, previousIslandLength, isCallFromFallingBrick);
                yield break;
            }
            else currentIslandLenght = island.Lenght;
        }
        yield return new WaitForEndOfFrame();
        // Outside a ladder, a new offset in [-1,2) is drawn every time, and draws of 81–99 (19 of
        // 100) also start a ladder. Inside one, the counter climbs from 0 to 5 with the offset
        // unchanged, and the call that finds 5 ends the ladder. So seven consecutive single
        // islands share one offset: the starting one, five counted ones and the ending one.
        if (!isLadder)
        {
            currentLadderLength = 0;
            var r = Random.Range(0, 100);
            if (r > 80)
            {
                isLadder = true;
                OffsetY = Random.Range(-1f, 2f);
            }
            else
            {
                OffsetY = Random.Range(-1f, 2f);
            }
        }
        else if (currentLadderLength >= ladderLength)
        {
            isLadder = false;
            currentLadderLength = 0;
        }
        else
        {
            isLadder = true;
            currentLadderLength++;
        }
        // Falling-brick calls use a fixed 0.3 gap and, below, a zero vertical offset instead of
        // the random gap and OffsetY.
        var generationDistanceX = previousIslandLength / 2 + currentIslandLenght / 2 + (isCallFromFallingBrick ? 0.3f : UnityEngine.Random.Range(GameData.Instance.Level.MinDistBetweenIslands, GameData.Instance.Level.MaxDistBetweenIslands));
        yield return new WaitForEndOfFrame();
        Instantiate(islandPrefab, (previousIslandPosition + new Vector2(generationDistanceX, isCallFromFallingBrick ? 0 : OffsetY)), Quaternion.identity);
    }

    /// <summary>
    /// Does nothing until the pool reports ready. Range(1,100) yields 1–99, so values 71–99 skip.
    /// Range(0,2) yields 0 or 1, so at most one cloud is spawned. Each cloud starts at z 35, is
    /// scaled by its random amplifier and has z lowered by that same amplifier; an amplifier of 2
    /// gives double size at z 33.
    /// </summary>
    public void GenerateParalaxClouds(Vector3 islandPosition)
    {
        if (EZ_Pooling.EZ_PoolManager.SpawnerReady)
        {
            var firstRandomValue = UnityEngine.Random.Range(1, 100);
            if (firstRandomValue > 70)
            {
                return;
            }
            var cloudAmount = UnityEngine.Random.Range(0, 2);
            for (int i = 0; i < cloudAmount; ++i)
            {
                var cloud = EZ_Pooling.EZ_PoolManager.Spawn(Cloud.transform, (islandPosition + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 8f), 35)), Quaternion.identity);
                var cloudObject = cloud.gameObject;
                var cloudSizeAmplifier = UnityEngine.Random.Range(_minCloudSizeAmplifier, _maxCloudSizeAmplifier);
                cloudObject.transform.localScale *= cloudSizeAmplifier;
                cloudObject.transform.position -= new Vector3(0, 0, cloudSizeAmplifier);
            }
        }
    }

    /// <summary>
    /// Same rules as the clouds, but for background islands starting at z 25 with the island
    /// amplifier range.
    /// </summary>
    public void GenerateParalaxIslads(Vector3 islandPosition)
    {
        if (EZ_Pooling.EZ_PoolManager.SpawnerReady)
        {
            var firstRandomValue = UnityEngine.Random.Range(1, 100);
            if (firstRandomValue > 70)
            {
                return;
            }
            var bgIslands = UnityEngine.Random.Range(0, 2);
            for (int i = 0; i < bgIslands; ++i)
            {
                var bgIs = EZ_Pooling.EZ_PoolManager.Spawn(BackgroundIsland.transform, (islandPosition + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 8f), 25f)), Quaternion.identity);
                var bgIGameObject = bgIs.gameObject;
                var islandSizeAmplifier = UnityEngine.Random.Range(_minIslandSizeAmplifier, _maxIslandSizeAmplifier);
                bgIGameObject.transform.localScale *= islandSizeAmplifier;
                bgIGameObject.transform.position -= new Vector3(0, 0, islandSizeAmplifier);
            }
        }
    }

    public void GenerateRock(Vector3 islandPosition)
    {
    }

    private const string BLOOD_IS_ON = "BloodIsOn";
    private bool _bloodIsOn;
    public bool BloodIsOn
    {
        get { return _bloodIsOn; }
        private set { _bloodIsOn = value; }
    }

    /// <summary>
    /// Flips blood and saves the inverted value, where 0 means on, matching how Start reads it.
    /// </summary>
    public void ChangeBloodState()
    {
        BloodIsOn = !BloodIsOn;
        PlayerPrefs.SetInt(BLOOD_IS_ON, BloodIsOn ? 0 : 1);
    }

    [Header("Генерация острова")]
    public GameObject SimpleEnemy;
    public GameObject AxeEnemy;
    public GameObject ShieldEnemy;
    public GameObject BombEnemy;
    public GameObject BigEnemy;
    public GameObject Chest;
    public GameObject Coin;
    public GameObject Mill;
    public List<Enemy> SpawnedEnemies;


    /// <summary>
    /// The float draw is divided into fifths by integer division. For example, 47.3 / 20 gives 2,
    /// which spawns ShieldEnemy. Any result outside 0–4 logs an error and spawns nothing.
    /// </summary>
    public void SpawnEnemy(Vector3 position) //cпавнит случайного противника с той или иной вероятностью
    {
        var random = UnityEngine.Random.Range(0, 100f);
        var enemyType = (int)random / 20;

        switch (enemyType)
        {
            case 0:
                Instantiate(SimpleEnemy, position, Quaternion.identity);
                break;
            case 1:
                Instantiate(AxeEnemy, position, Quaternion.identity);
                break;
            case 2:
                Instantiate(ShieldEnemy, position, Quaternion.identity);
                break;
            case 3:
                Instantiate(BombEnemy, position, Quaternion.identity);
                break;
            case 4:
                Instantiate(BigEnemy, position, Quaternion.identity);
                break;
            default:
                Debug.LogError(enemyType + "===== wrong!");
                break;
        }
    }

    public void SpawnChest(Vector3 position)
    {
        Instantiate(Chest, position, Quaternion.identity);
    }

    /// <summary>
    /// Enemy drops happen only when a draw in [0,3) is at most 1, so roughly two thirds of calls
    /// return with no coins. Types other than Enemy, Chest and Coin keep min and max at 0, and
    /// Range(0,1) then gives 0 coins.
    /// </summary>
    public void SpawnCollectedCoins<T>(Vector3 position)
    {
        int minCoinsAmount = 0;
        int maxCoinsAmount = 0;
        if (typeof(T) == typeof(Enemy))
        {
            var random = UnityEngine.Random.Range(0, 3f);
            if (random > 1)
            {
                return;
            }
            minCoinsAmount = GameData.Instance.Level.MinCoinsFromEnemy;
            maxCoinsAmount = GameData.Instance.Level.MaxCoinsFromEnemy;
        }
        else if (typeof(T) == typeof(Chest))
        {
            minCoinsAmount = GameData.Instance.Level.MinCoinsFromChest;
            maxCoinsAmount = GameData.Instance.Level.MaxCoinsFromChest;
        }
        //для прищепки монет. Числа минимум и максимум равноценны 
        else if (typeof(T) == typeof(Coin))
        {
            minCoinsAmount = 1;
            maxCoinsAmount = 1;
        }

        // The int Range excludes its upper bound, hence the +1 so the maximum count can occur.
        var coinsAmount = UnityEngine.Random.Range(minCoinsAmount, maxCoinsAmount + 1);
        // Only enemy drops get this bonus. It is 0 below a streak of 3 and otherwise streak / 5 in
        // integer division: a streak of 4 gives 0, and a streak of 12 gives 2.
        var streakBonusCoins = GameController.Instance.KillStreak < 3 ? 0 : GameController.Instance.KillStreak / 5;

        _spawnCoins(coinsAmount + (typeof(T) == typeof(Enemy) ? streakBonusCoins : 0), position);
    }


    [Header("Эффекты")]
    public GameObject CollectedCoin;
    public GameObject BloodEffect;
    public GameObject SlobberEffect;
    public GameObject Explosion;

    /// <summary>
    /// Skipped when blood is off. Otherwise the effect is destroyed after the first child particle
    /// system's duration, through effectDestroyer.
    /// </summary>
    public void SpawnBlood(Vector3 position)
    {
        if (!BloodIsOn)
        {
            return;
        }
        var bloodEffect = Instantiate(BloodEffect, position, Quaternion.identity);
        bloodEffect.GetComponentInChildren<ParticleSystem>().Play(withChildren: true);
        var bloodEffectLength = bloodEffect.GetComponentInChildren<ParticleSystem>().duration;
        StartCoroutine(effectDestroyer(bloodEffectLength, bloodEffect));
    }

    public void SpawnSlobber(Vector3 position)
    {
        if (!BloodIsOn)
        {
            return;
        }
        var slobberEffect = Instantiate(SlobberEffect, position, Quaternion.identity);
        slobberEffect.GetComponentInChildren<ParticleSystem>().Play(withChildren: true);
        var slobberEffectLength = slobberEffect.GetComponentInChildren<ParticleSystem>().duration;
        StartCoroutine(effectDestroyer(slobberEffectLength, slobberEffect));
    }

    private void _spawnCoins(int amount, Vector3 position)
    {
        for (int i = 0; i < amount; ++i)
        {
            Instantiate(this.CollectedCoin, position, Quaternion.identity);
        }
    }


    /// <summary>
    /// Waits in scaled game time, so pausing time scale also delays the destroy.
    /// </summary>
    IEnumerator effectDestroyer(float length, GameObject toDestroy)
    {
        yield return new WaitForSeconds(length);
        Destroy(toDestroy);
    }

    /// <summary>
    /// Hidden in Start when the game resumes after a respawn.
    /// </summary>
    public GameObject LevelFinger;
    public GameObject LevelText;
    public GameObject TowerFinger;
}
