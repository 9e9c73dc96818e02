/*
 * Logs as an error the name of every object entering its trigger, and does nothing else.
 */
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        Debug.LogError(collider.gameObject.name);
    }
}
