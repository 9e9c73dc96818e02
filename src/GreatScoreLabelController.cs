/*
 * Shows a blinking banner with the gap to the top score. Initialize sets the text and starts the
 * blink, and OnEnable also starts it. The stored coroutine handle stops the two calls from running
 * two loops at once.
 */
using UnityEngine;
using System.Collections;

public class GreatScoreLabelController : MonoBehaviour {

    public UILabel Text;

    Coroutine buttonSwitcherCoroutine;

    public void Initialize() {
        int currentPoints = GameController.Instance.CurrentScore;
        int topPoints = GameController.Instance.TopScore;
        if (buttonSwitcherCoroutine == null) {
            buttonSwitcherCoroutine = StartCoroutine(blinkController());
        }
        // An equal score counts as a new record and is reported to the leaderboard. Otherwise a
        // gap under 10 is shown; for example, top 50 and score 43 give "7 to record".
        if (currentPoints == topPoints) {
            Text.text = "new record";
            LeaderboardManager.TrackScore(currentPoints);
        }
        else {
            if (topPoints - currentPoints < 10f) {
                Text.text = (topPoints - currentPoints).ToString() + " to record";
            }
        }
    }

    void OnEnable() {
        if (buttonSwitcherCoroutine == null) {
            buttonSwitcherCoroutine = StartCoroutine(blinkController());
        }
    }

    void OnDisable() {
        // Disabling stops the loop, so its handle is cleared for OnEnable to start it again.
        buttonSwitcherCoroutine = null;
    }

    IEnumerator blinkController() {
        while (true) {
            if (Text.color == Color.red) {
                Text.color = Color.white;
            }
            else {
                Text.color = Color.red;
            }            
            yield return new WaitForSeconds(0.4f);
        }
    }
	
}
