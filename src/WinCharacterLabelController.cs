/*
 * Shows whether the player can afford a roulette spin, using the same RotationCost threshold as
 * NewRoulette, and blinks the button and the label while active. Initialize picks the ready or
 * waiting view, and clicking opens the roulette window.
 */
using System.Collections;
using UnityEngine;

public class WinCharacterLabelController : MonoBehaviour
{
	public GameObject Ready;
	public GameObject Wait;
	public UILabel CoinsTillPrize;
	public UISprite buttonContent;
	public UILabel WinCharacterLabel;
	private Coroutine buttonSwitcherCoroutine;
	private Coroutine blinkControllerCoroutine;


	public void Initialize()
	{
		// The check runs only when Initialize is called, so the view does not follow later coin
		// changes on its own.
		if (GameController.Instance.CurrentCoins >=
		    GameData.Instance.Roulette.RotationCost)
		{
			Ready.SetActive(true);
			Wait.SetActive(false);
		}
		else
		{
			Ready.SetActive(false);
			Wait.SetActive(true);
			// The missing-coins label is updated only in the waiting view.
			CoinsTillPrize.text = (GameData.Instance.Roulette.RotationCost - GameController.Instance.CurrentCoins).ToString();
		}
		// The handles stop Initialize and OnEnable from starting duplicate loops.
		if (buttonSwitcherCoroutine == null) buttonSwitcherCoroutine = StartCoroutine(buttonSwitcher());
		if (blinkControllerCoroutine == null) blinkControllerCoroutine = StartCoroutine(blinkController());
	}

	private void OnEnable()
	{
		if (buttonSwitcherCoroutine == null) buttonSwitcherCoroutine = StartCoroutine(buttonSwitcher());
		if (blinkControllerCoroutine == null) blinkControllerCoroutine = StartCoroutine(blinkController());

	}

	private void OnDisable()
	{
		// Disabling stops both loops, so their handles are cleared for OnEnable to start them again.
		buttonSwitcherCoroutine = null;
		blinkControllerCoroutine = null;
	}

	private IEnumerator blinkController()
	{
		while (true)
		{
			// Any color other than red becomes red, so the label alternates between red and white
			// every 0.4 s.
			if (WinCharacterLabel.color == Color.red)
			{
				WinCharacterLabel.color = Color.white;
			}
			else
			{
				WinCharacterLabel.color = Color.red;
			}
			yield return new WaitForSeconds(0.4f);
		}
	}
	
	private IEnumerator buttonSwitcher()
	{
		var currentStep = 0;
		var blue = new Color(195/255f, 161/255f, 1);
		while (true)
		{
			if (currentStep % 2 == 0)
			{
				buttonContent.color = blue;
			}
			else
			{
				buttonContent.color = Color.white;
			}
			currentStep++;
			yield return new WaitForSeconds(0.4f);
		}
	}

	public void OnClickWinCharacter()
	{
		SoundController.Instance.PlaySound(SoundType.ButtonClick);
		UIController.Instance.OpenRouletteWindow(true);
	}
}
