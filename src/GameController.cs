/*
 * Drives one play session: at Start it chooses a respawn or a fresh launch from a PlayerPrefs
 * flag, loads score and coins, and then owns the current score, top score, coins, kill streak,
 * unlocked skins and tower level. Score and coin changes go through private setters that refresh
 * uiController, so other scripts change them through AddPoints, AddCoins, SpendSomeCoins and the
 * coin-giving coroutines. Coins are written back to PlayerPrefs in OnDestroy, and the top score
 * there or in ResetTopScore, while skins, tower level and play count are written as they change.
 * Other objects reach it through the static Instance, which is null until Awake and again after
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Контроллер игры. 
/// </summary>
public class GameController : MonoBehaviour
{
    //---------------------------------------singleton
    private static GameController _gameController;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; while it is false, Instance returns null instead of
    /// searching the scene.
    /// </summary>
    private static bool isActive = false;
    //-------------------------------------------------
    #region Подключаемые объекты 
    //---Обязательные подключаемые объекты. 
    //контроллер основных звуков и музыки
    public SupersonicController SupersonicController;
    //---Основная камера: отрисовыает задний фон и игровые объекты, но не интерфейс.
    public Camera mainCamera;
    public Camera UiCamera;
    public SocialManager SocialManager;
    public UIController uiController;
    public Tower tower;
    public FpsCounter FpsCounter;


    //ивенты
    public System.Action On7pointsToRecord;
    public System.Action<float> OnPlayerKilledSomebody;
    //-------------------------------------------------
    
    private const string APPLICATION_HOLDER_PREFS = "applicationStartedOneTime";

    #region переоткрытие игры при игре урне
    /// <summary>
    /// PlayerPrefs flag read in Start: a stored 1 selects the respawn path, and any other value
    /// selects the classical start.
    /// </summary>
    private const string GAME_AFTER_RESPAWN = "gameAfterRespawn";
    /// <summary>
    /// Score that the respawn path restores as CurrentScore; it reads as 0 when the key is absent.
    /// </summary>
    private const string PREVIOUS_GAME_POINTS = "previousGamePints"; 
    #endregion
    #region Индикаторы очков друзей
    public GameObject FriendScoreIndicatorPrefab;
    /// <summary>
    /// Each entry is cast to Dictionary&lt;string, object&gt; in _checkFriendsResult, which reads
    /// the list only when facebookDataRecieved is true.
    /// </summary>
    public List<object> FriendScores;
    #endregion
    #region Текущие и лучшие очки
    private const string SAVED_TOP_SCORE = "SavedTopScore";
    ///Текущие очки
    private int _currentScore;
    ///Лучшие очки
    private int _topScore;
    /// <summary>
    /// Keeps the new-top-score label to at most one showing per lifetime of this component.
    /// </summary>
    private bool newTopScoreLabelShowed = false;
    /// <summary>
    /// Gate for _checkFriendsResult; while it is false, FriendScores is not read.
    /// </summary>
    private bool facebookDataRecieved = false;
    #endregion
    #region Монеты
    /// <summary>
    /// Counts only coins added with coinsInGame set to true; both start paths reset it to 0.
    /// </summary>
    public int CoinsThisSession = 0;
    private const string SAVED_COINS_COUNT = "SavedCoinsCount";
    //текущее количество монет
    private int _currentCoins;
    #endregion
    #region Комбо
    //счетчик серии убийств
    Coroutine comboController;
    #endregion
    #region Скины
    private const string TIMES_PLAYED = "timesPlayed";
    private const string SKIN_PREFIX = "SkinNumber";
    public Color[] PlayerTrailColors;
    private const string LAST_SKIN_PREFS = "lastSkin";
    private const string CHOOSEN_TEST_HEAD_NUMBER = "choosenHeadName";
    #endregion

    #region Башня
    /// <summary>
    /// Флаг, что улучшения были куплены впервые. Чтобы знать, включать камеру один или два раза.
    /// </summary>
    private const string TOWER_FIRST_IMPROVE = "towerFirstImprove";
    /// <summary>
    /// PlayerPrefs key for the tower level; an absent key reads as level 0.
    /// </summary>
    private static string TOWER_LEVEL_NAME = "TowerLevel";
    private int towerCurrentLevel;
    #endregion

    #region Принцесса на острове
    public GameObject PrincessIslandPatern;
    #endregion
    public Logo Logo;
    #endregion

    #region Геттер

    ///Основной доступ к контроллеру
    public static GameController Instance
    {
        get
        {
            if (isActive == false)
            {
                return null;
            }

            if (_gameController == null)
            {
                // Found once and then cached; if the scene has no GameController this stays null
                // and the search repeats on the next access.
                _gameController = FindObjectOfType<GameController>();
            }

            return _gameController;
        }
    }

    ///Геттер для секции с покупками. 
    public Purchaser Purchaser
    {
        get
        {
            return global::Purchaser.Instance;
        }
    }
    #endregion

    #region Обработка включения/выключения сцен

    void Awake()
    {
        isActive = true;
    }


    //------------------------------
    void Start()
    {
        if (PlayerPrefs.GetInt(GAME_AFTER_RESPAWN, 0) == 1)
        {
            _startFromRespawn();
        }
        else
        {
            _startClassical();
        }
    }

    private void _startFromRespawn()
    {
        // On respawn the tower is hidden and _getTowerData is not called, so towerCurrentLevel
        // keeps its default 0, and no Everyplay recording is started.
        tower.gameObject.SetActive(false);

        // Skin 0 is unlocked before any skin lists are read, so at least one skin counts as
        // unlocked.
        UnlockSkin(0);
        _loadFromPlayerPrefs();
        CoinsThisSession = 0;

        _initCombo();
        _incrementPlayedCounter();

        StartCoroutine(oneFramerSkinUnlocker());

        SocialManager = new SocialManager();


        //После смерти игры текущее количество очков = текущее количество очков игры. 
        CurrentScore = PlayerPrefs.GetInt(PREVIOUS_GAME_POINTS, 0);
    }

    private void _startClassical()
    {
        UnlockSkin(0);
        _loadFromPlayerPrefs();
        CoinsThisSession = 0;

        _initCombo();
        // _getTowerData compares the tower cost against CurrentCoins, so it must run after
        // _loadFromPlayerPrefs has loaded the saved coins.
        _getTowerData();
        _incrementPlayedCounter();

        StartCoroutine(oneFramerSkinUnlocker());
        EveryplayManager.StartRecording();

        SocialManager = new SocialManager();
        // The flag is set before the call, so the silent sign-in is tried only on the first launch
        // that finds the user signed out, and later launches skip it whether or not that attempt
        // succeeded.
        if (!PlayGamesPlatform.Instance.localUser.authenticated && PlayerPrefs.GetInt(APPLICATION_HOLDER_PREFS, 0) == 0)
        {
            PlayerPrefs.SetInt(APPLICATION_HOLDER_PREFS, 1);

            //элегантное решение как залогиниться, не спрашивая об этом. 
            GameController.Instance.SocialManager.LoginGoogle();
        }
    }

    private void _loadFromPlayerPrefs()
    {
        CurrentScore = 0;
        TopScore = _getSavedTopScore();
        CurrentCoins = _getSavedCoins();
    }


    ///Каждый уровень инициализировать. 
    public void Initialize()
    {
        // Reloads coins from PlayerPrefs, which hold the count saved at the last OnDestroy, and
        // this replaces the in-memory value.
        CurrentScore = 0;
        CurrentCoins = _getSavedCoins();
        TopScore = _getSavedTopScore();
    }
    void OnDestroy()
    {
        isActive = false;
        // Coins and top score are saved as the component is destroyed.
        _saveCurrentCoins();
        _saveTopScore();
    }
    #endregion

    #region Обработка очков  
    public int CurrentScore
    {
        get
        {
            return _currentScore;
        }
        private set
        {
            // Runs before _currentScore is updated, so _checkFriendsResult is handed the new value.
            _checkFriendsResult(value);
            _currentScore = value;
            uiController.UpdateScore();

            // Fires only on exact equality, for example TopScore 20 and CurrentScore 13. An
            // AddPoints step that jumps past 13 does not fire it.
            if (TopScore - CurrentScore == 7 && On7pointsToRecord != null)
            {
                On7pointsToRecord();

            }

            // Runs before TopScore is raised, so _checkScoreIsBeaten fires at the moment the
            // record is passed. After that, TopScore follows CurrentScore on every later point.
            if (CurrentScore > TopScore)
            {
                _checkScoreIsBeaten();
                TopScore = CurrentScore;
            }

            // Fires only when the score becomes exactly 250.
            if (CurrentScore == 250)
            {
                AchievementManager.IncrementAchievement("YOUR_250_POINTS_ACHIEVEMENT_ID", 1, null);
            }
        }
    }

    public int TopScore
    {
        get
        {
            return _topScore;
        }
        private set
        {
            _topScore = value;
            uiController.UpdateTopScore();
        }
    }

    /// <summary>
    /// Goes through the CurrentScore setter, so the UI, friend, record and achievement checks run
    /// once per call, not once per point.
    /// </summary>
    public void AddPoints(int count = 1)
    {
        CurrentScore += count;
    }

    private void _saveTopScore()
    {
        PlayerPrefs.SetInt(SAVED_TOP_SCORE, TopScore);
    }
    private int _getSavedTopScore()
    {
        return PlayerPrefs.GetInt(SAVED_TOP_SCORE, 0);
    }

    /// <summary>
    /// Writes 0 to PlayerPrefs at once instead of waiting for OnDestroy.
    /// </summary>
    public void ResetTopScore()
    {
        TopScore = 0;
        PlayerPrefs.SetInt(SAVED_TOP_SCORE, 0);
    }

    private void _checkScoreIsBeaten()
    {
        // A saved top score of 0 means there is no earlier record, so passing it shows no label.
        if (_getSavedTopScore() == 0)
        {
            return;
        }

        if (!newTopScoreLabelShowed)
        {
            newTopScoreLabelShowed = true;
            uiController.ShowNewTopScore();
        }
    }

    private void _checkFriendsResult(int curentScore)
    {
        if (!facebookDataRecieved)
        {
            return;
        }

        foreach (var friendScore in FriendScores)
        {
            var entry = (Dictionary<string, object>)friendScore;
            int friendResult = GraphUtil.GetScoreFromEntry(entry);
            // Matches when the friend is exactly 7 points ahead, for example friend 15 and new
            // score 8, which spawns an indicator.
            if (friendResult - curentScore == 7)
            {
                var user = (Dictionary<string, object>)entry["user"];
                string friendId = (string)user["id"];
                _displayFriendScore(friendId);
            }
        }
    }

    /// <summary>
    /// Создает индикатор, что эта позиция достижима. 
    /// Привязывается к перву, но отдалена от него в горизонтальном векторе.
    /// В целом, по идее, в фэйсбуке всё правильно.
    /// </summary>
    /// <param name="friendId">в принципе, это не нужно. </param>
    private void _displayFriendScore(string friendId)
    {
        var indicator = Instantiate(FriendScoreIndicatorPrefab,
             Player.Instance.transform.position,
             Quaternion.identity);

        // Example: JumpSpeed 2 and JumpMovementDuration 0.5 give 2 × 0.5 × 1.2 = 1.2, so the
        // indicator sits 8.4 units to the right of the player and at z offset −20.
        float additionalOffset =
            GameData.Instance.Player.JumpSpeed
            * GameData.Instance.Player.JumpMovementDuration
            * 1.2f;

        indicator.transform.position =
            Player.Instance.transform.position + new Vector3(7 * additionalOffset, 0, -20);
    } 
    #endregion

    #region Обработка монет    
    ///Текущее количество монет
    public int CurrentCoins
    {
        get
        {
            return _currentCoins;
        }
        private set
        {
            _currentCoins = value;
            uiController.UpdataCoins();
        }
    }
    /// <summary>
    /// Увеличение количества монет. 
    /// В случае артефакта монет количество монет умножается на 3-4. 
    /// </summary>
    public void AddCoins(int count = 1, bool coinsInGame = false, bool withSound = false)
    {
        // With either special head sprite the count is multiplied by 3 or 4, because the int
        // Random.Range excludes its upper bound. For example, count 2 becomes 6 or 8.
        if (Player.Instance.PlayerSkin.sprite == Player.Instance.HeadSpriteSpecial1 ||
            Player.Instance.PlayerSkin.sprite == Player.Instance.HeadSpriteSpecial2)
        {
            count *= UnityEngine.Random.Range(3, 5);
        }
        if (withSound)
        {
            SoundController.Instance.PlaySound(SoundType.CoinFlyoutFinished);
        }
        if (coinsInGame)
        {
            // Adds the multiplied count, so the session tally matches what CurrentCoins gains.
            CoinsThisSession += count;
        }

        CurrentCoins += count;
    }
    /// <summary>
    /// Трата некоторого числа монет. 
    /// Перед этим нужно произвести проверку, что текущее число монет отностительно терты достаточно.  
    /// </summary>
    public void SpendSomeCoins(int coinsToSpend)
    {
        // When funds are short it only logs and changes nothing. There is no return value, so
        // callers must check CurrentCoins first.
        if (coinsToSpend > CurrentCoins)
        {
            Debug.LogError("wanna spend " + coinsToSpend + ", this is more than we have: " + CurrentCoins);
            return;
        }

        CurrentCoins -= coinsToSpend;
    }

    public void GiveCoinsWithFX(int amount)
    {
        StartCoroutine(giveCoinWithFXController(amount));
    }

    private IEnumerator giveCoinWithFXController(int amount)
    {
        float length = 1f;
        // Spreads the coins over about one second: amount 4 gives 0.25 s between coins. With
        // amount 0 the loop never runs.
        float step = length / amount;
        int given = 0;

        while (given < amount)
        {
            given++;
            // Each coin goes through AddCoins on its own, so the special-skin multiplier is rolled
            // for every coin.
            AddCoins(1, false, true);
            yield return new WaitForSeconds(step);
        }

    }

    private void _saveCurrentCoins()
    {
        PlayerPrefs.SetInt(SAVED_COINS_COUNT, CurrentCoins);
    }

    private int _getSavedCoins()
    {
        return PlayerPrefs.GetInt(SAVED_COINS_COUNT, 0);
    }

    /// <summary>
    /// В трате монет. В качестве инпута вводи цену.
    /// </summary>
    public void StartCoinsGiver(int amount)
    {
        StartCoroutine(CoinsGiver(amount));
    }

    /// <summary>
    /// Adds one coin after each wait of at least 0.01 s. Because a coroutine resumes at most once
    /// per frame, large amounts take longer than amount × 0.01 s.
    /// </summary>
    public IEnumerator CoinsGiver(int amount)
    {
        int current = 0;
        while (current < amount)
        {
            current++;
            Instance.AddCoins(1, false, true);
            yield return new WaitForSeconds(0.01f);
        }
    }

    #endregion
    #region Комбо: серия убийств, после которой идет увеличение очков
    private void _initCombo()
    {
        KillStreak = 0;
    }
    public int KillStreak { get; private set; }

    /// <summary>
    /// Each call restarts comboHolder, so the streak lasts only while kills come less than about 3
    /// seconds apart. The combo display appears from the third kill.
    /// </summary>
    public void AddDeath()
    {
        KillStreak++;
        if (comboController != null)
        {
            StopCoroutine(comboController);
        }   
        comboController = StartCoroutine(comboHolder());

        if (KillStreak >= 3)
        {
            UIController.Instance.ShowCombo(KillStreak);
        }
    }

    /// <summary>
    /// Холдит комбо, покрашивая это в желтый цвет.
    /// </summary>
    private IEnumerator comboHolder()
    {
        var label = uiController.ComboInfoHolder.GetComponentInChildren<UILabel>();
        float time = 0;
        float step = 0.3f;
        // Swaps the label between yellow and white every 0.3 s until time reaches 3, which takes
        // roughly 3 seconds.
        while(time < 3)
        {
            if(label.color == Color.yellow)
            {
                label.color = Color.white;
            }
            else
            {
                label.color = Color.yellow;
            }
            time += step;
            yield return new WaitForSeconds(step);
        }

        // Reached only if no newer AddDeath stopped this coroutine, so the streak clears about 3 s
        // after the last kill.
        KillStreak = 0;
        uiController.HideCombo();
    }
    #endregion

    #region Скины
    public int TimesPlayed
    {
        get
        {
            // Read straight from PlayerPrefs on each access; _incrementPlayedCounter raises it
            // once per start.
            return PlayerPrefs.GetInt(TIMES_PLAYED, 0);
        }
        set
        {
            PlayerPrefs.SetInt(TIMES_PLAYED, TimesPlayed + 1);
        }
    }

    private void _incrementPlayedCounter()
    {
        PlayerPrefs.SetInt(TIMES_PLAYED, PlayerPrefs.GetInt(TIMES_PLAYED, 0) + 1);
    }

    public bool GetIsSkinUnlocked(int skinNumber)
    {
        // Each skin has its own key, made of the prefix followed by the skin number, and only a
        // stored 1 counts as unlocked.
        return PlayerPrefs.GetInt(SKIN_PREFIX + skinNumber.ToString(), 0) == 1;
    }
    public void UnlockSkin(int skinNumber)
    {
        if (GetIsSkinUnlocked(skinNumber))
        {
            return;
        }

        PlayerPrefs.SetInt(SKIN_PREFIX + skinNumber.ToString(), 1);
    }
    /// <summary>
    /// Заблокированные - False. 
    /// </summary>
    public List<int> GetLockedSkins()
    {
        List<int> skins = new List<int>();
        // Scans numbers 0 to CurrentSkinsCount − 1, so unlock keys outside that range are ignored.
        // GetUnlockedSkins below uses the same scan.
        for (int i = 0; i < GameData.Instance.Roulette.CurrentSkinsCount; ++i)
        {
            if (!GetIsSkinUnlocked(i))
            {
                skins.Add(i);
            }
        }

        return skins;
    }
    /// <summary>
    /// Доступные - True
    /// </summary>
    public List<int> GetUnlockedSkins()
    {
        List<int> skins = new List<int>();
        for (int i = 0; i < GameData.Instance.Roulette.CurrentSkinsCount; ++i)
        {
            if (GetIsSkinUnlocked(i))
            {
                skins.Add(i);
            }
        }

        return skins;
    }

    private IEnumerator oneFramerSkinUnlocker()
    {
        // When a test head number is stored, the last skin is not reapplied; the coroutine waits
        // one frame and ends.
        if (PlayerPrefs.GetInt(CHOOSEN_TEST_HEAD_NUMBER, 0) != 0)
        {
            yield return new WaitForEndOfFrame();
            yield break;
        }

        // Waits until the end of the first frame before touching the gallery, so that other
        // components' Start has run.
        yield return new WaitForEndOfFrame();
        _setLastActiveSkin();
    }

    private  void _setLastActiveSkin()
    {
        int skinNumber = PlayerPrefs.GetInt(LAST_SKIN_PREFS, 0);
        uiController.GetSkinsData();
        if (skinNumber != 0)
        {
            var gelleryElements = uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>();


            foreach (var element in gelleryElements)
            {
                // Applies the saved skin by simulating a click on its gallery element and then
                // sets the matching trail and effect. If no element has that number, nothing is
                // applied.
                if (element.Number == skinNumber)
                {
                    element.OnClickElement();
                    _setPlayerTrail(skinNumber);
                }
            }
        }
        else
        {
            _setPlayerTrail(0); //default trail index
        }
    }
    /// <summary>
    /// Последний скину при запуске игры устанавливаются: скин, шлейф и аура. 
    /// Номера в принципе совпадают, если что, можно иначе настроить. 
    /// </summary>
    private void _setPlayerTrail(int number)
    {
        // The skin number also selects the trail and the effect.
        Player.Instance.SetTrail(number);
        Player.Instance.SetEffect(number);
    }
    #endregion

    #region Башня
    public void TryImproveTower()
    {
        // Needs a level below the maximum and enough coins for the next cost; otherwise it only
        // logs an error.
        if (towerCurrentLevel < GameData.Instance.Tower.MaximumTowerLevel)
        {
            if (CurrentCoins >= GameData.Instance.Tower.TowerImprovementsCost[tower.TowerLevel])
            {
                PlayerPrefs.SetInt(TOWER_FIRST_IMPROVE, 1);
                // Input is blocked here before the upgrade starts.
                UIController.Instance.InputController.InputBlocked = true;
                _improveTower();
            }
            else
            {
                Debug.LogError("not enough coins");
            }
        }
        else
        {
            Debug.LogError("maximum level reached");
        }
    }

    private void _improveTower()
    {
        // Coins are spent before the level is raised, so the cost is indexed by the level being
        // left.
        SpendSomeCoins(GameData.Instance.Tower.TowerImprovementsCost[tower.TowerLevel]);

        towerCurrentLevel++;
        // The level is saved at once. The spent coins are saved only when OnDestroy runs.
        PlayerPrefs.SetInt(TOWER_LEVEL_NAME, towerCurrentLevel);

        tower.ImproveLevel();
    }

    private void _getTowerData()
    {
        towerCurrentLevel = PlayerPrefs.GetInt(TOWER_LEVEL_NAME);
        tower.SetTowerLevel(towerCurrentLevel);

        // Below the maximum, the button shows the next cost and is enabled only if it is
        // affordable. At the maximum, both the button and its text are hidden.
        if (towerCurrentLevel < GameData.Instance.Tower.MaximumTowerLevel)
        {
            if (CurrentCoins >= GameData.Instance.Tower.TowerImprovementsCost[towerCurrentLevel])
            {
                uiController.SetTowerButton(true, GameData.Instance.Tower.TowerImprovementsCost[towerCurrentLevel]);
            }
            else
            {
                uiController.SetTowerButton(false, GameData.Instance.Tower.TowerImprovementsCost[towerCurrentLevel]);
            }
        }
        else
        {
            uiController.ImproveTowerButton.SetActive(false);
            uiController.ImproveTowerText.SetActive(false);
        }
    }
    #endregion

    #region способ покрыть утечки памяти

    void _everyplayIsReady(bool isReady)
    {
    }
    #endregion

    #region ACKNOWLEDGEMENT ISLAND
    /// <summary>
    /// Can be run from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("PRINCESS")]
    public void ShowPrincessIsland()
    {
        uiController.InputController.InputBlocked = true;
        // Places the island 100 units right and 4 units down from the camera, with z at 0 because
        // the camera's own z is cancelled. For example, a camera at (10, 2, −10) gives (110, −2,
        // 0).
        Vector3 position = CameraContoller.Instance.transform.position + new Vector3(100, -4, -CameraContoller.Instance.transform.position.z);
        GameObject island = Instantiate(PrincessIslandPatern, position, Quaternion.identity);
        CameraContoller.Instance.ShowNewPattern(position, island, false);
    }
    #endregion

    [ContextMenu("Show all objects")]
    public void CountObjects()
    {
        // Resources.FindObjectsOfTypeAll also counts loaded assets and inactive objects, not only
        // the active objects in the scene.
        print("All " + Resources.FindObjectsOfTypeAll<UnityEngine.Object>().Length);
        print("Textures " + Resources.FindObjectsOfTypeAll<Texture>().Length);
        print("AudioClips " + Resources.FindObjectsOfTypeAll<AudioClip>().Length);
        print("Meshes " + Resources.FindObjectsOfTypeAll<Mesh>().Length);
        print("Materials " + Resources.FindObjectsOfTypeAll<Material>().Length);
        print("GameObjects " + Resources.FindObjectsOfTypeAll<GameObject>().Length);
        print("Components " + Resources.FindObjectsOfTypeAll<Component>().Length);

    }
}
