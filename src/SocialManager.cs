/*
 * Sets up Google Play Games with a default client configuration when constructed, and toggles
 * sign-in: a signed-in user is signed out, and otherwise authentication starts. Both paths end by
 * refreshing the settings window labels so they show the new state.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class SocialManager
{
    public SocialManager()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
    }

    public static bool IsAuthenticated => PlayGamesPlatform.Instance.localUser.authenticated;

    public void LoginGoogle()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Labels refresh right after sign-out, whereas sign-in refreshes them from the
            // callback.
            PlayGamesPlatform.Instance.SignOut();
            UIController.Instance.SettingsWindow.GetComponent<SettingsWindow>().UpdateLabels();
            Debug.LogWarning("authenticated, signing out");
        }
        else
        {
            PlayGamesPlatform.Instance.localUser.Authenticate(AuthenticationCallback);
        }
    }

    public void AuthenticationCallback(bool success)
    {
        if (success)
        {
            Debug.Log("SUCCESSFULL AUTHENTICATION");
        }
        else
        {
            Debug.LogError("AUTHENTICATION IS NOT SUCCESSFULL");
        }
        UIController.Instance.SettingsWindow.GetComponent<SettingsWindow>().UpdateLabels();
    }
}
