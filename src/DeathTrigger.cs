/*
 * Sets a flag once the player's death event fires, subscribing in Start; trigger contacts do
 * nothing either way.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    private bool _isPlayerDead;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (_isPlayerDead)
        {
            return;
        }
    }
    void Start()
    {
        _isPlayerDead = false;
        Player.Instance.On_player_Death += _setPlayerDeath;
    }

    void _setPlayerDeath()
    {
        _isPlayerDead = true;
    }
}
