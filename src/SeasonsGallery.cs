/*
 * Lets the player switch the level season between classic and japan, previewing each choice and
 * showing a play button, or a buy button when japan is not owned. Japan ownership is a PlayerPrefs
 * flag equal to 1, set by the purchase callback; playing or a successful purchase changes the
 * season and closes the window, restoring the starter menu, input and level prompts.
 */
using UnityEngine;

public class SeasonsGallery : MonoBehaviour {

    private const string HAVE_JAPAN_SEASON_STRING = "haveJapanSeason";

    private Seasons ChoosenSeason;

    public GameObject PlayObject;
    public GameObject BuyObject;

    public UILabel CurrentSeasonLabel;

    public void OnClickNextSeason() {
        // Only Classic and Japan swap; any other season leaves the choice unchanged.
        if(ChoosenSeason == Seasons.Classic) {
            OnClickJapan();
        }
        else if(ChoosenSeason == Seasons.Japan) {
            OnClickClassic();
        }
    }

    public void Init() {
        ChoosenSeason = LevelController.Instance.CurrentSeason;
        if(ChoosenSeason == Seasons.Classic) {
            CurrentSeasonLabel.text = "classic";
        }
        else if(ChoosenSeason == Seasons.Japan) {
            CurrentSeasonLabel.text = "japan";
        }

        // Init always shows play and does not call SetSeasonPreview.
        _setPlay();
    }

    public void OnClickClassic() {
        ChoosenSeason = Seasons.Classic;
        LevelController.Instance.SetSeasonPreview(ChoosenSeason);
        CurrentSeasonLabel.text = "classic";
        _setPlay();

    }

    public void OnClickJapan() {
        ChoosenSeason = Seasons.Japan;
        LevelController.Instance.SetSeasonPreview(ChoosenSeason);
        CurrentSeasonLabel.text = "japan";

        if (_haveSeason(HAVE_JAPAN_SEASON_STRING)) {
            _setPlay();
        }
        else {
            _setBuy();
        }
    }

    public void OnClickPlaySeason() {
        LevelController.Instance.ChangeSeason(ChoosenSeason);
        _close();

    }

    public void OnClickBuySeason() {
        // The season is passed as its int value; OnSeasonPurchaseSuccessfull acts on the number it
        // gets back.
        GameController.Instance.Purchaser.BuySeasonByNumber((int)ChoosenSeason);
    }

    private void _setPlay() {
        PlayObject.SetActive(true);
        BuyObject.SetActive(false);
    }

    private void _setBuy() {
        PlayObject.SetActive(false);
        BuyObject.SetActive(true);
    }

    private bool _haveSeason(string seasonPrefs) {
        // A missing key reads as 0, so the season counts as not owned.
        return PlayerPrefs.GetInt(seasonPrefs, 0) == 1;
    }

    private void _close() {
        gameObject.SetActive(false);
        UIController.Instance.StarterMenu.SetActive(true);
        UIController.Instance.InputController.InputBlocked = false;
        LevelController.Instance.LevelFinger.SetActive(true);
        LevelController.Instance.LevelText.SetActive(true);
    }

    public void OnSeasonPurchaseSuccessfull(int seasonNumber) {
        // Number 1 stores the japan flag and switches to Japan; every call then closes the window
        // and restarts the level if the player is dead.
        if (seasonNumber == 1) {
            PlayerPrefs.SetInt(HAVE_JAPAN_SEASON_STRING, 1);
            LevelController.Instance.ChangeSeason(Seasons.Japan);
            _close();
        }
        _close();
        if (Player.Instance.IsDead) {
            UIController.Instance.OnClickRestartLevel();
        }

    }
}
