/*
 * Shows a hint that hops through the active tower blocks in order, moving every 0.4 seconds and
 * wrapping around. StartJumping rebuilds the stops and starts the loop; StopJumping halts it but
 * leaves the object visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerFinger : MonoBehaviour {

    public List<Vector3> positions;

    Coroutine jumperCoroutine;

	
	public void StartJumping()
	{
        gameObject.SetActive(true);
        positions = new List<Vector3>();
       
	    foreach (var block in Tower.Instance.TowerBlocks)
	    {
            if (block.activeSelf)
            {
                // Each stop is 5 left and 1 below its block, captured when StartJumping runs, so
                // later block moves are not followed.
                positions.Add(block.transform.position - new Vector3(5,1,0));
            }
	    }

	    // Call StopJumping before starting again, since this field only keeps the newest loop.
	    jumperCoroutine = StartCoroutine(jumper());
	}

    public void StopJumping()
    {
        if (jumperCoroutine != null)
        {
            StopCoroutine(jumperCoroutine);
            jumperCoroutine = null;
        }
    }

    IEnumerator jumper()
    {
        if (positions.Count == 0)
        {
            gameObject.SetActive(false);
            yield break;
        }

        int currentLevel = 0;

        while (true)
        {
            transform.position = positions[currentLevel];

            currentLevel ++;
            // Modulo wraps the index: with 3 positions it goes 0, 1, 2, 0.
            currentLevel %= positions.Count;

            yield return new WaitForSeconds(0.4f);
        }
    }
}
