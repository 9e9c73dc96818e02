/*
 * Drives the menu and its windows through their click handlers, checking coins, saved preferences,
 * camera size and window state after each step. Most tests seed PlayerPrefs before launching,
 * because the scene reads them at load; they then call handlers by name through Host.Click or
 * directly. Several tests end a launch with Engine.Quit and load again, testing a second launch
 * against the same saved preferences. The helpers reload with a daily claim set some hours back,
 * open the character gallery, and map world points to screen taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Jobs 18, 20, 21, 23 to 30 and 32 to 35: the menu, its windows and the rest.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// The tests treat index n as skin n: after Heads[3] is chosen, lastSkin reads 3.
    /// </summary>
    private static GalleryElement[] Heads => UI.CharactersGallery.GetComponentsInChildren<GalleryElement>();

    /// <summary>
    /// Writes the day and a claim time the given number of hours before now, then loads and steps
    /// 0.1 s so the scene's start-up checks run. At 30 hours a new day is due, at 10 hours it is
    /// not, and at 50 hours a day is missed.
    /// </summary>
    private static void DailyClaimedHoursAgo(int day, double hours)
    {
        PlayerPrefs.SetInt("CurrentDailyBonusDay", day);
        PlayerPrefs.SetString("PreviousTimeDailyCollected", (DateTime.UtcNow - TimeSpan.FromHours(hours)).Ticks.ToString());
        GameScene.Load();
        Engine.Step(0.1f);
    }

    private static void OpenGallery()
    {
        // Opening waits 0.6 s, long enough for the camera zoom checked later.
        Host.Click("CameraContoller.OnCharacterGalleryOpened");
        Engine.Step(0.6f);
    }

    /// <summary>The screen point the main camera shows at this world point.</summary>
    private static Vector2 ScreenPoint(Vector3 world)
    {
        // Inverts an orthographic view: around the camera, half the view is size units tall and
        // size × aspect wide. Worked example at 1280×720 with size 10: a point 8.89 units right of
        // the camera gives (8.89 / 17.78 + 1) / 2 × 1280 = 960, three quarters of the way across.
        var camera = GameController.Instance.mainCamera;
        float aspect = (float)Screen.width / Screen.height, size = camera.orthographicSize;
        return new Vector2(((world.x - camera.transform.position.x) / (size * aspect) + 1) / 2 * Screen.width,
            ((world.y - camera.transform.position.y) / size + 1) / 2 * Screen.height);
    }

    [Fact]
    public void Job18_TheDailyBonusOpensOnAFirstLaunchAndPaysTheDay()
    {
        // No preferences were written, so this load is a first launch: the daily window opens with
        // input blocked, and day one shows 10 coins.
        GameScene.Load();
        Engine.Step(0.1f);
        var daily = UI.DailyWindow;
        Assert.True(daily.gameObject.activeSelf);
        Assert.Equal(WindowType.Daily, UI.OpenedWindow);
        Assert.True(UI.InputController.InputBlocked);
        Assert.Equal("10", daily.DailyBonusCoinsHorizontal[0].text);

        // The payout is changed to 200 before the click, so the coins counted after 4.5 s come
        // from the data at claim time, not from the label.
        GameData.Instance.DailyBonus.DailyBonusCoins[0] = 200;
        Host.Click("DailyBonusWindow.OnClickGet");
        Engine.Step(1.5f);
        Assert.False(daily.gameObject.activeSelf);
        Assert.Equal(WindowType.None, UI.OpenedWindow);
        // The saved day advances from 0 to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentDailyBonusDay"));
        Engine.Step(3);
        Assert.Equal(200, Game.CurrentCoins);
    }

    [Fact]
    public void TheDailyBonusWaitsADayAndAMissedDayRestartsTheWeek()
    {
        // Day 3 was claimed 30 hours ago. Today's marker sits on the fourth bonus, the third shows
        // as collected, and claiming pays 25.
        DailyClaimedHoursAgo(3, 30);
        var daily = UI.DailyWindow;
        Assert.True(daily.gameObject.activeSelf);
        Assert.Equal(daily.BonusObjectsHorizontal[3].transform.position, daily.TodayEffectHorizontal.transform.position);
        Assert.True(daily.CollectedObjetsHorizontal[2].activeSelf && !daily.CollectedObjetsHorizontal[3].activeSelf);
        daily.OnClickGet();
        Engine.Step(1.5f);
        Assert.Equal(25, Game.CurrentCoins);
        // Quit ends this launch, so the next load reads the preferences just saved.
        Engine.Quit();

        // Only 10 hours have passed since the claim, so the window stays shut.
        DailyClaimedHoursAgo(3, 10);
        Assert.False(UI.DailyWindow.gameObject.activeSelf);
        Engine.Quit();

        // Fifty hours skips a whole day, so the window opens and the day resets to 0.
        DailyClaimedHoursAgo(3, 50);
        Assert.True(UI.DailyWindow.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentDailyBonusDay"));
    }

    [Fact]
    public void TheSeventhChestUnlocksAHeadThreeTimesOnly()
    {
        // The chest counter starts at 2. Claiming the seventh day (index 6) unlocks skin 28, whose
        // sprite is numbered one higher, and raises the counter to 3.
        PlayerPrefs.SetInt("currentDailyRay", 2);
        DailyClaimedHoursAgo(6, 25);
        UI.DailyWindow.OnClickGet();
        Engine.Step(1.5f);
        Assert.True(Game.GetIsSkinUnlocked(28));
        Assert.Equal("char_player_29", Player.Instance.PlayerSkin.sprite.name);
        Assert.Equal(3, PlayerPrefs.GetInt("currentDailyRay"));
        Engine.Quit();

        // With the counter at 4 and day 0 claimed just now, the window does not open.
        PlayerPrefs.SetInt("currentDailyRay", 4);
        DailyClaimedHoursAgo(0, 0);
        Assert.False(UI.DailyWindow.gameObject.activeSelf);
    }

    [Fact]
    public void Job20_TheWheelCostsAThousandAndGivesAHeadAfterADeath()
    {
        // 1200 coins and the first-death reward flag let the death screen offer the wheel. A roll
        // takes 1000, leaving 200.
        PlayerPrefs.SetInt("SavedCoinsCount", 1200);
        PlayerPrefs.SetInt("SavedTopScore", 50);
        PlayerPrefs.SetInt("firstDeathShowReward", 1);
        Launch();
        Die();
        Host.Click("WinCharacterLabelController.OnClickWinCharacter");
        Assert.True(UI.RouletteWindow.activeSelf);
        Assert.Equal(WindowType.Roulette, UI.OpenedWindow);
        Host.Click("NewRoulette.Roll");
        Assert.Equal(200, Game.CurrentCoins);

        // Eight seconds cover the spin, after which the player is alive and one skin besides skin
        // 0 is unlocked. Sprites are numbered skin + 1, so a won skin 4 shows char_player_5.
        Engine.Step(8);
        Assert.False(Player.Instance.IsDead);
        Assert.Equal(2, Game.GetUnlockedSkins().Count);
        int won = PlayerPrefs.GetInt("lastSkin");
        Assert.True(Game.GetIsSkinUnlocked(won) && won > 0);
        Assert.Equal("char_player_" + (won + 1), Player.Instance.PlayerSkin.sprite.name);
    }

    [Fact]
    public void TheWheelNeedsTheCoinsAndClosingReturnsToTheMenu()
    {
        // With 900 coins the label shows 100, the shortfall against the 1000 a roll takes, and the
        // roll button is hidden. Roll then leaves the coins untouched.
        PlayerPrefs.SetInt("SavedCoinsCount", 900);
        Launch();
        UI.OpenRouletteWindow(false);
        var roulette = UI.RouletteWindow.GetComponent<NewRoulette>();
        Assert.Equal("100", roulette.RollInLabel.text);
        Assert.True(roulette.RollInObject.activeSelf && !roulette.RollButtonObject.activeSelf);
        roulette.Roll();
        Assert.Equal(900, Game.CurrentCoins);
        roulette.OnClickCloseButton();
        Assert.False(UI.RouletteWindow.activeSelf);
        Assert.Equal(WindowType.None, UI.OpenedWindow);
        Assert.True(UI.StarterMenu.activeSelf);

        // Lowering the cost to 800 makes the same 900 enough: the button shows on reopening, and a
        // roll leaves 100.
        GameData.Instance.Roulette.RotationCost = 800;
        UI.OpenRouletteWindow(false);
        Assert.True(roulette.RollButtonObject.activeSelf);
        roulette.Roll();
        Assert.Equal(100, Game.CurrentCoins);
    }

    [Fact]
    public void TheOldSlotMachineCostsThePriceItShows()
    {
        // 1150 coins against the shown price of 1000 leaves 150. The won skin is applied at once,
        // and its falling sprite is gone after 2.5 s.
        PlayerPrefs.SetInt("SavedCoinsCount", 1150);
        Launch();
        var slots = Find<Roulette>();
        slots.Initialize(false);
        Assert.Equal("1000", slots.CostLabel.text);
        Host.Click("Roulette.OnClickSlotMachine");
        Assert.Equal(150, Game.CurrentCoins);
        var won = slots.FallingSkin.sprite;
        Assert.Same(won, Player.Instance.PlayerSkin.sprite);
        Engine.Step(2.5f);
        Assert.Null(GameObject.Find("FallingSkin(Clone)"));
        Assert.True(UI.StarterMenu.activeSelf);

        // A second pull with only 150 coins must not unlock anything.
        int unlocked = Game.GetUnlockedSkins().Count;
        slots.OnClickSlotMachine();
        Assert.Equal(unlocked, Game.GetUnlockedSkins().Count);
    }

    [Fact]
    public void Job21_TheGalleryAppliesUnlockedHeadsAndPreviewsLockedOnes()
    {
        // Marking skin 3 as unlocked gives the gallery one head to apply besides skin 0.
        PlayerPrefs.SetInt("SkinNumber3", 1);
        Launch();
        OpenGallery();
        Assert.True(UI.CharactersGallery.activeSelf);
        Assert.Equal(WindowType.Gallery, UI.OpenedWindow);
        // The gallery zooms the camera to size 5; closing it returns the size to about 10 after
        // 1.1 s.
        Assert.Equal(5, Game.mainCamera.orthographicSize, 3);

        // Choosing unlocked head 3 saves it as lastSkin and turns on its trail. Choosing locked
        // head 4 only previews char_player_5 and shows the unlock button.
        Heads[3].OnClickElement();
        Assert.True(UI.Gallery.PlayElement.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("lastSkin"));
        Assert.True(Player.Instance.trails[3].activeSelf);
        Heads[4].OnClickElement();
        Assert.True(UI.Gallery.UnlockElement.activeSelf);
        Assert.Equal("char_player_5", Player.Instance.PlayerSkin.sprite.name);
        // Unlocking goes through the store, which declines here, so the purchase-failed message is
        // logged.
        Host.Click("CharactersGallery.OnClickUnlock");
        Assert.Contains("OnPurchaseFailed", Output.ToString());

        Host.Click("CharactersGallery.OnClickClose");
        // Closing drops the preview and restores skin 3's sprite.
        Assert.Equal("char_player_4", Player.Instance.PlayerSkin.sprite.name);
        Assert.False(UI.CharactersGallery.activeSelf);
        Engine.Step(1.1f);
        Assert.InRange(Game.mainCamera.orthographicSize, 9.9f, 10.2f);
        Assert.False(UI.InputController.InputBlocked);
    }

    [Fact]
    public void Job23_SeasonsArePreviewedPlayedAndBought()
    {
        Launch();
        OpenGallery();
        Host.Click("CharactersGallery.OnClickSeasonsButon");
        Engine.Step(0.6f);
        var seasons = UI.SeasonsGallery.GetComponent<SeasonsGallery>();
        // The sun is searched for among inactive objects too, since it starts hidden.
        var sun = Resources.FindObjectsOfTypeAll<SeasonSun>().Single().gameObject;
        var background = Find<SesonSpriteChanger>();
        Assert.True(seasons.gameObject.activeSelf);
        Assert.Equal("classic", seasons.CurrentSeasonLabel.text);
        Assert.False(sun.activeSelf);

        // Previewing Japan shows the sun and the second background sprite, and offers to buy it
        // because it is not owned.
        Host.Click("SeasonsGallery.OnClickJapan");
        Assert.True(sun.activeSelf);
        Assert.Same(background.Season2Sprite, background.GetComponent<SpriteRenderer>().sprite);
        Assert.True(seasons.BuyObject.activeSelf);
        Host.Click("SeasonsGallery.OnClickBuySeason");
        Assert.Contains("OnPurchaseFailed", Output.ToString());

        // Going back to classic and playing hides the sun, closes the gallery and saves season 0.
        Host.Click("SeasonsGallery.OnClickClassic");
        Host.Click("SeasonsGallery.OnClickPlaySeason");
        Assert.False(sun.activeSelf);
        Assert.False(seasons.gameObject.activeSelf);
        Assert.True(UI.StarterMenu.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("currentSeasonNumber"));
    }

    [Fact]
    public void AnOwnedSeasonIsSavedAndEnemiesDieInItsLook()
    {
        // The owned flag lets the next season be played and saved as 1. Enemies killed in it then
        // show their second death sprite.
        PlayerPrefs.SetInt("haveJapanSeason", 1);
        Launch();
        var seasons = UI.SeasonsGallery.GetComponent<SeasonsGallery>();
        seasons.Init();
        seasons.OnClickNextSeason();
        Assert.True(seasons.PlayObject.activeSelf);
        seasons.OnClickPlaySeason();
        Assert.Equal(1, PlayerPrefs.GetInt("currentSeasonNumber"));

        var enemy = EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.SimpleEnemy.transform, new Vector3(5, 1, 0), Quaternion.identity).GetComponent<Enemy>();
        enemy.GetDamage();
        Assert.Same(enemy.DeathSprite2, enemy.EnemySprite.sprite);
    }

    [Fact]
    public void ASeasonTrialPlaysJapanOnceThenOffersIt()
    {
        PlayerPrefs.SetInt("firstDeathShowReward", 1);
        // A launch raises timesPlayed by one, as Job01 shows, so this launch counts 30.
        PlayerPrefs.SetInt("timesPlayed", 29);
        Launch();
        Die();
        // The trial plays Japan without saving it as the chosen season.
        Host.Click("TestSeasonLabelController.OnClickTestButton");
        Engine.Step(0.1f);
        Assert.Equal(Seasons.Japan, LevelController.Instance.CurrentSeason);
        Assert.Equal(0, PlayerPrefs.GetInt("currentSeasonNumber"));

        // On the second death the screen offers to buy the season, and the trial flag reads 0.
        Die();
        Assert.True(UI.DeathScreen.GetComponent<DeathScreen>().BuySeasonObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("seasonTest"));
    }

    [Fact]
    public void Job24_TheStoreDeclinesAndOnlyACompletedPurchaseUnlocks()
    {
        Launch();
        var purchaser = Purchaser.Instance;
        // Buying through the store fails here, so nothing is unlocked or owned.
        purchaser.BuyHeadByNumber(5);
        Assert.Contains("OnPurchaseFailed", Output.ToString());
        Assert.False(Game.GetIsSkinUnlocked(5));
        purchaser.BuySeasonByNumber(1);
        Assert.Equal(0, PlayerPrefs.GetInt("haveJapanSeason"));

        // ProcessPurchase is fed a completed product by hand. The purchase type decides whether
        // the id names a head or a season, so head 5 unlocks and shows char_player_6.
        purchaser.CurrentPurchaseType = Purchaser.PurchaseType.Head;
        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("5", "head_6", ProductType.NonConsumable))));
        Assert.True(Game.GetIsSkinUnlocked(5));
        Assert.Equal("char_player_6", Player.Instance.PlayerSkin.sprite.name);

        purchaser.CurrentPurchaseType = Purchaser.PurchaseType.Season;
        // A season purchase sets the owned flag and switches the level to Japan at once.
        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("1_season", "season_japan", ProductType.NonConsumable))));
        Assert.Equal(1, PlayerPrefs.GetInt("haveJapanSeason"));
        Assert.Equal(Seasons.Japan, LevelController.Instance.CurrentSeason);

        // Restoring purchases is unsupported on this platform and only logs that.
        purchaser.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported", Output.ToString());
    }

    [Fact]
    public void Job25_ImprovingTheTowerRaisesABlockAndShowsTheNewPattern()
    {
        // With 500 coins at tower level 0, improving costs 100, leaving 400, and raises both the
        // live and the saved level to 1.
        PlayerPrefs.SetInt("SavedCoinsCount", 500);
        Launch();
        Host.Click("GameController.TryImproveTower");
        var tower = Tower.Instance;
        Assert.Equal((400, 1, 1), (Game.CurrentCoins, tower.TowerLevel, PlayerPrefs.GetInt("TowerLevel")));
        Assert.True(tower.TowerBlocks[0].activeSelf);
        Assert.True(UI.InputController.InputBlocked);
        Assert.NotNull(GameObject.Find("Pattern1(Clone)"));

        // Gravity and speed are zeroed so that after the 2.2 s showcase the position is exactly
        // (2, 2, 0), where the player holds the first block's bonus.
        Player.Instance.GetComponent<Rigidbody2D>().gravityScale = 0;
        Player.Instance.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Engine.Step(2.2f);
        Assert.Equal(new Vector3(2, 2, 0), Player.Instance.transform.position);
        Assert.Equal(tower.TowerBlocks[0].GetComponent<TowelLevel>().bonusForCurrentLevel, Player.Instance.currentBonus);
        // Two more seconds end the showcase: the pattern is removed, input is free, and the camera
        // is wider than 10.
        Engine.Step(2);
        Assert.Null(GameObject.Find("Pattern1(Clone)"));
        Assert.False(UI.InputController.InputBlocked);
        Assert.True(Game.mainCamera.orthographicSize > 10);
    }

    [Fact]
    public void TheTowerIsRefusedWithoutCoinsAndAtItsTop()
    {
        // 99 coins is below the level-0 cost, so nothing changes and a message is logged.
        PlayerPrefs.SetInt("SavedCoinsCount", 99);
        Launch();
        Game.TryImproveTower();
        Assert.Equal((99, 0), (Game.CurrentCoins, Tower.Instance.TowerLevel));
        Assert.Contains("not enough coins", Output.ToString());
        Engine.Quit();

        // At level 5 the tower is at its top: the coins stay, a different message is logged, and
        // the improve button is hidden.
        PlayerPrefs.SetInt("SavedCoinsCount", 9999);
        PlayerPrefs.SetInt("TowerLevel", 5);
        Launch();
        Game.TryImproveTower();
        Assert.Equal((9999, 5), (Game.CurrentCoins, Tower.Instance.TowerLevel));
        Assert.Contains("maximum level reached", Output.ToString());
        Assert.False(UI.ImproveTowerButton.activeSelf);
    }

    [Fact]
    public void TappingATowerLevelGivesItsBonusAndEveryTwentiethTapASpecialHead()
    {
        // At level 3, block index 1 is tapped, and the saved last tower level becomes 2, one above
        // the index.
        PlayerPrefs.SetInt("TowerLevel", 3);
        Launch();
        var level = Tower.Instance.TowerBlocks[1].GetComponent<TowelLevel>();
        var point = ScreenPoint(level.Collider.bounds.center);
        Engine.Tap(point);
        Engine.Step(Engine.FrameTime);
        Assert.Equal(level.bonusForCurrentLevel, Player.Instance.currentBonus);
        Assert.Equal(2, PlayerPrefs.GetInt("lastTowerLevel"));
        Assert.False(UI.InputController.MenuIsOff);

        // Nineteen more taps make twenty in all, which swaps in the first special head.
        for (int i = 0; i < 19; i++)
        {
            Engine.Tap(point);
            Engine.Step(Engine.FrameTime);
        }
        Assert.Same(Player.Instance.HeadSpriteSpecial1, Player.Instance.PlayerSkin.sprite);
    }

    [Fact]
    public void Job26_SettingsShowAndToggleTheirStates()
    {
        Launch();
        // Escape opens the settings. The sprite names show every setting on, and the label reads
        // sign out because the launch signed in.
        Engine.Press(KeyCode.Escape);
        Engine.Step(Engine.FrameTime);
        var settings = UI.SettingsWindow.GetComponent<SettingsWindow>();
        Assert.True(settings.gameObject.activeSelf);
        Assert.Equal(("ui_content_sound", "ui_content_music", "ui_content_blood", "sign out"),
            (settings.SoundSprite.spriteName, settings.MusicSprite.spriteName, settings.BloodSprite.spriteName, settings.SignInLabel.text));

        // Each toggle switches to its off sprite and saves 1 under its key.
        Host.Click("SettingsWindow.OnClickSoundButton");
        Host.Click("SettingsWindow.OnClickMusicButton");
        Host.Click("SettingsWindow.OnClickBloodButton");
        Assert.Equal(("ui_content_sound_off", "ui_content_music_off", "ui_content_blood_off"),
            (settings.SoundSprite1.spriteName, settings.MusicSprite1.spriteName, settings.BloodSprite1.spriteName));
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("SoundSettings"), PlayerPrefs.GetInt("MusicSettings"), PlayerPrefs.GetInt("BloodIsOn")));

        // Here the Play Games screens are only logged.
        Host.Click("SettingsWindow.OnClickAchievementsButton");
        Host.Click("SettingsWindow.OnClickLeaderboardButton");
        Assert.Contains("Play Games: achievements screen", Output.ToString());
        Assert.Contains("Play Games: leaderboard screen", Output.ToString());

        // Turning the screen to portrait switches the window to its vertical layout within one
        // frame.
        Engine.SetScreen(720, 1280);
        Engine.Step(Engine.FrameTime);
        Assert.True(settings.Vertical.activeSelf && !settings.Horizontal.activeSelf);

        // Closing clears the open window, shows the starter menu and unblocks input.
        Host.Click("SettingsWindow.OnCliskCloseWindow");
        Assert.False(settings.gameObject.activeSelf);
        Assert.Equal(WindowType.None, UI.OpenedWindow);
        Assert.True(UI.StarterMenu.activeSelf);
        Assert.False(UI.InputController.InputBlocked);
    }

    [Fact]
    public void ResettingProgressClearsEverything()
    {
        PlayerPrefs.SetInt("SavedCoinsCount", 100);
        PlayerPrefs.SetInt("SavedTopScore", 20);
        Launch();
        // Resetting zeroes coins and top score and relocks skin 0.
        UI.OpenCloseWindow();
        UI.SettingsWindow.GetComponent<SettingsWindow>().OnClickResetProgress();
        Assert.Equal((0, 0), (Game.CurrentCoins, Game.TopScore));
        Assert.Equal(0, PlayerPrefs.GetInt("SkinNumber0"));
    }

    [Fact]
    public void Job27_StepsAndRecordsGoToPlayGamesWhenSignedIn()
    {
        PlayerPrefs.SetInt("firstDeathShowReward", 1);
        Launch();
        // The step tally is cleared so it counts only this test's reports.
        var steps = PlayGamesPlatform.Instance.AchievementSteps;
        steps.Clear();
        var enemy = EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.SimpleEnemy.transform, new Vector3(5, 1, 0), Quaternion.identity).GetComponent<Enemy>();
        // One kill adds one step. The 7 points reported on death go to the leaderboard and also
        // count as 7 steps.
        enemy.GetDamage();
        Assert.Equal(1, steps["achievement_kill_enemies"]);
        Game.AddPoints(7);
        Die();
        Assert.Equal(7, PlayGamesPlatform.Instance.ReportedScores["YOUR_LEADERBOARD_ID"]);
        Assert.Equal(7, steps["achievement_earn_points"]);

        // Once signed out, another kill leaves the tally at 1, and a 9-point run sets the top
        // score without reporting it.
        PlayGamesPlatform.Instance.SignOut();
        enemy = EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.SimpleEnemy.transform, new Vector3(5, 1, 0), Quaternion.identity).GetComponent<Enemy>();
        enemy.GetDamage();
        Assert.Equal(1, steps["achievement_kill_enemies"]);
        PlayGamesPlatform.Instance.ReportedScores.Clear();
        Host.Click("UIController.OnClickRestartLevel");
        Engine.Step(0.1f);
        Game.AddPoints(9);
        Die();
        Assert.Equal(9, Game.TopScore);
        Assert.Empty(PlayGamesPlatform.Instance.ReportedScores);
    }

    [Fact]
    public void Job28_EachEventPlaysItsClipWhileSoundIsOn()
    {
        Launch();
        var sound = SoundController.Instance;
        // Clips are named after their sound type, except for these two.
        var clips = new Dictionary<SoundType, string> { [SoundType.BombExplosion] = "Explosion", [SoundType.RetentionChest] = "RetentionChestCollected" };
        foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
        {
            sound.PlaySound(type);
            Assert.Equal(clips.TryGetValue(type, out var name) ? name : type.ToString(), sound.SoundSource.lastOneShot.name);
        }
        // With sound off, Jump plays nothing new; the last clip stays the one the loop ended on.
        sound.ChangeSoundStatus();
        sound.PlaySound(SoundType.Jump);
        Assert.Equal("NewSkin", sound.SoundSource.lastOneShot.name);

        // Muting music stops it, and unmuting restarts it on the first track.
        sound.ChangeMusicStatus();
        Assert.False(sound.MusicSource.isPlaying);
        sound.ChangeMusicStatus();
        Assert.True(sound.MusicSource.isPlaying);
        Assert.Same(sound.Music[0], sound.MusicSource.clip);
    }

    [Fact]
    public void Job29_EscapeClosesTheOpenWindowOrTogglesTheSettings()
    {
        Launch();
        // With nothing open, Escape opens the settings and a second press closes them. In the
        // gallery, Escape closes the gallery.
        Engine.Press(KeyCode.Escape);
        Engine.Step(Engine.FrameTime);
        Assert.Equal(WindowType.Settings, UI.OpenedWindow);
        Engine.Press(KeyCode.Escape);
        Engine.Step(Engine.FrameTime);
        Assert.False(UI.SettingsWindow.activeSelf);

        OpenGallery();
        Engine.Press(KeyCode.Escape);
        Engine.Step(Engine.FrameTime);
        Assert.False(UI.CharactersGallery.activeSelf);
        Assert.Equal(WindowType.None, UI.OpenedWindow);
    }

    [Fact]
    public void Job30_TheFriendsBoardShowsARowPerEntry()
    {
        Launch();
        var board = UI.FacebookWindow;
        // Builds two entries in the score feed's shape, each a long score and a user with a name
        // and an id. Only user 1 has a picture.
        var picture = new Texture2D(8, 8);
        var scores = new List<object>
        {
            new Dictionary<string, object> { ["score"] = 30L, ["user"] = new Dictionary<string, object> { ["name"] = "Ann Lee", ["id"] = "1" } },
            new Dictionary<string, object> { ["score"] = 12L, ["user"] = new Dictionary<string, object> { ["name"] = "Bo", ["id"] = "2" } },
        };
        board.gameObject.SetActive(true);
        board.Initialize(scores, new Dictionary<string, Texture> { ["1"] = picture });
        Engine.Step(Engine.FrameTime);

        var rows = board.Grid.GetComponentsInChildren<FacebookRatingsWindowElement>();
        // Places follow list order, only the first word of a name is shown, and each row sits
        // lower than the one before it.
        Assert.Equal(new[] { ("1", "Ann", "30"), ("2", "Bo", "12") }, rows.Select(r => (r.PlaceLabel.text, r.NameLabel.text, r.ScoreLabel.text)));
        Assert.Same(picture, rows[0].PictureTexture.mainTexture);
        Assert.True(rows[1].transform.localPosition.y < rows[0].transform.localPosition.y);
        Assert.Equal(WindowType.Facebook, UI.OpenedWindow);

        // Closing removes the rows and hides the board.
        Host.Click("FacebookRatingsWindow.Close");
        Engine.Step(Engine.FrameTime);
        Assert.Empty(board.Grid.GetComponentsInChildren<FacebookRatingsWindowElement>());
        Assert.False(board.gameObject.activeSelf);
    }

    [Fact]
    public void Job32_OrientationSwitchesTheCameraAndTheWindowLayouts()
    {
        // This is a first launch, so the daily window is open for the layout check. Portrait sets
        // camera size 15 and a background 1400 high; landscape sets size 10.
        GameScene.Load();
        Engine.Step(0.1f);
        Engine.SetScreen(720, 1280);
        Engine.Step(0.04f);
        Assert.Equal(15, Game.mainCamera.orthographicSize, 3);
        Assert.True(UI.DailyWindow.Vertical.activeSelf && !UI.DailyWindow.Horizontal.activeSelf);
        Assert.Equal(1400, UI.DailyWindow.BG.height);

        Engine.SetScreen(1280, 720);
        Engine.Step(0.04f);
        Assert.Equal(10, Game.mainCamera.orthographicSize, 3);
        Assert.True(UI.DailyWindow.Horizontal.activeSelf);
    }

    [Fact]
    public void Job34_ParticlesStopOnLowMemoryOrSlowDevices()
    {
        // Each case relaunches with the same preferences. 1024 MB, or 30 fps, stops the blood
        // particles; 2048 MB at 50 fps lets them play. The closing Quit clears the scene for the
        // next case.
        foreach (var (memory, fps, playing) in new[] { (1024, 50, false), (2048, 30, false), (2048, 50, true) })
        {
            SystemInfo.systemMemorySize = memory;
            Engine.FrameTime = 1f / fps;
            Launch();
            // 0.6 s of frames at the chosen frame time run before the blood is spawned.
            Engine.Step(0.6f);
            LevelController.Instance.SpawnBlood(Vector3.zero);
            Engine.Step(Engine.FrameTime);
            Assert.Equal(playing, GameObject.Find("BloodEffect(Clone)").GetComponentInChildren<ParticleSystem>().isPlaying);
            Engine.Quit();
        }
    }

    [Fact]
    public void Job35_EditorToolsRunTheGameCode()
    {
        Launch();
        // CountObjects logs a positive object count.
        Game.CountObjects();
        Assert.Matches("GameObjects [1-9][0-9]*", Output.ToString());
        // This tool adds 50 coins after a second. The tower tool raises the level to 1 and shows
        // pattern 1, as an improvement does.
        Host.Click("SupersonicController.Check");
        Engine.Step(1.1f);
        Assert.Equal(50, Game.CurrentCoins);
        Host.Click("Tower.ImproveLevel");
        Assert.Equal(1, Tower.Instance.TowerLevel);
        Assert.NotNull(GameObject.Find("Pattern1(Clone)"));
    }
}
