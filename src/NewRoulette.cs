/*
 * Runs a six-sector skin roulette. Initialize resets state, gives each sector a random head sprite
 * and starts an idle blinking loop. Roll charges the cost, stops that loop and starts Chooser,
 * which steps a lit sector around with growing delays. When the delay reaches its limit,
 * headOpener enlarges the landed head, and _chooseWinner unlocks the gallery skin whose sprite
 * matches it, closes the window and restores the head. Activator is the fade shared by the idle
 * loop and the spin, and currentSector carries the landing position from one spin to the next.
 */
using System.Collections;
using UnityEngine;

public class NewRoulette : MonoBehaviour
{
	/// <summary>
	/// Handle of the idle loop, kept so Initialize and Roll can stop it; it is null while the loop
	/// is not running.
	/// </summary>
	private Coroutine IdleSectorsBlinkerController;
	public UISprite[] ActiveSectors;
	public UISprite[] Heads;
	private bool isRotating = false;
	public GameObject ExitButtonObject;
	public GameObject RollButtonObject;
	public GameObject RollInObject;
	public UILabel RollInLabel; 
    private int currentSector = 0;
	public GameObject RotateButtonObject;
	public GameObject FinalHeadPosition;
	private Vector3 headStartPosition;
	private Vector3 headStartSize;
	private int headStartDepth;

	[ContextMenu("Init")]
	public void Initialize(bool fromDeath)
	{
		UIController.Instance.StarterMenu.SetActive(false);
		UIController.Instance.SetOpenedWindowType(WindowType.Roulette);
		UIController.Instance.InputController.InputBlocked = true;
		
		// Stops a loop left from an earlier opening so two idle loops never run at once.
		if (IdleSectorsBlinkerController != null)
		{
			StopCoroutine(IdleSectorsBlinkerController);
			IdleSectorsBlinkerController = null;
		}

		isRotating = false;
		
		RotateButtonObject.SetActive(true);
		
		_setHeads();
		
		// Shows how many coins are missing; when coins suffice the value is zero or negative, but
		// its object is hidden below.
		RollInLabel.text = (GameData.Instance.Roulette.RotationCost - GameController.Instance.CurrentCoins).ToString();
		IdleSectorsBlinkerController = StartCoroutine(IdleSectorsBlinker());
		if (GameController.Instance.CurrentCoins >= GameData.Instance.Roulette.RotationCost)
		{
			RollButtonObject.SetActive(true);
			RollInObject.SetActive(false);
		}
		else
		{
			RollButtonObject.SetActive(false);
			RollInObject.SetActive(true);
		}
	}

	private void _setHeads()
	{
		foreach (var head in Heads)
		{
			// Random.Range with ints excludes the upper bound, so sprite numbers run from 2 to 26,
			// and heads may repeat.
			var number = Random.Range(2, 27);
			head.spriteName = "char_player_" + number;
		}
	}
	
	private IEnumerator IdleSectorsBlinker()
	{
		var currentState = 0;
		while (true)
		{
			// On even ticks the even sectors fade in and the odd ones fade out, and on odd ticks
			// the reverse, so the lit sectors swap once a second.
			if(currentState % 2 == 0)
			{
				for (var i = 0; i < ActiveSectors.Length; i++)
				{
					StartCoroutine(Activator(i, i % 2 == 0, 0.5f));
				}
			}
			else
			{
				for (var i = 0; i < ActiveSectors.Length; i++)
				{
					StartCoroutine(Activator(i, i % 2 == 1, 0.5f));
				}
			}
			currentState++;
			yield return new WaitForSeconds(1f);
		}
	}

	[ContextMenu("roll")]
	public void Roll()
	{
		// Spinning is gated and charged at RotationCost, the cost the window shows.
		if (GameController.Instance.CurrentCoins < GameData.Instance.Roulette.RotationCost) return;
		// isRotating stays true after a spin; Initialize resets it before the next one.
		if (isRotating) return;
		
		GameController.Instance.SpendSomeCoins(GameData.Instance.Roulette.RotationCost);
		isRotating = true;
		if (IdleSectorsBlinkerController != null)
		{
			StopCoroutine(IdleSectorsBlinkerController);
			IdleSectorsBlinkerController = null;
		}
		foreach (var sector in ActiveSectors)
		{
			// Hides every sector so only the spin's own fades are visible.
			sector.alpha = 0;
		}
		var rotationLength = Random.Range(3f, 5);
		StartCoroutine(Chooser(rotationLength));
	}

	public void GetCoins()
	{
		UIController.Instance.ShowRewardedVideo();
	}

