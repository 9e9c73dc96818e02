/*
 * Shows a death-screen offer whose button plays a rewarded video, under an 8-second countdown.
 * Initialize shows the panel and starts the open-and-countdown coroutine plus the button blink.
 * The video button passes true to ShowRewardedVideo, and each tap elsewhere counts down by one. At
 * zero, from the timer or from taps, the classical death menu takes over and the panel hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContinueLabelController : MonoBehaviour {

    public UILabel TimerLabel;
    public UISprite ButtonSprite;

    int secondsTillEnd;

    const string GAME_AFTER_RESPAWN = "gameAfterRespawn";
    const string PREVIOUS_GAME_POINTS = "previousGamePints";

    public void Initialize() {
        gameObject.SetActive(true);
        secondsTillEnd = 8;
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
            gameObject.transform.localScale += new Vector3(sizeStep, 0, 0);
            yield return new WaitForSeconds(step);
            time += step;
        }

        gameObject.transform.localScale = Vector3.one;

        while (secondsTillEnd > 0) {
            // The label shows 8 down to 1; the decrement after the wait ends the loop at 0 without
            // displaying it.
            TimerLabel.text = secondsTillEnd.ToString();
            yield return new WaitForSeconds(1f);
            secondsTillEnd--;
        }
        _close();

    }

    public void OnClickWatchAdsButton() {
        GameController.Instance.SupersonicController.ShowRewardedVideo(true);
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
        // Deactivating the object also stops both coroutines, which is what ends the endless blink
        // loop.
        gameObject.SetActive(false);
    }


}
