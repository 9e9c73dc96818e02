/*
 * Runs the daily reward window. Initialize decides from saved prefs whether a reward is due, and
 * _initialize lays out the week of chests. OnClickGet starts OnCollectedBonus, which pays coins on
 * days one to six or unlocks a head on day seven, then saves the collect time and advances the
 * day. Every widget exists twice, horizontal and vertical, and each step updates both so that
 * Update can swap layouts when the screen rotates. Input stays blocked from layout until the
 * collect sequence closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusWindow : MonoBehaviour {
    public GameObject Vertical;
    public GameObject Horizontal;
	
	private const string DAILY_BONUS_PREVIOUS_COLLECT_TIME = "PreviousTimeDailyCollected";
	private const string DAILY_BONUS_CURRENT_DAY = "CurrentDailyBonusDay";
	
	public UILabel[] DailyBonusCoinsHorizontal;
    public UILabel[] DailyBonusCoinsVertical;

	public UISprite[] ChestsHorizontal;
    public UISprite[] ChestsVertical;

    public GameObject[] BonusObjectsHorizontal;
    public GameObject[] BonusObjectsVertical;

    public GameObject SplashHorizontal;
    public GameObject SplashVertical;

    public ParticleSystem CoinsSplashHorizontal;
    public ParticleSystem CoinsSplashVertical;

    public GameObject[] CollectedObjetsHorizontal;
    public GameObject[] CollectedObjetsVertical;

    public GameObject[] NotCollectedObjectsHorizontal;
    public GameObject[] NotCollectedObjectsVertical;

    public GameObject TodayEffectHorizontal;
    public GameObject TodayEffectVertical;

    public UISprite HeadSpriteHorizontal;
    public UISprite HeadSpriteVertical;

    Coroutine headController;

    public UISprite BG;

    const string CURRENT_DAILY_RAY = "currentDailyRay";

    bool isClickable;

    public GameObject FinalHeadPosition;
    public ParticleSystem VerticalFX;
    public ParticleSystem HorizontalFX;

    /// <summary>
    /// Only acts when the wrong layout is showing, so a rotation costs one swap and later frames
    /// return early.
    /// </summary>
    void Update() {
        if (Screen.width > Screen.height) {
            if (Horizontal.activeSelf) {
                return;
            }
            Horizontal.SetActive(true);
            Vertical.SetActive(false);
            BG.height = 720;
        }
        else {
            if (Vertical.activeSelf) {
                return;
            }
            Vertical.SetActive(true);
            Horizontal.SetActive(false);
            BG.height = 1400;
        }
    }
    
	
	public void Initialize() {
        if (Screen.width > Screen.height) {
            Horizontal.SetActive(true);
            Vertical.SetActive(false);
            BG.height = 720;
        }
        else {
            Vertical.SetActive(true);
            Horizontal.SetActive(false);
            BG.height = 1400;
        }
        
        
        // Each seventh-day head reward advances this ray; once it passes 3 the window is never
        // opened.
        int currentRay = PlayerPrefs.GetInt(CURRENT_DAILY_RAY, 1);
        if (currentRay > 3) {
            return;
        }
		int currentDay = PlayerPrefs.GetInt(DAILY_BONUS_CURRENT_DAY, 0);
		// Day 0 stamps the current time as the last collect, so the 24-hour clock for the next
		// reward starts from now.
		if (currentDay == 0) {
			UIController.Instance.SetOpenedWindowType(WindowType.Daily);
			PlayerPrefs.SetInt(DAILY_BONUS_CURRENT_DAY, 0);
			PlayerPrefs.SetString(DAILY_BONUS_PREVIOUS_COLLECT_TIME, DateTime.UtcNow.Ticks.ToString());
			UIController.Instance.StarterMenu.SetActive(false);
		}
		if (!_checkIsBonusActive()) {
			return;
		}
		_initialize(PlayerPrefs.GetInt(DAILY_BONUS_CURRENT_DAY, 0));
	}

	private bool _checkIsBonusActive() {
		DateTime now = new DateTime(DateTime.UtcNow.Ticks);
		
		long stringTime = long.Parse(PlayerPrefs.GetString(DAILY_BONUS_PREVIOUS_COLLECT_TIME, "0"));
		DateTime previousTime = new DateTime(stringTime);
		
		// Elapsed hours since the last collect decide the case: for example, 30 hours gives true,
		// 10 hours gives false, and 50 hours resets the streak.
		TimeSpan HoursCount = new TimeSpan(now.Ticks - previousTime.Ticks);
	
		// Day 0 is always active, so the first reward and a restarted streak never wait 24 hours.
		if ((HoursCount.TotalHours >= 24 && HoursCount.TotalHours <= 48) || PlayerPrefs.GetInt(DAILY_BONUS_CURRENT_DAY, 0) == 0) {
			return true;
		}
		// After a missed day the streak restarts and Initialize runs again with day 0, which opens
		// the window itself. This call returns false so the outer Initialize does not open it a
		// second time.
		if (HoursCount.TotalHours > 48) {
			PlayerPrefs.SetInt(DAILY_BONUS_CURRENT_DAY, 0);
			PlayerPrefs.SetString(DAILY_BONUS_PREVIOUS_COLLECT_TIME, "0");
			Initialize();
			return false;
		}
		return false;
	}
	
	private void _initialize(int currentDay) {
		UIController.Instance.SetOpenedWindowType(WindowType.Daily);
		isClickable = true;
		// The stored day keeps rising past 6, so the modulo maps it onto the seven slots; a stored
		// day of 9 shows slot 2.
		currentDay %= 7;
		
		foreach (GameObject obj in CollectedObjetsHorizontal) 
			obj.SetActive(false);
        foreach (GameObject obj in CollectedObjetsVertical)
            obj.SetActive(false);

        // Requires DailyBonusCoins and the vertical labels to be at least as long as the
        // horizontal label array.
        for (int i = 0; i < DailyBonusCoinsHorizontal.Length; i++) {
            DailyBonusCoinsHorizontal[i].text = GameData.Instance.DailyBonus.DailyBonusCoins[i].ToString();
            DailyBonusCoinsVertical[i].text = GameData.Instance.DailyBonus.DailyBonusCoins[i].ToString();
        }
		
		// Slots before today show the last chest frame and the collected marker; for currentDay 3,
		// slots 0 to 2 are marked.
		for (int i = 1; i <= currentDay; i++) {
			ChestsHorizontal[i - 1].spriteName = "chest_1_6";
            ChestsVertical[i - 1].spriteName = "chest_1_6";
            CollectedObjetsHorizontal[i - 1].SetActive(true);
            CollectedObjetsVertical[i - 1].SetActive(true);
            NotCollectedObjectsHorizontal[i - 1].SetActive(false);
            NotCollectedObjectsVertical[i - 1].SetActive(false);
        }

        TodayEffectHorizontal.transform.position = BonusObjectsHorizontal[currentDay].transform.position;
        TodayEffectHorizontal.SetActive(true);

         TodayEffectVertical.transform.position = BonusObjectsVertical[currentDay].transform.position;
        TodayEffectVertical.SetActive(true);
		gameObject.SetActive(true);
		UIController.Instance.StarterMenu.SetActive(false);
		// Stays blocked until OnCollectedBonus finishes and clears it.
		UIController.Instance.InputController.InputBlocked = true;
        // The ray picks which head day seven unlocks, and OnCollectedBonus finds that head by
        // matching this sprite name in the gallery. Any other ray value leaves the sprite as it
        // is.
        switch (PlayerPrefs.GetInt(CURRENT_DAILY_RAY, 1)) {
            case 1:
                HeadSpriteHorizontal.spriteName = "char_player_28";
                HeadSpriteVertical.spriteName = "char_player_28";
                break;
            case 2:
                HeadSpriteHorizontal.spriteName = "char_player_29";
                HeadSpriteVertical.spriteName = "char_player_29";
                break;
            case 3:
                HeadSpriteHorizontal.spriteName = "char_player_30";
                HeadSpriteVertical.spriteName = "char_player_30";
                break;
        }
    }
	
	/// <summary>
	/// Cycles char_player_1 through char_player_26 every 0.2 s: after 26 the counter becomes 27,
	/// the modulo turns it into 0, and the bump returns it to 1.
	/// </summary>
	public IEnumerator HeadSwitcher() {
		int currentSprite = 1;
		while (true) {
			yield return new WaitForSeconds(0.2f);
            HeadSpriteHorizontal.spriteName = "char_player_" + currentSprite.ToString();
            HeadSpriteVertical.spriteName = "char_player_" + currentSprite.ToString();
            currentSprite++;
			currentSprite %= 27;
			if (currentSprite == 0)
				currentSprite++;
		}
			
	}
	
	
	public void OnClickGet() {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        // The click sound plays even on ignored taps; the flag stops a second tap from collecting
        // twice while OnCollectedBonus runs.
        if (!isClickable) {
			return;
		}
		isClickable = false;
		
		StartCoroutine(OnCollectedBonus());
	}
	
	private IEnumerator OnCollectedBonus() {
        TodayEffectHorizontal.SetActive(false);
        TodayEffectVertical.SetActive(false);
        int currentChest = PlayerPrefs.GetInt(DAILY_BONUS_CURRENT_DAY);
		// Slots 0 to 5 pay coins and slot 6 unlocks a head.
		currentChest %= 7;

		if (currentChest < 6) {

            SplashHorizontal.transform.position = BonusObjectsHorizontal[currentChest].transform.position;
            SplashVertical.transform.position = BonusObjectsVertical[currentChest].transform.position;

            CollectedObjetsHorizontal[currentChest].SetActive(true);
            CollectedObjetsVertical[currentChest].SetActive(true);

            NotCollectedObjectsHorizontal[currentChest].SetActive(false);
            NotCollectedObjectsVertical[currentChest].SetActive(false);

            CoinsSplashHorizontal.Play();
            CoinsSplashVertical.Play();
			
			// Steps the chest through frames chest_1_1 to chest_1_6 at 0.05 s each, about 0.3 s in
			// all. It ends on the frame that _initialize uses for collected days.
			for (int i = 1; i <= 6; i++) {
				if (currentChest < 6) {
					ChestsHorizontal[currentChest].spriteName = "chest_1_" + i;
					ChestsVertical[currentChest].spriteName = "chest_1_" + i;
				}
				yield return new WaitForSeconds(0.05f);
			}
			int coins = GameData.Instance.DailyBonus.DailyBonusCoins[currentChest];
			GameController.Instance.StartCoroutine(coinsGiver(coins));
		}
		else {
            // Advancing the ray makes the next week offer the next head; after the third head the
            // ray exceeds 3 and Initialize stops opening the window.
            PlayerPrefs.SetInt(CURRENT_DAILY_RAY, PlayerPrefs.GetInt(CURRENT_DAILY_RAY, 1) + 1);
            foreach (GalleryElement head in GameController.Instance.uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>()) {
                // Matches against the horizontal sprite name, which _initialize set from the ray.
                if (head.gameObject.GetComponent<UISprite>().spriteName.Equals(HeadSpriteHorizontal.spriteName))                
                {
                    SoundController.Instance.PlaySound(SoundType.NewSkin);
                    StartCoroutine(headOpener());
                    GameController.Instance.UnlockSkin(head.Number);
                    head.IsUnlocked = true;
                    head.OnClickElement();
                    yield return new WaitForSeconds(0.3f);
                }

            }
        }
		PlayerPrefs.SetString(DAILY_BONUS_PREVIOUS_COLLECT_TIME, DateTime.UtcNow.Ticks.ToString());
		// The day is stored without wrapping; for example 6 becomes 7, which reads as slot 0 next
		// time.
		PlayerPrefs.SetInt(DAILY_BONUS_CURRENT_DAY, PlayerPrefs.GetInt(DAILY_BONUS_CURRENT_DAY, 0) + 1);
		yield return new WaitForSeconds(1f);
		UIController.Instance.SetOpenedWindowTypeToNone();
		if (Tower.Instance != null && Tower.Instance.TowerLevel < 5) {
			// The cost is indexed by the saved TowerLevel pref.
			UIController.Instance.SetTowerButton(true, GameData.Instance.Tower.TowerImprovementsCost[PlayerPrefs.GetInt("TowerLevel")]);
		}
		gameObject.SetActive(false);
		UIController.Instance.StarterMenu.SetActive(true);
		UIController.Instance.InputController.InputBlocked = false;
	}
	
	/// <summary>
	/// Adds one coin every 0.01 s, so for example 100 coins take about a second; it runs on the
	/// GameController, so it goes on past the window's 1 s close.
	/// </summary>
	private IEnumerator coinsGiver(int amount) {
		int current = 0;
		while (current < amount) {
			++current;
			GameController.Instance.AddCoins(1, false, true);
			yield return new WaitForSeconds(0.01f);
		}
	}

    private IEnumerator headOpener() {
        VerticalFX.gameObject.SetActive(true);
        HorizontalFX.gameObject.SetActive(true);
        VerticalFX.Play(true);
        HorizontalFX.Play(true);
        float time = 0f;
        float step = 0.02f;
        float length = 0.5f;
        // Orientation is sampled once, so only the sprite visible at the start moves, even if the
        // screen rotates mid-animation.
        bool orientationHorizontal = Screen.width > Screen.height;
        Vector3 finalHeadPosition = FinalHeadPosition.transform.position;
        Vector3 finalSize = Vector3.one * 3f;
        Vector3 startPosition = orientationHorizontal ? HeadSpriteHorizontal.gameObject.transform.position : HeadSpriteVertical.gameObject.transform.position;
        // With step 0.02 and length 0.5, each of about 25 steps adds 4% of the distance, and the
        // scale grows by 0.08 per step, from an assumed 1 to 3.
        Vector3 positionStep = (finalHeadPosition - startPosition) * (step / length);
        Vector3 sizeStep = (finalSize - Vector3.one) * (step / length);
        while (time < length) {
            if (orientationHorizontal) {
                HeadSpriteHorizontal.gameObject.transform.position += positionStep;
                HeadSpriteHorizontal.gameObject.transform.localScale += sizeStep;
            }
            else {
                HeadSpriteVertical.gameObject.transform.position += positionStep;
                HeadSpriteVertical.gameObject.transform.localScale += sizeStep;
            }

            yield return new WaitForSeconds(step);
            time += step;
        }
    }

}
