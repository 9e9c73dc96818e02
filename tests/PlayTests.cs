/*
 * Covers a session from load to the first hops: restoring saved progress, Play Games sign-in, the
 * princess greeting at the start of a launch, taps that spend power, landings, side hits and the
 * camera. Each test seeds PlayerPrefs, launches through the base class and steps the engine in
 * fixed slices before asserting.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 4: a session starts, the greeting island, hops and landings.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void Job01_SessionStartsFromSavedProgress()
    {
        // Seeded progress is read at load. timesPlayed 3 becomes 4, skin 0 is unlocked by default,
        // and last skin 5 shows char_player_6 with trail 5.
        PlayerPrefs.SetInt("SavedCoinsCount", 500);
        PlayerPrefs.SetInt("SavedTopScore", 40);
        PlayerPrefs.SetInt("TowerLevel", 2);
        PlayerPrefs.SetInt("currentSeasonNumber", 1);
        PlayerPrefs.SetInt("timesPlayed", 3);
        PlayerPrefs.SetInt("SkinNumber5", 1);
        PlayerPrefs.SetInt("lastSkin", 5);
        Launch();

        Assert.Equal((500, 40, 0), (Game.CurrentCoins, Game.TopScore, Game.CurrentScore));
        Assert.Equal(("500", "40", "0"), (UI.CoinsLabel.text, UI.TopScoreLabel.text, UI.ScoreLabel.text));
        Assert.Equal(2, Tower.Instance.TowerLevel);
        // At tower level 2 the next improvement shows a price of 600.
        Assert.Equal("600", UI.ImproveTowerText.GetComponent<UILabel>().text);
        Assert.Equal(Seasons.Japan, LevelController.Instance.CurrentSeason);
        Assert.True(Game.GetIsSkinUnlocked(0));
        Assert.Equal(4, Game.TimesPlayed);
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
        Assert.Equal("char_player_6", Player.Instance.PlayerSkin.sprite.name);
        Assert.True(Player.Instance.trails[5].activeSelf);
    }

    [Fact]
    public void GoogleSignInIsTriedOncePerInstall()
    {
        Launch();
        // After signing out, a relaunch does not sign in again.
        PlayGamesPlatform.Instance.SignOut();
        Engine.Quit();
        Launch();
        Assert.False(PlayGamesPlatform.Instance.localUser.authenticated);
    }

    [Fact]
    public void Job02_GreetingIslandOnTheFirstInputFrameOfALaunch()
    {
        // The daily bonus is marked as taken but applicationStart is left unset, so this load
        // shows the greeting island.
        PlayerPrefs.SetInt("CurrentDailyBonusDay", 1);
        PlayerPrefs.SetString("PreviousTimeDailyCollected", DateTime.UtcNow.Ticks.ToString());
        GameScene.Load();
        var camera = CameraContoller.Instance.transform;
        float start = camera.position.x;
        Engine.Step(0.5f);

        Assert.NotNull(GameObject.Find("PrincessIsland(Clone)"));
        // The camera runs more than 50 units ahead to the island, while the menu is hidden and
        // input is blocked.
        Assert.True(camera.position.x > start + 50);
        Assert.True(UI.InputController.InputBlocked);
        Assert.False(UI.StarterMenu.activeSelf);
        var princess = Find<Princess>().GetComponent<Rigidbody2D>();
        // Each landing on the island with direction (0, 1) sets the princess's upward speed to 5.
        for (int i = 0; i < 2; i++)
        {
            princess.velocity = Vector2.zero;
            Host.Collide(princess.gameObject, GameObject.Find("PrincessIsland(Clone)"), 0, 1);
            Assert.Equal(5, princess.velocity.y);
            Engine.Step(0.1f);
        }
        Tap();
        Assert.False(UI.InputController.MenuIsOff);

        // After four seconds the island is gone, and the camera is back at or before its start
        // with the menu open.
        Engine.Step(4);
        Assert.Null(GameObject.Find("PrincessIsland(Clone)"));
        Assert.True(camera.position.x <= start);
        Assert.False(UI.InputController.InputBlocked);
        Assert.True(UI.StarterMenu.activeSelf);
    }

    [Fact]
    public void Job03_TapsHopForwardForPointsWhilePowerLasts()
    {
        Launch();
        var body = Player.Instance.GetComponent<Rigidbody2D>();
        // The first tap hides the menu and moves the player forward, and the logo is pushed along
        // after it.
        Tap();
        Assert.True(UI.InputController.MenuIsOff);
        Assert.False(UI.StarterMenu.activeSelf);
        Assert.True(body.velocity.x > 0);
        Engine.Step(0.1f);
        Assert.True(Game.Logo.GetComponent<Rigidbody2D>().velocity.x > 0);

        // Each hop scores once 0.6 s have passed, so three hops give 3.
        Engine.Step(0.6f);
        Assert.Equal(1, Game.CurrentScore);
        Tap();
        Engine.Step(0.6f);
        Tap();
        Engine.Step(0.6f);
        Assert.Equal(3, Game.CurrentScore);

        // Power lasts three moves, so the fourth tap is refused, with no forward speed and no
        // point.
        Tap();
        Assert.Equal(0, body.velocity.x);
        Engine.Step(0.6f);
        Assert.Equal(3, Game.CurrentScore);
    }

    [Fact]
    public void Job04_LandingRefillsPowerAndBounces()
    {
        Launch();
        var body = Player.Instance.GetComponent<Rigidbody2D>();
        for (int i = 0; i < 3; i++)
        {
            Tap();
            Engine.Step(0.6f);
        }

        // Landing on the start island squashes the skin and bounces the player upward. The
        // refilled power allows another hop.
        Host.Collide(Player.Instance.gameObject, GameObject.Find("IslandStart"), 0, 1);
        Engine.Step(0.06f);
        Assert.True(Player.Instance.PlayerSkin.transform.localScale.y < 1);
        float fall = body.velocity.y;
        Engine.Step(0.1f);
        Assert.True(body.velocity.y > fall);

        Tap();
        Assert.True(body.velocity.x > 0);
    }

    [Fact]
    public void SideHitWhileMovingPopsThePlayerUp()
    {
        Launch();
        var body = Player.Instance.GetComponent<Rigidbody2D>();
        Tap();
        float before = body.velocity.y;
        // A side hit while moving adds JumpForce to the vertical speed: for example, 2 + 8 = 10.
        Host.Collide(Player.Instance.gameObject, GameObject.Find("IslandStart"), -1, 0);
        Assert.Equal(before + GameData.Instance.Player.JumpForce, body.velocity.y, 3);
    }

    [Fact]
    public void TheCameraResizesOnTheFirstMoveAndFollowsDownFromItsDeadZone()
    {
        PlayerPrefs.SetInt("TowerLevel", 2);
        Launch();
        var camera = CameraContoller.Instance;
        // Tower level 2 widens the starting view to 12, and the first move returns it to 10.
        Assert.Equal(12, Game.mainCamera.orthographicSize, 3);
        Tap();
        Engine.Step(0.6f);
        Assert.Equal(10, Game.mainCamera.orthographicSize, 1);

        // The player is put 0.1 below the dead zone's lower edge, so the camera follows down
        // slowly, at a speed between -1 and 0.
        float edge = camera.transform.position.y - GameData.Instance.Camera.HeighDeltaTop - 0.9f;
        Player.Instance.transform.position = new Vector3(Player.Instance.transform.position.x, edge - 0.1f, 0);
        Engine.Step(Engine.FrameTime);
        Assert.InRange(camera.VerticalSpeed, -1, 0);

        float y = camera.transform.position.y;
        // A forced move down carries the camera more than 3 units in 0.35 s.
        camera.MoveDownwards(0.3f);
        Engine.Step(0.35f);
        Assert.True(camera.transform.position.y < y - 3);
    }

    [Fact]
    public void AMoveThatWouldLeaveNoPowerIsRefused()
    {
        Launch();
        // At 50 power per move, Initialize refills the power so that one move fits, but a second
        // would leave none.
        GameData.Instance.Player.PowerCostPerOneMove = 50;
        Player.Instance.Initialize();
        Tap();
        Assert.True(Player.Instance.GetComponent<Rigidbody2D>().velocity.x > 0);
        Engine.Step(0.6f);
        Tap();
        Assert.Equal(0, Player.Instance.GetComponent<Rigidbody2D>().velocity.x);
    }
}
