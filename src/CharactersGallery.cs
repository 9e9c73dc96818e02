/*
 * Drives the character-selection window as a lazily found singleton and swaps between three action
 * panels (play, unlock, special) to match the previewed character's state. Gallery elements call
 * SetCharacterInfo when clicked. Only unlocked characters update LastCharacterSprite and
 * LastCharacterNumber, so closing the window can restore the player's skin to the last unlocked
 * pick and re-select its element. Unlock hands the previewed number to the purchaser.
 */
using UnityEngine;

public class CharactersGallery : MonoBehaviour
{
    private static CharactersGallery _charactersGallery;

    /// <summary>
    /// Caches the first CharactersGallery found in the scene on first access; if none exists it
    /// logs an error, returns null and searches again on the next access.
    /// </summary>
    public static CharactersGallery Instance
    {
        get
        {
            if (_charactersGallery == null)
            {
                _charactersGallery = FindObjectOfType<CharactersGallery>();
                if (_charactersGallery == null)
                {
                    Debug.LogError("no charactersGallery, NULL!");
                }
            }

            return _charactersGallery;
        }
    }

    public string[] PurchasingNames;
    public GameObject PlayElement;
    public GameObject UnlockElement;
    public GameObject SpecialElement;

    public int CurrentlyChoosenCharacter;
    public Sprite LastCharacterSprite;

    public UIGrid Grid;

    public int LastCharacterNumber;

    private int currentHeadNumber;

    /// <summary>
    /// Records the player's current sprite as the fallback to restore on close, and makes the grid
    /// lay itself out again.
    /// </summary>
    public void Init()
    {
        UIController.Instance.SetOpenedWindowType(WindowType.Gallery);
        LastCharacterSprite = Player.Instance.PlayerSkin.sprite;
        Grid.repositionNow = true;

        PlayElement.SetActive(true);
        UnlockElement.SetActive(false);
    }

    private void _setInApp()
    {
        PurchasingNames = GameData.Instance.AndroidIds;
    }

    /// <summary>
    /// currentHeadNumber follows the latest preview, even a locked one, so Unlock buys whatever was
    /// previewed last.
    /// </summary>
    public void SetCharacterInfo(int number, bool unlocked, bool isSpecial, Sprite sprite = null)
    {
        currentHeadNumber = number;
        if (unlocked)
        {
            LastCharacterSprite = sprite;
            LastCharacterNumber = number;
            _showUnlocked();
        }
        else if (isSpecial)
        {
            _showSpecial();
        }
        else
        {
            _showLocked();
        }
    }

    private void _showUnlocked()
    {
        UnlockElement.SetActive(false);
        PlayElement.SetActive(true);
        SpecialElement.SetActive(false);
    }

    private void _showLocked()
    {
        UnlockElement.SetActive(true);
        PlayElement.SetActive(false);
        SpecialElement.SetActive(false);
    }

    private void _showSpecial()
    {
        UnlockElement.SetActive(false);
        PlayElement.SetActive(false);
        SpecialElement.SetActive(true);
    }

    public void OnClickPlay()
    {
        LevelController.Instance.LevelFinger.SetActive(true);
        LevelController.Instance.LevelText.SetActive(true);
        UIController.Instance.SetOpenedWindowTypeToNone();
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        UIController.Instance.OnCloseCharactersGallery();
        UIController.Instance.InputController.InputBlocked = false;
    }

    /// <summary>
    /// Same steps as OnClickPlay, but also reverts the skin to the last unlocked character, undoing
    /// a preview of a locked one.
    /// </summary>
    public void OnClickClose()
    {
        LevelController.Instance.LevelFinger.SetActive(true);
        LevelController.Instance.LevelText.SetActive(true);
        UIController.Instance.SetOpenedWindowTypeToNone();
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        UIController.Instance.OnCloseCharactersGallery();
        UIController.Instance.InputController.InputBlocked = false;

        Player.Instance.PlayerSkin.sprite = LastCharacterSprite;

         // Clicking the matching element reapplies its trail and effect and saves it as the last
         // skin; if no element has that number, nothing is reapplied.
         GalleryElement[] galleryElements = GameController.Instance.uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>();

            foreach (var element in galleryElements)
            {
                if (element.Number == LastCharacterNumber)
                {
                    element.OnClickElement();
                }
            }
    }

    public void OnClickUnlock()
    {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        _buyItem();
    }

    private void _buyItem()
    {
        // LastPurchaseId is set before the purchase call starts.
        GameController.Instance.Purchaser.LastPurchaseId = currentHeadNumber.ToString();
        GameController.Instance.Purchaser.BuyHeadByNumber(currentHeadNumber);
    }

    public void OnClickSeasonsButon()
    {
        UIController.Instance.SetOpenedWindowTypeToNone();
        UIController.Instance.CharactersGallery.SetActive(false);
        CameraContoller.Instance.OnShowSeasonsGallery();
    }
}
