/*
 * Offers a season purchase on the death screen under a countdown. Initialize clears the
 * season-test flag and starts two coroutines: one stretches the panel open and then counts down
 * from 8, and the other blinks the buy button. Each tap outside the button takes a second off.
 * Reaching zero, by timer or by taps, hands control back to DeathScreen's classical menu and hides
 * the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuySeasonLabelController : MonoBehaviour {

    public UISprite ButtonSprite;
    public UILabel TimerLabel;

    const string SEASON_TESTING_NOW = "seasonTest";

    int secondsTillEnd;

	public void Initialize () {
        // DeathScreen opens this panel when this flag is 1, so clearing it stops
        // ShowClassicalDeathMenu from reopening the panel when _close calls it.
        PlayerPrefs.SetInt(SEASON_TESTING_NOW, 0);
        StartCoroutine(timer());
        StartCoroutine(buttonSwitcher());
        // This is set after the coroutines start, but timer's first yield comes inside the stretch
        // loop, so the countdown still reads 8.
        secondsTillEnd = 8;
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

    public void OnClickBuyButton() {
        GameController.Instance.Purchaser.InitializePurchasing();
        GameController.Instance.Purchaser.BuySeasonByNumber(1);
    }

    public void OnClickOtherPlace() {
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
