/*
 * Checks which offer the death screen shows and what each one does. Each test seeds PlayerPrefs
 * before launching, which decides the offer, and calls Die to open the screen. Buttons are pressed
 * through Host.Click with "Class.Method" names, then time is stepped and the test asserts on
 * panels, coins, score and saved prefs. Helpers come from GameTest.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14 to 17, 19, 22 and 31: the death screen and what it offers.</summary>
public class DeathScreenTests : GameTest
{
    /// <summary>
    /// Inside this class Screen means the death screen component, which hides UnityEngine.Screen.
    /// </summary>
    private static DeathScreen Screen => UI.DeathScreen.GetComponent<DeathScreen>();

    /// <summary>A later game: the first reward was taken, so a death shows the offers.</summary>
    private static void LaunchAfterFirstReward(int timesPlayed = 1)
    {
        // Marking the first reward as taken skips the first-death gift. timesPlayed is seeded as
        // well because several offers depend on it.
        PlayerPrefs.SetInt("firstDeathShowReward", 1);
        PlayerPrefs.SetInt("timesPlayed", timesPlayed);
        Launch();
    }

    [Fact]
    public void Job14_TheFirstDeathOffersTheGiftWithAnArrow()
    {
        Launch();
        Die();
        Assert.True(UI.DeathScreen.activeSelf);
        Assert.True(Screen.RetentionGiftLabel.activeSelf);
        Assert.False(Screen.DeathScreenButtons.activeSelf);
        var arrow = Screen.RetentionArrow.transform;
        Assert.True(arrow.gameObject.activeSelf);
        float y = arrow.localPosition.y;
        Engine.Step(0.3f);
        Assert.NotEqual(y, arrow.localPosition.y);
    }

    [Fact]
    public void LaterDeathsOfferInPriorityOrder()
    {
        (string key, int value, Func<GameObject> shown)[] cases =
        {
            ("choosenHeadName", 5, () => Screen.BuyTestedSkinLabel),
            ("seasonTest", 1, () => Screen.BuySeasonObject),
            ("timesPlayed", 9, () => Screen.TestDriveObject),
            ("timesPlayed", 29, () => Screen.TestSeasonObject),
            ("SavedTopScore", 50, () => Screen.WinCharacterObject),
            ("SavedTopScore", 0, () => Screen.GreatScoreObject),
        };
        // Each case wipes all prefs, sets its single key and plays one death, then quits before
        // the next case. A timesPlayed case passes its own value on so the helper does not
        // overwrite it with 1. The cases run from the highest-priority offer down.
        foreach (var (key, value, shown) in cases)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt(key, value);
            LaunchAfterFirstReward(key == "timesPlayed" ? value : 1);
            Die();
            Assert.True(shown().activeSelf, key + " " + value);
            // Only the win-character and great-score outcomes show the regular buttons alongside
            // the offer.
            Assert.Equal(shown() == Screen.WinCharacterObject || shown() == Screen.GreatScoreObject, Screen.DeathScreenButtons.activeSelf);
            Engine.Quit();
        }
    }

    [Fact]
    public void AContinueIsOfferedFromFortyPointsAndTapsShortenIt()
    {
        LaunchAfterFirstReward();
        Game.AddPoints(40);
        Die();
        var offer = Screen.ContinueGameLabel.GetComponent<ContinueLabelController>();
        Assert.True(offer.gameObject.activeSelf);
        // After 2.7 s the countdown reads 7. Seven taps elsewhere cut it short, which closes the
        // offer, shows the buttons and sets music to 0.6.
        Engine.Step(2.7f);
        Assert.Equal("7", offer.TimerLabel.text);
        for (int i = 0; i < 7; i++) offer.OnClickOtherSpace();
        Assert.False(offer.gameObject.activeSelf);
        Assert.True(Screen.DeathScreenButtons.activeSelf);
        Assert.Equal(0.6f, SoundController.Instance.MusicSource.volume, 3);
    }

    [Fact]
    public void Job15_AWatchedVideoContinuesTheRoundOnTheRespawnPath()
    {
        LaunchAfterFirstReward();
        Game.AddPoints(45);
        Die();
        // Watching the video continues the same round. Within 0.1 s the player is alive with the
        // 45 points kept, the tower is gone, the player is at x = 12, the finger hint is hidden
        // and input is unblocked.
        Host.Click("ContinueLabelController.OnClickWatchAdsButton");
        Engine.Step(0.1f);

        Assert.False(Player.Instance.IsDead);
        Assert.Equal(45, Game.CurrentScore);
        Assert.False(Tower.Instance != null);
        Assert.Equal(12, Player.Instance.transform.position.x);
        Assert.False(LevelController.Instance.LevelFinger.activeSelf);
        Assert.False(UI.InputController.InputBlocked);

        Game.AddPoints(10);
        // A second death in that round offers no continue, and gameAfterRespawn ends at 0.
        Die();
        Assert.False(Screen.ContinueGameLabel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("gameAfterRespawn"));
    }

    [Fact]
    public void Job16_AVideoGivesFiftyCoinsOneByOne()
    {
        LaunchAfterFirstReward();
        Die();
        Assert.True(Screen.WatchAdsObject.activeSelf);
        Host.Click("WatchAdsLabelController.OnClickWatchAdsButton");
        // Video coins arrive one by one: right after the click some but not all of the 50 are
        // counted, and after 1.2 s all 50 are.
        Assert.InRange(Game.CurrentCoins, 1, 49);
        Engine.Step(1.2f);
        Assert.Equal(50, Game.CurrentCoins);

        // 50 + 940 = 990 before the roulette. Its coin reward brings the total to 1040, again paid
        // over 1.2 s, during which the roll button is hidden.
        Game.AddCoins(940);
        UI.OpenRouletteWindow(true);
        Host.Click("NewRoulette.GetCoins");
        var roulette = UI.RouletteWindow.GetComponent<NewRoulette>();
        Assert.False(roulette.RollButtonObject.activeSelf);
        Engine.Step(1.2f);
        Assert.Equal(1040, Game.CurrentCoins);
        Assert.True(roulette.RollButtonObject.activeSelf && !roulette.RollInObject.activeSelf);
    }

    [Fact]
    public void Job17_RestartReloadsTheSceneKeepingCoinsAndTopScore()
    {
        Launch();
        Game.AddCoins(20);
        Game.AddPoints(5);
        var before = Game;
        Host.Click("UIController.OnClickRestartLevel");
        // 0.04 s lets the reload finish, giving a new Game instance. That instance keeps 20 coins
        // and top score 5 but starts the score at 0.
        Engine.Step(0.04f);
        Assert.NotSame(before, Game);
        Assert.Equal((20, 5, 0), (Game.CurrentCoins, Game.TopScore, Game.CurrentScore));
    }

    [Fact]
    public void Job19_TheGiftChestPaysAndSetsTheNextWait()
    {
        Launch();
        Die();
        var label = UI.RetentionGiftLabel;
        Assert.True(label.GetPrizeObject.activeSelf);
        Host.Click("RetentionGiftLabelController.OnCkickGetGift");
        Assert.Equal(WindowType.Retention, UI.OpenedWindow);
        Host.Click("RetentionGiftWindow.OnClickGetGiftButton");
        // 4.5 s lets the gift pay out 75 coins and close its window. The label then waits on a
        // countdown starting at 04: and the timer step saved as "1".
        Engine.Step(4.5f);

        Assert.Equal(75, Game.CurrentCoins);
        Assert.Equal(WindowType.None, UI.OpenedWindow);
        Assert.False(label.GiftWindow.activeSelf);
        Assert.True(label.WaitForPrizeObject.activeSelf);
        Assert.StartsWith("04:", label.TimeTillPrizeLabel.text);
        Assert.Equal("1", PlayerPrefs.GetString("retentionGiftCurrentTimerValue"));
        Assert.True(Screen.DeathScreenButtons.activeSelf);
    }

    [Fact]
    public void TheGiftWaitStaysOnTheLastStepAndAWaitingGiftCannotBeOpened()
    {
        PlayerPrefs.SetString("retentionGiftCurrentTimerValue", "5");
        Launch();
        Die();
        UI.RetentionGiftLabel.OnCkickGetGift();
        UI.RetentionGiftLabel.GiftWindow.GetComponent<RetentionGiftWindow>().OnClickGetGiftButton();
        // A gift opened at step "5" leaves the step at "5". The next opening time is stored as
        // DateTime ticks, about 720 minutes ahead of UtcNow.
        Assert.Equal("5", PlayerPrefs.GetString("retentionGiftCurrentTimerValue"));
        var wait = new DateTime(long.Parse(PlayerPrefs.GetString("retentionGiftTimer"))) - DateTime.UtcNow;
        Assert.InRange(wait.TotalMinutes, 719, 720);

        Engine.Step(4.5f);
        // While that wait runs, asking for the gift again must not open its window.
        UI.RetentionGiftLabel.OnCkickGetGift();
        Assert.False(UI.RetentionGiftLabel.GiftWindow.activeSelf);
    }

    [Fact]
    public void Job22_ATriedHeadIsUsedNextRoundThenOfferedForEightSeconds()
    {
        LaunchAfterFirstReward(9);
        Die();
        Assert.True(Screen.TestDriveObject.activeSelf);
        // The head offered on the second test-drive button is remembered by sprite name so it can
        // be compared in the next round.
        var head = Screen.TestDriveObject.GetComponent<TestDriveLabelController>().TestHead2.spriteName;
        Host.Click("TestDriveLabelController.OnClickButton2");
        Engine.Step(0.1f);
        Assert.Equal(head, Player.Instance.PlayerSkin.sprite.name);

        Die();
        var offer = Screen.BuyTestedSkinLabel.GetComponent<BuyTestedSkinController>();
        Assert.True(offer.gameObject.activeSelf);
        // The next death offers that same head for sale without saving it as chosen. After 9 s the
        // offer has closed and the buttons are shown.
        Assert.Equal(head, offer.TestedHeadSprite.spriteName);
        Assert.Equal(0, PlayerPrefs.GetInt("choosenHeadName"));
        Engine.Step(9);
        Assert.False(offer.gameObject.activeSelf);
        Assert.True(Screen.DeathScreenButtons.activeSelf);
    }

    [Fact]
    public void DecliningATestDriveCountsAGameAndShowsTheButtons()
    {
        LaunchAfterFirstReward(9);
        Die();
        Host.Click("TestDriveLabelController.OnClickOtherPlace");
        // Declining the test drive from a seeded 9 leaves TimesPlayed at 11. It also hides the
        // offer and shows the buttons with the rate-us panel.
        Assert.Equal(11, Game.TimesPlayed);
        Assert.False(Screen.TestDriveObject.activeSelf);
        Assert.True(Screen.DeathScreenButtons.activeSelf);
        Assert.True(Screen.RateUsObject.activeSelf);
    }

    [Fact]
    public void BannersBlinkAgainWhenShownAgain()
    {
        PlayerPrefs.SetInt("SavedTopScore", 50);
        LaunchAfterFirstReward();
        Die();
        Engine.Step(2);
        foreach (var sprite in new[] { Screen.WatchAdsObject.GetComponent<WatchAdsLabelController>().buttonContent,
                     Screen.WinCharacterObject.GetComponent<WinCharacterLabelController>().buttonContent })
        {
            // Toggling the parent off and on must restart the blink, so the colour changes within
            // 0.41 s. Each banner is checked after 2 s of display.
            sprite.transform.parent.gameObject.SetActive(false);
            sprite.transform.parent.gameObject.SetActive(true);
            var color = sprite.color;
            Engine.Step(0.41f);
            Assert.NotEqual(color, sprite.color);
        }
    }

    [Fact]
    public void Job31_TheTopScoreIsSharedWithTheScreenshotTakenAfterTheDeathZoom()
    {
        Launch();
        Game.AddPoints(12);
        Die();
        // The 2.2 s death zoom has to finish before the screenshot is taken. Sharing afterwards
        // must mention the score of 12 with that screenshot.
        Engine.Step(2.2f);
        Assert.Contains("Share: screenshot taken", Output.ToString());
        Host.Click("DeathScreen.OnClickEveryplay");
        Assert.Contains("12!\" with the screenshot", Output.ToString());
    }
}
