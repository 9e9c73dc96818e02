/*
 * Drives the timed gift button. The next gift time is stored as UTC ticks in PlayerPrefs under
 * PRIZE_VALUE, a key RetentionGiftWindow also writes. A second key holds an index into the
 * configured list of wait minutes. Initialize shows either the ready button or the countdown,
 * which TimerUpdater refreshes each second until the time passes and then swaps back to the ready
 * button. Clicking the ready button opens the gift window with the next gift time, and the window
 * saves that time when the gift is claimed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RetentionGiftLabelController : MonoBehaviour
{
    public GameObject GetPrizeObject;
    public GameObject WaitForPrizeObject;
    public UILabel TimeTillPrizeLabel;
    private const string PRIZE_VALUE = "retentionGiftTimer";
    private const string RETENTION_GIFT_CURRENT_TIMER_VALUE = "retentionGiftCurrentTimerValue";
    public GameObject GiftWindow;
    public float[] _retentionGiftInMinutes;
    public UISprite buttonContent;
    public UILabel WinGiftLabel;
    private Coroutine buttonSwitcherCoroutine;
    private Coroutine blinkControllerCoroutine;

    [ContextMenu("инит")]
    public void Initialize()
    {
        GetPrizeObject.SetActive(false);
        WaitForPrizeObject.SetActive(false);
        // With no saved time the stored value parses as 0, so the gift counts as ready.
        if (_giftIsReady)
        {
            GetPrizeObject.SetActive(true);
            if (blinkControllerCoroutine == null) blinkControllerCoroutine = StartCoroutine(blinkController());
        }
        else
        {
            WaitForPrizeObject.SetActive(true);
            StartCoroutine(TimerUpdater());
        }

        // Checking the handle keeps Initialize and OnEnable from starting a second copy of the
        // loop.
        if (buttonSwitcherCoroutine == null) buttonSwitcherCoroutine = StartCoroutine(buttonSwitcher());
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

    private IEnumerator buttonSwitcher()
    {
        var currentStep = 0;
        // The button alternates between this light blue and white every 0.4 s.
        var blue = new Color(195/255f, 161/255f, 1);
        while (true)
        {
            if (currentStep%2 == 0)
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
    private IEnumerator blinkController()
    {
        while (true)
        {
            // Any color other than red turns red, so the label flips between red and white every
            // 0.4 s from whatever color it starts with.
            if (WinGiftLabel.color == Color.red)
            {
                WinGiftLabel.color = Color.white;
            }
            else
            {
                WinGiftLabel.color = Color.red;
            }
            yield return new WaitForSeconds(0.4f);
        }
    }

    public void OnCkickGetGift()
    {
        // Ignored while another window is open or while the gift is not ready.
        if (UIController.Instance.OpenedWindow != WindowType.None) return;
        if (!GetPrizeObject.activeSelf) return;
        GetPrizeObject.SetActive(false);
        WaitForPrizeObject.SetActive(false);
        _showGiftWindow();
        WaitForPrizeObject.SetActive(true);
    }

    private void _showGiftWindow()
    {
        GiftWindow.SetActive(true);
        var newTime = DateTime.UtcNow;
        // The stored index picks the wait before the following gift; with three entries it goes 0,
        // 1, 2 and then stays at 2, so the last wait repeats from then on.
        var currentTimerValueForRetentionGift = int.Parse(PlayerPrefs.GetString(RETENTION_GIFT_CURRENT_TIMER_VALUE, "0"));

        var deltaTime = GameData.Instance.RetentionGift.GiftInMinutes[currentTimerValueForRetentionGift];
        // The list values are whole minutes, added to the current UTC time.
        newTime += (new TimeSpan(0, deltaTime, 0));

        if (currentTimerValueForRetentionGift == GameData.Instance.RetentionGift.GiftInMinutes.Length - 1)
        {
            Debug.Log("Switching to new Timer");
        }
        else
        {
            currentTimerValueForRetentionGift++;
        }
        
        PlayerPrefs.SetString(RETENTION_GIFT_CURRENT_TIMER_VALUE, currentTimerValueForRetentionGift.ToString());

        // The window only holds this time; it is written to PRIZE_VALUE when the player takes the
        // gift.
        GiftWindow.GetComponent<RetentionGiftWindow>().Initialize(newTime);
        StartCoroutine(TimerUpdater());
        
    }

    private bool _giftIsReady
    {
        get
        {
            // One second is added to now, so the gift counts as ready up to a second before the
            // stored time.
            var nowTicks = DateTime.UtcNow.Ticks + new TimeSpan(0, 0, 1).Ticks;
            var nextGiftTicks = long.Parse(PlayerPrefs.GetString(PRIZE_VALUE, "0"));
            if (nowTicks >= nextGiftTicks)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    private bool _checkIsGiftReady()
    {
        var now = DateTime.UtcNow.Ticks;
        var previouslyCollectedTimerValue = long.Parse(PlayerPrefs.GetString(PRIZE_VALUE, "0"));
        if (now >= previouslyCollectedTimerValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void _setNextGiftIn(int days, int hours, int minutes, int seconds)
    {
        var currentUtcTime = new DateTime(DateTime.UtcNow.Ticks);
        currentUtcTime = currentUtcTime.AddDays(days);
        currentUtcTime = currentUtcTime.AddHours(hours);
        currentUtcTime = currentUtcTime.AddMinutes(minutes);
        currentUtcTime = currentUtcTime.AddSeconds(seconds);
        var newTimerTicks = currentUtcTime.Ticks;

        PlayerPrefs.SetString(PRIZE_VALUE, newTimerTicks.ToString());
    }

    private string _timerValueFromTwoTicksValues(Int64 ticks1, Int64 ticks2)
    {
        // ticks2 is the later time: a gap of 3725 seconds gives 0 days, 1 hour, 2 minutes and 5
        // seconds, shown as "1:02:05".
        var resultDate = new TimeSpan(ticks2 - ticks1);

        var days = resultDate.Days;
        int hours = resultDate.Hours;
        int minutes = resultDate.Minutes;
        int seconds = resultDate.Seconds;
        string secondsPrefix = seconds < 10 ? "0" : string.Empty;
        string minutesPrefix = minutes < 10 ? "0" : string.Empty;

        string result = string.Empty;
        // Leading units are dropped when zero, and hours are never padded: 2 days 3 h 4 min 5 s
        // gives "2:3:04:05", and 45 seconds gives "0:45".
        if (days > 0)
        {
            result = days + ":" + hours + ":" + minutesPrefix + minutes + ":" + secondsPrefix + seconds;
        }
        else if (hours > 0)
        {
            result = hours + ":" + minutesPrefix + minutes + ":" + secondsPrefix + seconds;
        }
        else if (minutes > 0)
        {
            result = minutesPrefix + minutes + ":" + secondsPrefix + seconds;
        }
        else
        {
            result = "0:" + secondsPrefix + seconds;
        }

        return result;
    }

    public IEnumerator TimerUpdater()
    {
        // Ends once the gift is ready and leaves the ready button shown.
        while (!_giftIsReady)
        {
            var timerValue = _timerValueFromTwoTicksValues(DateTime.UtcNow.Ticks, long.Parse(PlayerPrefs.GetString(PRIZE_VALUE, "0")));
            TimeTillPrizeLabel.text = timerValue;
            yield return new WaitForSeconds(1f);
        }
        WaitForPrizeObject.SetActive(false);
        GetPrizeObject.SetActive(true);
    }

    [ContextMenu("обнулить счетчики")]
    public void SetDefault()
    {
        // Resets both the index and the stored time, so the next check finds the gift ready.
        PlayerPrefs.SetString(RETENTION_GIFT_CURRENT_TIMER_VALUE, "0");
        PlayerPrefs.SetString(PRIZE_VALUE, "0");
    }
}
