/*
 * Blinks the watch-ads button between light blue and white every 0.4 s while the object is active.
 * On click it asks the rewarded-video service to play, unless another window is open.
 */
using System.Collections;
using UnityEngine;

public class WatchAdsLabelController : MonoBehaviour
{
	public UILabel Amount;
	public UISprite buttonContent;
	private Coroutine buttonSwitcherCoroutine;
	void Start()
	{

	}

	public void Initialize()
	{
		Amount.text = "earn";
		
		// The handle check keeps Initialize and OnEnable from running two copies of the loop.
		if (buttonSwitcherCoroutine == null) buttonSwitcherCoroutine = StartCoroutine(buttonSwitcher());
	}

	private void OnEnable()
	{
		if (buttonSwitcherCoroutine == null) buttonSwitcherCoroutine = StartCoroutine(buttonSwitcher());
	}

	private void OnDisable()
	{
		// Disabling stops the loop, so its handle is cleared for OnEnable to start it again.
		buttonSwitcherCoroutine = null;
	}

	private IEnumerator buttonSwitcher()
	{
		var currentStep = 0;
		var blue = new Color(195 / 255f, 161 / 255f, 1);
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

	[ContextMenu("showVideo")]
	public void OnClickWatchAdsButton()
	{
		// Clicks are ignored while any window is open, so the video never starts over another
		// window.
		if (UIController.Instance.OpenedWindow != WindowType.None) return;
		SoundController.Instance.PlaySound(SoundType.ButtonClick);
		
		GameController.Instance.SupersonicController.ShowRewardedVideo(false);
	}
}
