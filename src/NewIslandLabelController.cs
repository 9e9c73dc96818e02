/*
 * Makes NewIslandLabel blink between red and white every 0.4 seconds while enabled, starting one
 * loop in OnEnable and stopping it in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewIslandLabelController : MonoBehaviour {

    public UILabel NewIslandLabel;

    Coroutine blinkerCoroutine;

    private void OnEnable() {
        blinkerCoroutine  = StartCoroutine(blinker());
    }

    private void OnDisable() {
        if(blinkerCoroutine != null) {
            StopCoroutine(blinkerCoroutine);
            blinkerCoroutine = null;
        }

    }

    IEnumerator blinker() {
        while (true) {

            // Any color other than exact red becomes red, so the first tick from white or any
            // other starting color shows red.
            if(NewIslandLabel.color == Color.red) {
                NewIslandLabel.color = Color.white;
            }
            else {
                NewIslandLabel.color = Color.red;
            }

            yield return new WaitForSeconds(0.4f);
        }
    }
}
