/*
 * At start, stops the first particle system on this object or its children, with its children,
 * when particles are disabled or FPS reads 40 or less.
 */
using UnityEngine;

public class ParticleSystemsTurnOner : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    if (!LevelController.Instance.EnablePS || GameController.Instance.FpsCounter.CurrentFPS <= 40)
	    {
	        if (GetComponentInChildren<ParticleSystem>() != null)
	        {
	            GetComponentInChildren<ParticleSystem>().Stop(true);
	        }
	    }
	}

}