	private IEnumerator Chooser(float rotationLength)
	{
		// The delay starts near 0.015 s and grows by 7 to 12 percent each tick until it reaches
		// 0.3 s; with a start of 0.015 and a factor of 1.1, that takes 32 ticks.
		var step = 0.015f;
		step *= Random.Range(0.8f, 1.3f);
		var stepAmplifier = Random.Range(1.07f, 1.12f);
		while (step < 0.3f)
		{
			currentSector++;
			// Indices wrap after 5, so the wheel assumes exactly six sectors and six heads.
			currentSector %= 6;
			// Fades out the previous sector; for sector 0 this passes -1, which Activator maps to
			// 5.
			StartCoroutine(Activator(currentSector-1, false, step));
			StartCoroutine(Activator(currentSector, true, step));
			yield return new WaitForSeconds(step);
			step *= stepAmplifier;
		}
		// currentSector now holds the landing sector, and the 1.5 s wait lets the 0.7 s head
		// animation finish before the winner is applied.
		StartCoroutine(headOpener());
		SoundController.Instance.PlaySound(SoundType.NewSkin);
		yield return new WaitForSeconds(1.5f);
		_chooseWinner();
	}

	public void UpdateLabels()
	{
		RollInLabel.text = (GameData.Instance.Roulette.RotationCost - GameController.Instance.CurrentCoins).ToString();
		if (GameController.Instance.CurrentCoins >= GameData.Instance.Roulette.RotationCost)
		{
			RollButtonObject.SetActive(true);
			RollInObject.SetActive(false);
		}
		else
		{
			RollButtonObject.SetActive(false);
			RollInObject.SetActive(true);
		}
	}

	private IEnumerator headOpener()
	{
		// Depth, position and scale are saved in fields so _chooseWinner can put the head back
		// after the spin.
		headStartDepth = Heads[currentSector].depth;
		Heads[currentSector].depth = 10;
		headStartPosition = Heads[currentSector].gameObject.transform.position;
		headStartSize = Heads[currentSector].gameObject.transform.localScale;
		
		var time = 0f;
		var step = 0.02f;
		var length = 0.7f;
		var finalHeadPosition = FinalHeadPosition.transform.position;
		var finalSize = Vector3.one * 3;

		var startPosition = Heads[currentSector].gameObject.transform.position;
		// The move is split into equal steps of 0.02/0.7 of the distance, about 35 of them, so the
		// head reaches FinalHeadPosition when the loop ends; its size grows toward three times
		// unit scale the same way.
		var positionStep = (finalHeadPosition - startPosition) * (step / length);
		
		var sizeStep = (finalSize - Vector3.one) * (step / length);

		while (time < length)
		{
			Heads[currentSector].gameObject.transform.position += positionStep;
			Heads[currentSector].gameObject.transform.localScale += sizeStep;
			yield return new WaitForSeconds(step);
			time += step;
		}
	}

	private void _chooseWinner()
	{
		var elements = GameController.Instance.uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>();
		foreach (var ele in elements)
		{
			// Gallery elements are matched to the winning head by sprite name alone.
			if (!ele.GetComponent<UISprite>().spriteName.Equals(Heads[currentSector].spriteName))
			{
				continue;
			}
			GameController.Instance.UnlockSkin(ele.Number);
			ele.IsUnlocked = true;
			ele.OnClickElement();	
			gameObject.SetActive(false);
		}
		
		// A dead player is sent to a level restart; otherwise the starter menu comes back.
		if (!Player.Instance.IsDead)
		{
			UIController.Instance.CloseRouletteWindow();
			UIController.Instance.StarterMenu.SetActive(true);
		}
		else
		{
			UIController.Instance.CloseRouletteWindow();
			UIController.Instance.OnClickRestartLevel();
		}
		
		// The head is restored after the window closes, so the next opening starts from the
		// original layout.
		Heads[currentSector].gameObject.transform.position = headStartPosition;
		Heads[currentSector].gameObject.transform.localScale = headStartSize;
		Heads[currentSector].depth = headStartDepth;
	}

	private IEnumerator Activator(int sector, bool setActive, float length)
	{
		// Half of the given length is used for the fade; at 0.25 s with 0.005 s steps, that is 50
		// steps of 0.02 alpha each.
		length /= 2;
		if (sector == -1)
		{
			sector = 5;
		}
		var step = 0.005f;
		var time = 0f;
		var stepChanger = 1f * step / length * (setActive ? 1 : - 1);
		// Alpha starts from the full opposite value, and the end of the method snaps it to the
		// exact final value that the summed steps may miss.
		ActiveSectors[sector].alpha = setActive ? 0 : 1;
		while (time < length)
		{
			ActiveSectors[sector].alpha += stepChanger;
			time += step;
			yield return new WaitForSeconds(step);
		}

		// Only spin fades play the tick sound; idle blinking stays silent because isRotating is
		// false then.
		if (isRotating)
		{
			SoundController.Instance.PlaySound(SoundType.RouletteChoose);
		}
		ActiveSectors[sector].alpha = setActive ? 1 : 0;
	}

	public void OnClickCloseButton()
	{
		SoundController.Instance.PlaySound(SoundType.ButtonClick);
		// After death, closing restarts the level instead of returning to the starter menu.
		if (Player.Instance.IsDead)
		{
			UIController.Instance.SetOpenedWindowTypeToNone();
			UIController.Instance.OnClickRestartLevel();
			return;
		}
		UIController.Instance.CloseRouletteWindow();
		UIController.Instance.StarterMenu.SetActive(true);
	}
}
