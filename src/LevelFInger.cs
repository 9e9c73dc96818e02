/*
 * Pulses its scale between 1.3 and 1 every 0.2 seconds while enabled; each OnEnable starts a fresh
 * loop, and Unity stops it when the object is deactivated.
 */
using UnityEngine;
using System.Collections;

public class LevelFInger : MonoBehaviour
{
    void Start()
    {
    }

    void OnEnable()
    {
        StartCoroutine(scaler());
    }

    IEnumerator scaler()
    {
        while (true)
        {
            transform.localScale = Vector3.one*1.3f;
            yield return new WaitForSeconds(0.2f);
            transform.localScale = Vector3.one*1f;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
