/*
 * A marker that hides itself after the first frame, reappears ahead of the player when
 * GameController raises On7pointsToRecord, and hides when the player touches it.
 */
using UnityEngine;
using System.Collections;

public class RecordIndicator : MonoBehaviour
{
    #region UnityMethods

	// Use this for initialization
	void Start ()
	{
	    StartCoroutine(setPosition());
	}

    IEnumerator setPosition()
    {
        yield return new WaitForEndOfFrame();
        // Subscribes before hiding, so the handler can still reactivate the object later.
        GameController.Instance.On7pointsToRecord += On7PointsToRecord;
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            gameObject.SetActive(false);
        }
    }

    #endregion

    #region Methods
    void On7PointsToRecord()
    {
        gameObject.SetActive(true);

        // One jump's distance with a 20% margin; e.g. speed 5 and duration 0.4 give 2.4, and the
        // marker goes 7 × 2.4 = 16.8 ahead at z −20.
        float deltax = GameData.Instance.Player.JumpSpeed * GameData.Instance.Player.JumpMovementDuration * 1.2f;

        transform.position = Player.Instance.transform.position + new Vector3(7 * deltax, 0f, -20f);
    }


    #endregion
}
