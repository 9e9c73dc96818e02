using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum WindowType
{
    None, Daily, Retention, Settings, Gallery, Roulette, Facebook
}

/// <summary>
/// Interface hub: the start menu, the windows, the score, coin and combo labels.
/// </summary>
public class UIController : MonoBehaviour
{
    private static UIController _uiController;

    public static UIController Instance
    {
        get
        {
            if (_uiController == null)
                _uiController = FindObjectOfType<UIController>();

            return _uiController;
        }
    }

    public InputController InputController;

    public GameObject StarterMenu;
    public GameObject[] MenuItems;
    public GameObject ImproveTowerButton;
    public GameObject ImproveTowerText;

    public GameObject CharactersGallery;
    public CharactersGallery Gallery;
    public GameObject SettingsWindow;
    public GameObject RouletteWindow;
    public GameObject SeasonsGallery;
    public GameObject DeathScreen;
    public DailyBonusWindow DailyWindow;
    public FacebookRatingsWindow FacebookWindow;
    public RetentionGiftLabelController RetentionGiftLabel;

    public UILabel ScoreLabel;
    public UILabel TopScoreLabel;
    public UILabel CoinsLabel;
    public GameObject NewTopScoreLabel;
    public GameObject NewIslandLabel;
    public GameObject ComboInfoHolder;
    public UISprite BonusIcon;

    public WindowType OpenedWindow { get; private set; }

    public bool IsAnyWindowOpened
    {
        get { return OpenedWindow != WindowType.None; }
    }

    void Start()
    {
        DailyWindow.Initialize();
    }

    public void SetOpenedWindowType(WindowType type)
    {
        OpenedWindow = type;
    }

    public void SetOpenedWindowTypeToNone()
    {
        OpenedWindow = WindowType.None;
    }

    #region Надписи
    public void UpdateScore()
    {
        ScoreLabel.text = GameController.Instance.CurrentScore.ToString();
    }

    public void UpdateTopScore()
    {
        TopScoreLabel.text = GameController.Instance.TopScore.ToString();
    }

    public void UpdataCoins()
    {
        CoinsLabel.text = GameController.Instance.CurrentCoins.ToString();
    }

    public void ShowNewTopScore()
    {
        NewTopScoreLabel.SetActive(true);
    }

    public void ShowCombo(int killStreak)
    {
        ComboInfoHolder.SetActive(true);
        ComboInfoHolder.GetComponentInChildren<UILabel>().text = killStreak.ToString();
    }

    public void HideCombo()
    {
        ComboInfoHolder.SetActive(false);
    }

    public void OnPlayerAppliedBonus(BonusType bonusType, bool fromStart)
    {
        BonusIcon.gameObject.SetActive(bonusType != BonusType.None);
        BonusIcon.spriteName = bonusType.ToString();
    }
    #endregion

    #region Стартовое меню
    /// <summary>
    /// The button can be pressed only when the coins cover the cost.
    /// </summary>
    public void SetTowerButton(bool canImprove, int cost)
    {
        ImproveTowerButton.SetActive(true);
        ImproveTowerText.SetActive(true);
        ImproveTowerText.GetComponent<UILabel>().text = cost.ToString();
        ImproveTowerButton.GetComponent<BoxCollider>().enabled = canImprove;
    }

    public void SetOnlyTowerButtonActive(bool onlyTowerButton)
    {
        foreach (var item in MenuItems)
        {
            item.SetActive(!onlyTowerButton);
        }
    }

    public void GetSkinsData()
    {
        foreach (var element in CharactersGallery.GetComponentsInChildren<GalleryElement>())
        {
            element.IsUnlocked = GameController.Instance.GetIsSkinUnlocked(element.Number);
            element.SetLock();
        }
    }

    public void OnClickGiveRandomBonus()
    {
        Player.Instance.ApplyBonus((BonusType)Random.Range(0, 5));
    }
    #endregion

    #region Окна
    public void OnPlayerDeath()
    {
        DeathScreen.SetActive(true);
        DeathScreen.GetComponent<DeathScreen>().Initialize();
    }

    public void OnClickRestartLevel()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void OpenRouletteWindow(bool fromDeath)
    {
        RouletteWindow.SetActive(true);
        RouletteWindow.GetComponent<NewRoulette>().Initialize(fromDeath);
    }

    public void CloseRouletteWindow()
    {
        RouletteWindow.SetActive(false);
        SetOpenedWindowTypeToNone();
        InputController.InputBlocked = false;
    }

    /// <summary>
    /// Escape with no window open: opens the settings, or closes them when they are shown.
    /// </summary>
    public void OpenCloseWindow()
    {
        if (SettingsWindow.activeSelf)
        {
            SetOpenedWindowTypeToNone();
            CloseSettingsWindow();
            return;
        }

        StarterMenu.SetActive(false);
        SettingsWindow.SetActive(true);
        SettingsWindow.GetComponent<SettingsWindow>().Initialize();
        InputController.InputBlocked = true;
    }

    public void CloseSettingsWindow()
    {
        SettingsWindow.SetActive(false);
        StarterMenu.SetActive(!InputController.MenuIsOff);
        InputController.InputBlocked = false;
    }

    /// <summary>
    /// Escape with a window open: the window closes through its own close button.
    /// </summary>
    public void CloseAllWindows()
    {
        switch (OpenedWindow)
        {
            case WindowType.Settings:
                SettingsWindow.GetComponent<SettingsWindow>().OnCliskCloseWindow();
                break;
            case WindowType.Gallery:
                Gallery.OnClickClose();
                break;
            case WindowType.Roulette:
                RouletteWindow.GetComponent<NewRoulette>().OnClickCloseButton();
                break;
            case WindowType.Facebook:
                FacebookWindow.Close();
                break;
        }
    }

    public void OnCloseCharactersGallery()
    {
        CharactersGallery.SetActive(false);
        CameraContoller.Instance.OnCharacterGalleryClosed();
    }

    public void ShowRewardedVideo()
    {
        GameController.Instance.SupersonicController.ShowRewardedVideo(false);
    }

    /// <summary>
    /// Moves the object between the two local points and back, every 0.5 s, while it is active.
    /// </summary>
    public void MoveObjectCustomDirections(GameObject obj, Vector3 from, Vector3 to)
    {
        StartCoroutine(objectMover(obj, from, to));
    }

    private IEnumerator objectMover(GameObject obj, Vector3 from, Vector3 to)
    {
        float step = 0.02f;
        float length = 0.5f;

        while (obj.activeSelf)
        {
            for (float time = 0f; time < length; time += step)
            {
                obj.transform.localPosition = from + (to - from) * (time / length);
                yield return new WaitForSeconds(step);
            }

            Vector3 swap = from;
            from = to;
            to = swap;
        }
    }
    #endregion
}
