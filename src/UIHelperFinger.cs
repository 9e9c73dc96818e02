/*
 * Flips BlinkSprite between red and white every 0.4 s once StartBlinking is called; a starting
 * color other than red turns red first.
 */
using System.Collections;
using UnityEngine;

public class UIHelperFinger : MonoBehaviour
{
	public UISprite BlinkSprite;
	
	public void StartBlinking()
	{
		StartCoroutine(blinkController());
	}

	private IEnumerator blinkController()
	{
		while (true)
		{
			if (BlinkSprite.color == Color.red)
			{
				BlinkSprite.color = Color.white;
			}
			else
			{
				BlinkSprite.color = Color.red;
			}
			yield return new WaitForSeconds(0.4f);
		}
	}
}
