/*
 * Offers three random character heads to try. Initialize starts blinking the three buttons and
 * picks a random head for each one. Clicking a button stores that head's number in PlayerPrefs and
 * restarts the level. Clicking elsewhere counts a play, shows the normal death menu and hides this
 * label.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class TestDriveLabelController : MonoBehaviour
{
    /// <summary>
    /// The stored value is the picked number, which is one less than the sprite suffix shown.
    /// </summary>
    private const string CHOOSEN_TEST_HEAD_NUMBER = "choosenHeadName";

    public UISprite TestHead1;
    public UISprite TestHead2;
    public UISprite TestHead3;

    public UISprite TestButton1;
    public UISprite TestButton2;
    public UISprite TestButton3;

    private int firstHeadNumber;
    private int secondHeadNumber;
    private int thirdHeadNumber;

    public void Initialize()
    {
        _blinkButtons();
        _setHeads();
    }

    private void _setHeads()
    {
        // Numbers run from 1 to 26 and sprites from char_player_2 to char_player_27, and heads may
        // repeat.
        firstHeadNumber = UnityEngine.Random.Range(1, 27);
        secondHeadNumber = UnityEngine.Random.Range(1, 27);
        thirdHeadNumber = UnityEngine.Random.Range(1, 27);
        TestHead1.spriteName = "char_player_" + (firstHeadNumber + 1);
        TestHead2.spriteName = "char_player_" + (secondHeadNumber + 1);
        TestHead3.spriteName = "char_player_" + (thirdHeadNumber + 1);
    }

    private void _blinkButtons()
    {
        StartCoroutine(buttonSwitcher(TestButton1));
        StartCoroutine(buttonSwitcher(TestButton2));
        StartCoroutine(buttonSwitcher(TestButton3));
    }

    private IEnumerator buttonSwitcher(UISprite buttonSprite)
    {
        var currentStep = 0;
        // Each button flips between light blue and white every 0.4 s in its own loop.
        var blue = new Color(195 / 255f, 161 / 255f, 1);
        while (true)
        {
            if (currentStep % 2 == 0)
            {
                buttonSprite.color = blue;
            }
            else
            {
                buttonSprite.color = Color.white;
            }
            currentStep++;
            yield return new WaitForSeconds(0.4f);
        }
    }

    public void OnClickButton1()
    {
        _onButtonClicked(1);
    }

    public void OnClickButton2()
    {
        _onButtonClicked(2);
    }

    public void OnClickButton3()
    {
        _onButtonClicked(3);
    }

    private void _onButtonClicked(int number)
    {
        switch (number)
        {
            case 1:
                PlayerPrefs.SetInt(CHOOSEN_TEST_HEAD_NUMBER, firstHeadNumber);
                break;
            case 2:
                PlayerPrefs.SetInt(CHOOSEN_TEST_HEAD_NUMBER, secondHeadNumber);
                break;
            case 3:
                PlayerPrefs.SetInt(CHOOSEN_TEST_HEAD_NUMBER, thirdHeadNumber);
                break;
            // Reached only for a number other than 1 to 3, which the three handlers never pass;
            // the level restarts anyway.
            default:
                Debug.LogError("DAFUCK!!!");
                break;
        }

        UIController.Instance.OnClickRestartLevel();
    }

    public void OnClickOtherPlace()
    {
        // Counts the skipped offer as a play before falling back to the death menu.
        GameController.Instance.TimesPlayed++;
        UIController.Instance.DeathScreen.GetComponent<DeathScreen>().ShowClassicalDeathMenu();
        _close();
    }

    private void _close()
    {
        gameObject.SetActive(false);
    }
}
