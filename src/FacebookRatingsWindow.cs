/*
 * Fills a leaderboard grid from a list of score entries. Initialize marks the window as opened and
 * clears any earlier rows. It then creates one prefab row per entry in list order and schedules a
 * layout pass one frame later through waitAndReposit. Close clears the rows, resets the
 * opened-window state and hides the object. TestInitialize builds three dummy rows the same way
 * for editor testing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookRatingsWindow : MonoBehaviour
{
	public FacebookRatingsWindowElement[] Elements;
	public GameObject FacebookRatingsWindowElementPrefab;
	public UIGrid Grid;

	public void Initialize(List<object> scores, Dictionary<string, Texture> Textures)
    {
		UIController.Instance.SetOpenedWindowType(WindowType.Facebook);

        // Destroy only takes effect at the end of the frame, so the old rows are still children
        // when this Reposition runs; the deferred pass after the loop lays out the final set.
        var elements = Grid.GetComponentsInChildren<FacebookRatingsWindowElement>();
		foreach (var element in elements)
		{
			Destroy(element.gameObject);
		}
		Grid.Reposition();	
		
        // Nothing here sorts the entries, so places follow the order of the list, starting from 1.
        var count = 1;
        foreach (Dictionary<string, object> score in scores)
        {
            var user = (Dictionary<string, object>)score["user"];
            // Only the text before the first space is shown, so "First Last" becomes "First"; a
            // name without spaces stays whole.
            var name = (user["name"] as string).Split(' ')[0];
            var id = (user["id"] as string);
			var scor = GraphUtil.GetScoreFromEntry(score);
			Texture texture = null;
			// Entries without a downloaded picture pass null, which leaves the row's prefab
			// texture in place.
			if (Textures.ContainsKey(id))
			{
				texture = Textures[id];
			}
            var element = NGUITools.AddChild(Grid.gameObject, FacebookRatingsWindowElementPrefab);
            var elemComponent = element.GetComponent<FacebookRatingsWindowElement>();
            elemComponent.Initialize(count, scor, name, id, texture);
            count++;
        }
        StartCoroutine(waitAndReposit()); //Поясняю: нгуй неправильно расставляет позиции, если реподит прямо сразу: делаешь
		//на кадр позже == фиксишь баг как-то.
	}

	private IEnumerator waitAndReposit()
	{
		yield return new WaitForEndOfFrame();
		Grid.Reposition();
	}

	[ContextMenu("Test")]
	public void TestInitialize()
	{
		var elements = Grid.GetComponentsInChildren<FacebookRatingsWindowElement>();
		foreach (var element in elements)
		{
			Destroy(element.gameObject);
		}
		Grid.Reposition();
		for (int i = 0; i < 3; i++)
		{
			var name = "some" + i;
			// Scores come out as 10, 9 and 6, and ids are random numbers from 0 to 99 turned into
			// strings.
			var scor = 10 - (i * i);
			var count = i + 1;
			var id = UnityEngine.Random.Range(0, 100) + "";
			var element = NGUITools.AddChild(Grid.gameObject, FacebookRatingsWindowElementPrefab);
			var elemComponent = element.GetComponent<FacebookRatingsWindowElement>();
			elemComponent.Initialize(count, scor,  name, id);
		}
		
		StartCoroutine(waitAndReposit());
	}

	public void Close()
	{
		UIController.Instance.SetOpenedWindowTypeToNone();
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
		var elements = Grid.GetComponentsInChildren<FacebookRatingsWindowElement>();
		foreach (var element in elements)
		{
			Destroy(element.gameObject);
		}
		Grid.Reposition();
		gameObject.SetActive(false);
	}

	public void OnClickInviteFriends()
	{
		// This only plays the click sound.
		SoundController.Instance.PlaySound(SoundType.ButtonClick);
	}
}
