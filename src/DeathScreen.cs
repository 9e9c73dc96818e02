/*
 * Decides what appears after a death. Initialize handles the first-ever death reward and an
 * optional continue offer, and otherwise calls ShowClassicalDeathMenu. That method checks its
 * cases in priority order: buying a just-tested head, buying a tested season, a test drive every
 * tenth play, and finally the full menu with buttons, ads, retention gift and score or rate-us
 * banners. The continue, tested-skin and season panels call ShowClassicalDeathMenu again when they
 * close. By then the tested-head and season prefs have been cleared, so those checks fall through.
 * Banners open with sizeController's horizontal stretch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeathScreen : MonoBehaviour {

    public GameObject FacebookGetCoins;

    public GameObject RetentionGiftLabel;

    public GameObject WatchAdsObject;

    public GameObject BuyPrizeObject;

    public GameObject WinCharacterObject;
    public GameObject GreatScoreObject;
    public GameObject RateUsObject;

    const string CHOOSEN_TEST_HEAD_NUMBER = "choosenHeadName";
    const string SEASON_TESTING_NOW = "seasonTest";

    public Texture2D ThumbnailTexture;

    public GameObject DeathScreenButtons;

    public UITexture Snapshot;

    public GameObject RetentionArrow;
    public GameObject ContinueGameLabel;
    public GameObject BuyTestedSkinLabel;

    const string FIRST_DEATH_SHOW_REWARD = "firstDeathShowReward";
    const string FACEBOOK_CONNECTED_ONCE = "facebookConnectedOnce";
    const string GAME_AFTER_RESPAWN = "gameAfterRespawn";
    const string PLAYER_DEATHS_VALUE = "PlayerDied";

    public GameObject GetPrizeButton;

    const string HAVE_JAPAN_SEASON_STRING = "haveJapanSeason";

    public GameObject TestDriveObject;
    public GameObject TestSeasonObject;
    public GameObject BuySeasonObject;

    public void Initialize(bool fromTutorial = false) {
        DeathScreenButtons.SetActive(false);
        // While this pref is 0, a death shows only the retention gift and arrow, with the menu
        // buttons hidden.
        if (PlayerPrefs.GetInt(FIRST_DEATH_SHOW_REWARD, 0) == 0) {
            _showRetentionGiftLabel();
            _showRetentionArrow();
        }
        else {
            RetentionArrow.SetActive(false);
            // The continue offer needs a non-tutorial death, a respawn flag of 0 and a score of at
            // least 40; for example, a score of 39 goes straight to the menu.
            if (!fromTutorial && PlayerPrefs.GetInt(GAME_AFTER_RESPAWN, 0) == 0 && GameController.Instance.CurrentScore >= 40) {
                ContinueGameLabel.GetComponent<ContinueLabelController>().Initialize();
            }
            else {
                // A flag of 1 skips the offer once and is cleared here, so a later death can offer
                // it again.
                if (PlayerPrefs.GetInt(GAME_AFTER_RESPAWN, 0) == 1) {
                    PlayerPrefs.SetInt(GAME_AFTER_RESPAWN, 0);
                }
                ShowClassicalDeathMenu();
            }
            
        }
    }

    public void ShowClassicalDeathMenu() {
        // A non-zero number names the head being tested. If that head is already unlocked the pref
        // is just cleared; otherwise the buy offer takes over.
        if (PlayerPrefs.GetInt(CHOOSEN_TEST_HEAD_NUMBER, 0) != 0) {
            if (GameController.Instance.GetIsSkinUnlocked(PlayerPrefs.GetInt(CHOOSEN_TEST_HEAD_NUMBER))) {
                PlayerPrefs.SetInt(CHOOSEN_TEST_HEAD_NUMBER, 0);
            }
            else {
                _showBuyTestedSkin();
                return;
            }
        }
        if (PlayerPrefs.GetInt(SEASON_TESTING_NOW, 0) == 1) {
            _showBuyTestedSeason();
            return;
        }
        // True at 10, 20, 30 plays and so on; the test drive replaces the menu, so the buttons
        // stay hidden.
        if (GameController.Instance.TimesPlayed % 10 == 0) {
            _showTestDriveLabel();
            DeathScreenButtons.SetActive(false);
            SoundController.Instance.LowerMusicVolume();
            return;
        }
        DeathScreenButtons.SetActive(true);
        _showAdsLabel();
        _showRetentionGiftLabel();
        _characterOrScore();
        _showSnapshot();
        SoundController.Instance.LowerMusicVolume();
    }

    void _showBuyTestedSkin() {
        BuyTestedSkinLabel.GetComponent<BuyTestedSkinController>().Initialize();
        // Cleared after Initialize, which reads the number first; this also keeps the panel's own
        // return to ShowClassicalDeathMenu from reopening it.
        PlayerPrefs.SetInt(CHOOSEN_TEST_HEAD_NUMBER, 0);
    }

    IEnumerator sizeController(GameObject obj, bool showAds = false) {
        float length = 0.1f;
        float time = 0.0f;
        float step = 0.01f;
        // A length of 0.1 over 0.01 s steps gives a sizeStep of 0.1, so about ten steps widen the
        // object from 0 to 1 before the snap to full size.
        float sizeStep = 1f * (step / length);

        obj.transform.localScale = new Vector3(0, 1, 1);

        while (time < length) {            
            obj.transform.localScale += new Vector3(sizeStep, 0, 0);
            yield return new WaitForSeconds(step);
            time += step;
        }
        obj.transform.localScale = Vector3.one;

        if (showAds) {
            StartCoroutine(waitAndShowAds());
        }
        yield break;        
    }

    IEnumerator waitAndShowAds() {
        yield return new WaitForSeconds(0.1f);
   }
    

    void _showAdsLabel() {
        // Achievements receive this session's coins only when the full menu is shown.
        AchievementManager.IncrementAchievement(AchievementType.EarnCoins, GameController.Instance.CoinsThisSession);
        WatchAdsObject.SetActive(true);
        WatchAdsObject.GetComponent<WatchAdsLabelController>().Initialize();
        StartCoroutine(sizeController(WatchAdsObject, true));
    }

    void _showRetentionGiftLabel() {
        RetentionGiftLabel.SetActive(true);
        RetentionGiftLabel.GetComponent<RetentionGiftLabelController>().Initialize();
        StartCoroutine(sizeController(RetentionGiftLabel));
    }

    void _showWinCharacterLabel() {
        GreatScoreObject.SetActive(false);
        WinCharacterObject.SetActive(true);
        // The win-character controller is optional; the banner still opens without it.
        if (WinCharacterObject.GetComponent<WinCharacterLabelController>() != null) {
            WinCharacterObject.GetComponent<WinCharacterLabelController>().Initialize();
        }
        StartCoroutine(sizeController(WinCharacterObject));
    }

    void _showGreatScoreLabel() {
        WinCharacterObject.SetActive(false);
        GreatScoreObject.SetActive(true);
        GreatScoreObject.GetComponent<GreatScoreLabelController>().Initialize();
        StartCoroutine(sizeController(GreatScoreObject));
    }

    void _showRateUsLabel() {
        WinCharacterObject.SetActive(false);
        GreatScoreObject.SetActive(false);
        RateUsObject.SetActive(true);
        RateUsObject.GetComponent<RateUsLabelController>().Initialize();
        StartCoroutine(sizeController(RateUsObject));
    }

    void _characterOrScore() {
        AchievementManager.IncrementAchievement(AchievementType.EarnPoints, GameController.Instance.CurrentScore);
        // The tenth round offers the test drive first, and declining it counts a play; on that
        // eleventh count the rate-us banner replaces the score banners.
        if (GameController.Instance.TimesPlayed == 11) {
            _showRateUsLabel();
            return;
        }
            // With a top score of 50, a score of 45 shows the great-score banner and a score of 30
            // shows the win-character banner.
            int currentPoints = GameController.Instance.CurrentScore;
            int topPoints = GameController.Instance.TopScore;
            if (topPoints - currentPoints < 10) {
                _showGreatScoreLabel();
                if (topPoints == currentPoints) {
                }
            }
            else {
                _showWinCharacterLabel();
            }
    }

    public void SetSnapshot(Texture2D texture) {
		Snapshot.mainTexture = texture;
	}

    void _showSnapshot() {
    }

    public void OnClickEveryplay() {
        // Ignored while any other window is open.
        if (UIController.Instance.OpenedWindow != WindowType.None) {
            return;
        }
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        StaticNativeShare.ShareScreenshotWithText("My top Score in Hoppy Hero is " + GameController.Instance.TopScore + "!");
    }

    void _showRetentionArrow() {
        RetentionArrow.SetActive(true);
        // Passes two points, 250 and 180 units below the prize button, in its local space.
        UIController.Instance.MoveObjectCustomDirections(
            RetentionArrow, 
            GetPrizeButton.transform.localPosition - new Vector3(0f, 250f, 0f),
            GetPrizeButton.transform.localPosition - new Vector3(0f, 180f, 0f)
            );
    }

    void _showTestDriveLabel() {
        // On every thirtieth play, while the haveJapanSeason pref is 0, the season test replaces
        // the test drive; for example, play 30 shows it and play 20 does not.
        if (GameController.Instance.TimesPlayed % 30 == 0 && PlayerPrefs.GetInt(HAVE_JAPAN_SEASON_STRING, 0) == 0) {
            TestSeasonObject.SetActive(true);
            TestSeasonObject.GetComponent<TestSeasonLabelController>().Initialize();
            StartCoroutine(sizeController(TestSeasonObject));            
            return;
        }
        TestDriveObject.SetActive(true);
        TestDriveObject.GetComponent<TestDriveLabelController>().Initialize();
        StartCoroutine(sizeController(TestDriveObject));
    }

    void _showBuyTestedSeason() {
        BuySeasonObject.SetActive(true);
        BuySeasonObject.GetComponent<BuySeasonLabelController>().Initialize();
        StartCoroutine(sizeController(BuySeasonObject));
    }
}
