/*
 * Drives the settings window, which has a horizontal and a vertical layout, each with its own
 * sound, music, blood and sign-in widgets; every change is written to both copies so the layouts
 * agree. Initialize picks the layout from the screen shape, registers the window with UIController
 * and fills the widgets from SoundController, LevelController and SocialManager, and Update swaps
 * layouts when the screen turns. The buttons toggle settings, open achievements or leaderboards,
 * or wipe progress.
 */
using UnityEngine;

public class SettingsWindow : MonoBehaviour {

    private const string SOUND_ON_NAME = "ui_content_sound";
    private const string SOUND_OFF_NAME = "ui_content_sound_off";
    private const string MUSIC_ON_NAME = "ui_content_music";
    private const string MUSIC_OFF_NAME = "ui_content_music_off";
    private const string BLOOD_ON_NAME = "ui_content_blood";
    private const string BLOOD_OFF_NAME = "ui_content_blood_off";
    private const string GPGS_OFF = "sign in";
    private const string GPGS_ON = "sign out";

    public GameObject Horizontal;
    public GameObject Vertical;

    public UISprite SoundSprite;
    public UISprite SoundSprite1;

    public UISprite MusicSprite;
    public UISprite MusicSprite1;

    public UISprite BloodSprite;
    public UISprite BloodSprite1;

    public UILabel SignInLabel;
    public UILabel SignInLabel1;

    /// <summary>
    /// Tracks the active layout so Update only switches on a real orientation change.
    /// </summary>
    private bool orientationIsHorizontal;

    public GameObject GCVertical;
    public GameObject GCHorizontal;

    public GameObject GPGSVertical;
    public GameObject GPGSHorizontal;

    public void Initialize() {
        UIController.Instance.SetOpenedWindowType(WindowType.Settings);
        // A square screen counts as vertical here.
        orientationIsHorizontal = Screen.width > Screen.height;
        if (orientationIsHorizontal) {
            Horizontal.SetActive(true);
            Vertical.SetActive(false);
        }
        else {
            Vertical.SetActive(true);
            Horizontal.SetActive(false);
        }

        SoundSprite.spriteName = SoundController.Instance.SoundIsOn ? SOUND_ON_NAME : SOUND_OFF_NAME;
        SoundSprite1.spriteName = SoundController.Instance.SoundIsOn ? SOUND_ON_NAME : SOUND_OFF_NAME;

        MusicSprite.spriteName = SoundController.Instance.MusicIsOn ? MUSIC_ON_NAME : MUSIC_OFF_NAME;
        MusicSprite1.spriteName = SoundController.Instance.MusicIsOn ? MUSIC_ON_NAME : MUSIC_OFF_NAME;

        BloodSprite.spriteName = LevelController.Instance.BloodIsOn ? BLOOD_ON_NAME : BLOOD_OFF_NAME;
        BloodSprite1.spriteName = LevelController.Instance.BloodIsOn ? BLOOD_ON_NAME : BLOOD_OFF_NAME;

        UpdateLabels();

        // The GC objects are always hidden and the GPGS ones always shown.
        GCVertical.SetActive(false);
        GCHorizontal.SetActive(false);

        GPGSVertical.SetActive(true);
        GPGSHorizontal.SetActive(true);
    }

    public void UpdateLabels() {
        // Reads SocialManager.IsAuthenticated on each call, so calling it again after a sign-in or
        // sign-out refreshes both labels.
        SignInLabel.text = SocialManager.IsAuthenticated ? GPGS_ON : GPGS_OFF;
        SignInLabel1.text = SocialManager.IsAuthenticated ? GPGS_ON : GPGS_OFF;
    }

    /// <summary>
    /// Unlike UpdateLabels, these set the labels without reading SocialManager.
    /// </summary>
    private void _setAuthenticated() {
        SignInLabel.text = GPGS_ON;
        SignInLabel1.text = GPGS_ON;
    }

    private void _setNotAuthenticated() {
        SignInLabel.text = GPGS_OFF;
        SignInLabel1.text = GPGS_OFF;
    }

    public void OnCliskCloseWindow() {
        // The opened window type is cleared before the window closes.
        UIController.Instance.SetOpenedWindowTypeToNone();
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        UIController.Instance.CloseSettingsWindow();
    }

    public void OnClickSoundButton() {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        // The click sound plays before the status changes, and the sprites are read back from
        // SoundController instead of flipped locally, so they follow whatever state
        // ChangeSoundStatus leaves.
        SoundController.Instance.ChangeSoundStatus();
        SoundSprite.spriteName = SoundController.Instance.SoundIsOn ? SOUND_ON_NAME : SOUND_OFF_NAME;
        SoundSprite1.spriteName = SoundController.Instance.SoundIsOn ? SOUND_ON_NAME : SOUND_OFF_NAME;
    }

    public void OnClickMusicButton() {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        SoundController.Instance.ChangeMusicStatus();
        MusicSprite.spriteName = SoundController.Instance.MusicIsOn ? MUSIC_ON_NAME : MUSIC_OFF_NAME;
        MusicSprite1.spriteName = SoundController.Instance.MusicIsOn ? MUSIC_ON_NAME : MUSIC_OFF_NAME;
    }

    public void OnClickBloodButton() {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        LevelController.Instance.ChangeBloodState();
        BloodSprite.spriteName = LevelController.Instance.BloodIsOn ? BLOOD_ON_NAME : BLOOD_OFF_NAME;
        BloodSprite1.spriteName = LevelController.Instance.BloodIsOn ? BLOOD_ON_NAME : BLOOD_OFF_NAME;
    }

    public void OnClickResetProgress() {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        // Spends the whole current coin count, resets the top score, then deletes every
        // PlayerPrefs key, including the japan season flag kept by SeasonsGallery.
        GameController.Instance.SpendSomeCoins(GameController.Instance.CurrentCoins);
        GameController.Instance.ResetTopScore();
        PlayerPrefs.DeleteAll();
    }

    public void OnClickLoclizationButton() {
    }

    public void OnClickAchievementsButton() {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        AchievementManager.OpenAchievementUI();
    }

    public void OnClickLeaderboardButton() {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        LeaderboardManager.ShowLeaderboard();
    }


    void Update() {
        // When width equals height neither branch runs and the current layout stays, while
        // Initialize would pick vertical for the same screen.
        if (Screen.width > Screen.height) {
            if (orientationIsHorizontal) {
                return;
            }
            Horizontal.SetActive(true);
            Vertical.SetActive(false);
            orientationIsHorizontal = true;
        }
        else if (Screen.height > Screen.width) {
            if (!orientationIsHorizontal) {
                return;
            }
            Vertical.SetActive(true);
            Horizontal.SetActive(false);
            orientationIsHorizontal = false;
        }
    }


}
