/*
 * Represents one selectable character tile in the gallery, keeping its number, unlock state and
 * special flag. When locked, it greys itself out under a lock overlay. On click it previews its
 * sprite on the player and reports itself to the gallery window.
 */
using UnityEngine;

public class GalleryElement : MonoBehaviour
{
    public GameObject Lock;

    public bool _isUnlocked;

    public bool IsUnlocked { get => _isUnlocked; set => _isUnlocked = value; }
    public int Number;
    public bool IsSpecial;
    const string LAST_CHARACTER = "lastSkin";

    public void Unlock()
    {
        _isUnlocked = true;
    }

    public void SetLock()
    {
        // Unlocked tiles draw at full white, while locked ones are tinted to 40% brightness.
        Lock.SetActive(!IsUnlocked);
        GetComponent<UISprite>().color = IsUnlocked ? new Color(1f, 1f, 1f) : new Color(.4f, .4f, .4f);
    }

    public void OnClickElement()
    {
        if (UIController.Instance.CharactersGallery.activeSelf)
        {
            SoundController.Instance.PlaySound(SoundType.ButtonClick);
            UIController.Instance.Gallery.SetCharacterInfo(Number,IsUnlocked,IsSpecial, GetComponent<SpriteRenderer>().sprite);
        }
        Player.Instance.PlayerSkin.sprite = GetComponent<SpriteRenderer>().sprite;
        // Only unlocked picks are saved under the last-skin key, but trail and effect are applied
        // either way.
        if (IsUnlocked)
        {
            PlayerPrefs.SetInt(LAST_CHARACTER, Number);
            Player.Instance.SetTrail(Number);
            Player.Instance.SetEffect(Number);
        }
        else
        {
            Player.Instance.SetTrail(Number);
            Player.Instance.SetEffect(Number);
        }
    }
}
