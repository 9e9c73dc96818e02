/*
 * Forwards achievement progress and the achievements screen to Google Play Games. Every increment
 * path first checks that the local user is signed in and silently drops the call otherwise, so
 * progress earned while signed out is not queued. The enum overload maps each AchievementType to
 * an array of achievement codes from GameData. It then increments every code in that array by the
 * same step count, so one game event can advance several tiered achievements at once.
 * OpenAchievementUI signs the user in first when needed and shows the screen only if that
 * succeeds.
 */
using GooglePlayGames;
using System;
using UnityEngine;

public enum AchievementType
{
    EarnPoints, EarnCoins, KillEnemies, BombEnemies, BowEnemies, AxeEnemies, SwordEnemies, MapChest, RetentionChest, BuildTower
}

public static class AchievementManager
{
    public static void OpenAchievementUI()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            // Authentication is asynchronous, so the screen opens from the callback, and a failed
            // sign-in leaves nothing shown.
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    PlayGamesPlatform.Instance.ShowAchievementsUI();
                }
            });
        }

    }

    /// <summary>
    /// Increments a single achievement by its raw id; when the user is not signed in, the callback
    /// is never invoked.
    /// </summary>
    public static void IncrementAchievement(string achievementId, int stepsCount, Action<bool> callback = null)
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            return;
        }
        PlayGamesPlatform.Instance.IncrementAchievement(achievementId, stepsCount, callback);
    }


    /// <summary>
    /// stepsCount defaults to 1, as for a single kill; this overload accepts a callback but does
    /// not pass it on.
    /// </summary>
    public static void IncrementAchievement(AchievementType type, int stepsCount = 1, Action<bool> callback = null)
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            return;
        }
        switch (type)
        {
            case AchievementType.EarnPoints:
                _incrementArray(GameData.Instance.Achievements.EarnPoints, stepsCount);
                break;
            case AchievementType.EarnCoins:
                _incrementArray(GameData.Instance.Achievements.EarnCoins, stepsCount);
                break;
            case AchievementType.KillEnemies:
                _incrementArray(GameData.Instance.Achievements.KillEnemies, stepsCount);
                break;
            case AchievementType.BombEnemies:
                _incrementArray(GameData.Instance.Achievements.KillEnemiesBomb, stepsCount);
                break;
            case AchievementType.BowEnemies:
                _incrementArray(GameData.Instance.Achievements.KillEnemiesBow, stepsCount);
                break;
            case AchievementType.AxeEnemies:
                _incrementArray(GameData.Instance.Achievements.KillEnemiesAxe, stepsCount);
                break;
            case AchievementType.SwordEnemies:
                _incrementArray(GameData.Instance.Achievements.KillEnemiesSword, stepsCount);
                break;
            case AchievementType.MapChest:
                _incrementArray(GameData.Instance.Achievements.PickMapChest, stepsCount);
                break;
            case AchievementType.RetentionChest:
                _incrementArray(GameData.Instance.Achievements.GetRetentionChest, stepsCount);
                break;
            case AchievementType.BuildTower:
                _incrementArray(GameData.Instance.Achievements.BuildTower, stepsCount);
                break;
        }
    }

    /// <summary>
    /// Increments each code in order with no callback; an empty array increments nothing.
    /// </summary>
    private static void _incrementArray(string[] achievementCodes, int stepsCount)
    {
        foreach (var code in achievementCodes)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(code, stepsCount, null);
        }

    }

}
