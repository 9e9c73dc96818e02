using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in the example's scene with its own PlayerPrefs file; the console is captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Console.SetOut(Output);
        UnityEngine.Random.InitState(7);
        Engine.SetScreen(1280, 720);
        SystemInfo.systemMemorySize = 2048;
        Engine.FrameTime = 0.02f;
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
    }

    public void Dispose()
    {
        Engine.Quit();
        Console.SetOut(console);
        File.Delete(prefsFile);
        Assert.DoesNotContain("Exception: ", Output.ToString());
    }

    /// <summary>A later launch: today's daily bonus is taken and the princess was seen this launch.</summary>
    protected static void Launch()
    {
        PlayerPrefs.SetInt("CurrentDailyBonusDay", 1);
        PlayerPrefs.SetString("PreviousTimeDailyCollected", DateTime.UtcNow.Ticks.ToString());
        PlayerPrefs.SetInt("applicationStart", 1);
        GameScene.Load();
        Engine.Step(0.1f);
    }

    protected static void Tap()
    {
        Engine.Tap();
        Engine.Step(Engine.FrameTime);
    }

    /// <summary>The player falls into the death zone.</summary>
    protected static void Die() =>
        Host.Trigger(Player.Instance.GetComponentInChildren<BonusItem>().gameObject, GameObject.Find("DeathZone"));

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static GameController Game => GameController.Instance;
    protected static UIController UI => UIController.Instance;
}
