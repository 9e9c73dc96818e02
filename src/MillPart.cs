/*
 * Sets layer 15 on start and reports a mill hit when a Player-tagged object with a BonusItem child
 * enters.
 */
using UnityEngine;

public class MillPart : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        gameObject.layer = 15;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player" && collider.gameObject.GetComponentInChildren<BonusItem>() != null)
        {
            Player.Instance.OnHitByMill();
        }
    }

}
