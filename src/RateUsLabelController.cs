/*
 * Blinks the rate-us button between the blue colour and white every 0.4 s, a full cycle every 0.8
 * s. Initialize and OnEnable both start the loop, and the stored handle keeps it to one loop, as
 * when DeathScreen activates the object and then calls Initialize.
 */
using UnityEngine;
using System.Collections;

public class RateUsLabelController : MonoBehaviour {

    public UISprite buttonContent;

    Coroutine buttonSwitcherCoroutine;

	public void Initialize () {
        if (buttonSwitcherCoroutine == null) {
            buttonSwitcherCoroutine = StartCoroutine(buttonSwitcher());
        }
	}

    void OnEnable() {
        if (buttonSwitcherCoroutine == null) {
            buttonSwitcherCoroutine = StartCoroutine(buttonSwitcher());
        }   
    }

    void OnDisable() {
        // Disabling stops the loop, so its handle is cleared for OnEnable to start it again.
        buttonSwitcherCoroutine = null;
    }

    IEnumerator buttonSwitcher() {
        int currentStep = 0;
        Color blue = new Color(0.7647059f, 0.6313726f, 1.0f);
        while (true) {
            if (currentStep % 2 == 0) {
                buttonContent.color = blue;
            }
            else {
                buttonContent.color = Color.white;
            }
            currentStep++;
            yield return new WaitForSeconds(0.4f);
        }
    }

    public void OnClickRateUs() {
    }




}
