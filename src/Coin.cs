/*
 * A pickup that, when the player enters its trigger, spawns flying collected coins at its
 * position, plays a sound and destroys itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            _collectCoin();
        }
    }

    void _collectCoin()
    {
        LevelController.Instance.SpawnCollectedCoins<Coin>(this.transform.position);
        SoundController.Instance.PlaySound(SoundType.CollectCoin);
        GameObject.Destroy(this.gameObject);
    }
}
