/*
 * Offers a season test after death. The button blinks blue and white every 0.4 s. Clicking it sets
 * the seasonTest flag to 1 and restarts the level, while clicking elsewhere counts a play, shows
 * the normal death menu and hides this label.
 */
using System.Collections;
using UnityEngine;

public class TestSeasonLabelController : MonoBehaviour
{
    private const string SEASON_TESTING_NOW = "seasonTest";

    public UISprite ButtonSprite;

    public void Initialize()
    {
        StartCoroutine(buttonSwitcher());
    }

    private IEnumerator buttonSwitcher()
    {
        var currentStep = 0;
        var blue = new Color(195/255f, 161/255f, 1);
        while (true)
        {
            if (currentStep % 2 == 0)
            {
                ButtonSprite.color = blue;
            }
            else
            {
                ButtonSprite.color = Color.white;
            }
            currentStep++;
            yield return new WaitForSeconds(0.4f);
        }
    }

    public void OnClickTestButton()
    {
        // The flag is left at 1; this class never clears it.
        PlayerPrefs.SetInt(SEASON_TESTING_NOW, 1);
        UIController.Instance.OnClickRestartLevel();
    }

    public void OnClickOtherPlace()
    {
        GameController.Instance.TimesPlayed++;
        UIController.Instance.DeathScreen.GetComponent<DeathScreen>().ShowClassicalDeathMenu();

        _close();
    }

    private void _close()
    {
        gameObject.SetActive(false);
    }
}
