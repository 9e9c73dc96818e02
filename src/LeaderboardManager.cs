/*
 * Reports scores to a Google Play Games leaderboard and opens the leaderboard screen, signing the
 * user in first when needed.
 */
using GooglePlayGames;
using UnityEngine;

public static class LeaderboardManager
{
    public static void TrackScore(int score)
    {
        // Only a successful report is logged; a failed one is dropped without retry.
        PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) =>
        {
            if (success)
            {
                Debug.Log("Sucess");
            }
        });
    }

    public static void ShowLeaderboard()
    {

        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            // The screen opens from the sign-in callback, and only after a successful sign-in.
            PlayGamesPlatform.Instance.localUser.Authenticate((bool sucess) =>
            {
                if (sucess)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI();
                }
            });
        }
    }
}
