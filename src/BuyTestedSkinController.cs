/*
 * Offers to buy the head the player just tried, with the same countdown as the other death-screen
 * offers. Initialize reads the tried head's number from prefs and copies the matching gallery
 * sprite into the preview. It then starts the open-and-countdown coroutine and the button blink.
 * Each tap outside the button counts down by one, and at zero the classical death menu is shown
 * and the panel hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuyTestedSkinController : MonoBehaviour {

    public UILabel TimerLabel;
    public UISprite ButtonSprite;

    public UISprite TestedHeadSprite;

    const string CHOOSEN_TEST_HEAD_NUMBER = "choosenHeadName";
    const string ROULETTE_TUTOR_SHOWED = "rouletteTutorShowed";

    int secondsTillEnd;

    public int skinNumber;

    public void Initialize() {
        if (PlayerPrefs.GetInt(ROULETTE_TUTOR_SHOWED, 0) == 0) {
            PlayerPrefs.SetInt(ROULETTE_TUTOR_SHOWED, 1);
        }
        gameObject.SetActive(true);
        secondsTillEnd = 8;
        // DeathScreen clears this pref right after Initialize returns, so the number must be read
        // here; skinNumber is what OnClickBuyHead later buys.
        skinNumber = PlayerPrefs.GetInt(CHOOSEN_TEST_HEAD_NUMBER, 0);
        GalleryElement[] gallery = GameController.Instance.uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>();
        foreach (GalleryElement obj in gallery) {
            // If no gallery element has this number the preview keeps its previous sprite; if
            // several do, the last one wins.
            if (obj.Number == PlayerPrefs.GetInt(CHOOSEN_TEST_HEAD_NUMBER, 0)) {
                TestedHeadSprite.spriteName = obj.GetComponent<UISprite>().spriteName;
            }
        }
        StartCoroutine(timer());
        StartCoroutine(buttonSwitcher());
    }

    IEnumerator buttonSwitcher() {
        int currentStep = 0;
        Color blue = new Color(0.7647059f, 0.6313726f, 1.0f);
        while (true) {
            if (currentStep % 2 == 0) {
                ButtonSprite.color = blue;
            }
            else {
                ButtonSprite.color = Color.white;
            }
            currentStep++;
            yield return new WaitForSeconds(0.4f);
        }
    }

    IEnumerator timer() {
        float length = 0.07f;
        float time = 0.0f;
        float step = 0.01f;
        float sizeStep = 1f * (step / length);

        gameObject.transform.localScale = new Vector3(0, 1, 1);

        while (time < length) {
            // sizeStep is 0.01/0.07, about 0.143, so roughly seven 0.01 s steps widen the panel
            // from 0 to 1; the snap to Vector3.one below absorbs any float overshoot.
            gameObject.transform.localScale += new Vector3(sizeStep, 0, 0);
            yield return new WaitForSeconds(step);
            time += step;
        }

        gameObject.transform.localScale = Vector3.one;

        while (secondsTillEnd > 0) {
            TimerLabel.text = secondsTillEnd.ToString();
            yield return new WaitForSeconds(1f);
            secondsTillEnd--;
        }
        _close();

    }

    public void OnClickBuyHead() {
        GameController.Instance.Purchaser.BuyHeadByNumber(skinNumber);
    }

    public void OnClickOtherSpace() {
        secondsTillEnd--;
        TimerLabel.text = secondsTillEnd.ToString();
        if (secondsTillEnd <= 0) {
            _close();
        }
    }

    void _close() {
        UIController.Instance.DeathScreen.GetComponent<DeathScreen>().ShowClassicalDeathMenu();
        gameObject.SetActive(false);
    }
    
}
