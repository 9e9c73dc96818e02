/*
 * Shows rewarded video ads through the CyreLor ads manager and pays out when an ad completes.
 * Before each ad it remembers whether the video is for a respawn, along with the current screen
 * orientation. A completed respawn video stores the score and a respawn flag in PlayerPrefs and
 * restarts the level. Any other completed video drips in the coin reward, restores screen
 * orientation and re-enables the tower button, and the flag is cleared after each completed video.
 */
using System.Collections;
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

public class SupersonicController : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        _initialize();
        _subscription();
    }

    private void _initialize()
    {
    }

    private void OnApplicationPause(bool isPaused)
    {
    }

    private void OnDestroy()
    {
        _desubscription();
    }

    private void _desubscription()
    {
    }

    private void _subscription()
    {
    }

    /// <summary>
    /// Keys written before the restart so that the score can be carried over.
    /// </summary>
    private const string GAME_AFTER_RESPAWN = "gameAfterRespawn";
    private const string PREVIOUS_GAME_POINTS = "previousGamePints";
    private bool videoForRespawn;
    [SerializeField] private int adsRewardAmount = 50;
    ScreenOrientation orientationBeforeAds = ScreenOrientation.AutoRotation;

    public void ShowRewardedVideo(bool forRespawn = false)
    {
        Debug.LogError("log before showing add");
        videoForRespawn = forRespawn;
        orientationBeforeAds = Screen.orientation;
        CyreLor.StaticType.AdsManager.Instance<IADS>().ShowAds("rewardedVideo", OnVideoComplete);
    }

    public void OnVideoComplete(bool result)
    {
        // A failed or skipped ad pays nothing and leaves videoForRespawn as set until the next
        // ShowRewardedVideo overwrites it.
        if (!result)
        {
            return;
        }

        if (videoForRespawn)
        {
            PlayerPrefs.SetInt(PREVIOUS_GAME_POINTS, GameController.Instance.CurrentScore);
            PlayerPrefs.SetInt(GAME_AFTER_RESPAWN, 1);
            UIController.Instance.OnClickRestartLevel();
        }
        else
        {
            // Coins arrive one at a time over the coroutine, so the total keeps rising after this
            // method returns; the roulette's labels are refreshed once the last has arrived.
            StartCoroutine(coinsGiver(adsRewardAmount));

            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.orientation = orientationBeforeAds;
            // someone's magic to fix orientation problem with asd's , dont touch me
            Screen.orientation = ScreenOrientation.AutoRotation;
            // The tower button shows the upgrade cost for the saved tower level; an unsaved level
            // reads as 0, which selects the first price.
            UIController.Instance.SetTowerButton(true, GameData.Instance.Tower.TowerImprovementsCost[PlayerPrefs.GetInt("TowerLevel")]);
        }
        videoForRespawn = false;
    }

    public void onRewardedVideoLoaded(bool isPrecache)
    {
        print("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        print("Video failed");
    }

    public void onRewardedVideoShown()
    {
        print("Video shown");
    }

    public void onRewardedVideoClosed(bool finished)
    {
        print("Video closed");
    }

    public void onRewardedVideoFinished(double amount, string name)
    {

    }

    public void onRewardedVideoExpired()
    {
        print("Video expired");
    }


    /// <summary>
    /// Editor context-menu entry that runs the same 50-coin payout without an ad.
    /// </summary>
    [ContextMenu(" CHRCK!")]
    public void Check()
    {
        StartCoroutine(coinsGiver(50));
    }

    /// <summary>
    /// Adds one coin every 0.01 seconds, so the default 50 coins arrive over about half a second;
    /// an amount of 0 adds nothing but still refreshes an open roulette.
    /// </summary>
    IEnumerator coinsGiver(int amount)
    {
        int current = 0;
        while (current < amount)
        {
            current++;
            GameController.Instance.AddCoins(1, false, false);
            yield return new WaitForSeconds(0.01f);
        }
        if (GameController.Instance.uiController.RouletteWindow.activeSelf)
        {
            GameController.Instance.uiController.RouletteWindow.GetComponent<NewRoulette>().UpdateLabels();
        }
    }

    private void VideoEndEvent()
    {
    }

    public void ShowInterstitial()
    {
    }

    private void InterstitialAdClosedEvent()
    {
    }

    private void InterstitialShowSuccessEvent()
    {
    }
}
