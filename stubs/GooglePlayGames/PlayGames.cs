// Stand-in for the Google Play Games plugin (a sign-in service, not rebuilt): a local player who
// signs in on Authenticate and out on SignOut; achievement steps and a signed-in player's scores
// are kept and logged; the achievement and leaderboard screens are only logged.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Play Games: signed in");
            callback(true);
        }
    }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled;

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();
        public readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
        public readonly Dictionary<string, long> ReportedScores = new Dictionary<string, long>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        public void SignOut()
        {
            localUser.authenticated = false;
            Debug.Log("Play Games: signed out");
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            AchievementSteps.TryGetValue(achievementId, out var done);
            AchievementSteps[achievementId] = done + steps;
            Debug.Log("Play Games: achievement " + achievementId + " +" + steps);
            callback?.Invoke(true);
        }

        /// <summary>Taken only from a signed-in player; otherwise the callback gets false.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!localUser.authenticated)
            {
                callback(false);
                return;
            }
            ReportedScores[board] = score;
            Debug.Log("Play Games: score " + score + " to " + board);
            callback(true);
        }

        public void ShowAchievementsUI() => Debug.Log("Play Games: achievements screen");
        public void ShowLeaderboardUI() => Debug.Log("Play Games: leaderboard screen");
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
