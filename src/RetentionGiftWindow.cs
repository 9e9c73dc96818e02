/*
 * Presents the gift chest. Initialize receives the next gift time, resets the chest sprite and
 * button, and marks the window as opened. Claiming stores that time under the same PlayerPrefs key
 * the label reads and switches the label to its countdown. It then runs GiftGiverCotroller, which
 * plays the chest animation, pays 75 coins one at a time and then closes the window.
 */
using System;
using System.Collections;
using UnityEngine;

public class RetentionGiftWindow : MonoBehaviour
{
    public GameObject GetGiftButton;
    public GameObject ReminderWindow;
    public DateTime NextChestTime;
    public UISprite ChestSprite;
    public ParticleSystem Coins;
    public GameObject Crown;
    private const string CHEST_OPEN_ANIMATION_NAME = "Chest_1_Drop";
    /// <summary>
    /// Must match the key in RetentionGiftLabelController, since both classes read and write the
    /// next gift time there.
    /// </summary>
    private const string PRIZE_VALUE = "retentionGiftTimer";
    private const string FIRST_DEATH_SHOW_REWARD = "firstDeathShowReward";

    public void Initialize(DateTime nextChestTime)
    {
        NextChestTime = nextChestTime;
        GetGiftButton.SetActive(true);
        ChestSprite.spriteName = "chest_1_1";
        Crown.SetActive(true);
        UIController.Instance.SetOpenedWindowType(WindowType.Retention);
    }

    public void OnClickGetGiftButton()
    {
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        // The button is hidden first so it cannot be claimed a second time while the sequence
        // runs.
        GetGiftButton.SetActive(false);
        StartCoroutine(GiftGiverCotroller());

        PlayerPrefs.SetString(PRIZE_VALUE, NextChestTime.Ticks.ToString());

        UIController.Instance.RetentionGiftLabel.GetPrizeObject.SetActive(false);
        UIController.Instance.RetentionGiftLabel.WaitForPrizeObject.SetActive(true);
        UIController.Instance.RetentionGiftLabel.StartCoroutine(UIController.Instance.RetentionGiftLabel.TimerUpdater());
    }

    public void OnClickRemindMe(bool doRemindMe)
    {
      
    }

    private void _openChest()
    {
        StartCoroutine(chestOpener());
    }

    private void _spawnCoins()
    {
        Coins.Play();
        Crown.SetActive(false);
    }

    private void _showReminder()
    {
       
    }

    /// <summary>
    /// Deactivating the object stops coroutines running on it, so the 3 s wait leaves the coin loop
    /// time to run before the window hides.
    /// </summary>
    private IEnumerator GiftGiverCotroller()
    {
        AchievementManager.IncrementAchievement(AchievementType.RetentionChest, 1, null);
        yield return new WaitForSeconds(0.3f);
        SoundController.Instance.PlaySound(SoundType.RetentionChest);
        _openChest();
        yield return new WaitForSeconds(0.1f);
        _spawnCoins();
        StartCoroutine(coinsGiver(75));
        yield return new WaitForSeconds(3f);
        _showReminder();
        UIController.Instance.SetOpenedWindowTypeToNone();
        gameObject.SetActive(false);
        // Only the first claim opens the death screen afterwards, because the flag stays at 1 from
        // then on.
        if (PlayerPrefs.GetInt(FIRST_DEATH_SHOW_REWARD, 0) == 0)
        {
            PlayerPrefs.SetInt(FIRST_DEATH_SHOW_REWARD, 1);
            UIController.Instance.DeathScreen.GetComponent<DeathScreen>().Initialize(true);
        }
    }

    private IEnumerator coinsGiver(int amount)
    {
        var current = 0;
        while(current < amount)
        {
            current++;
            // One coin is added per wait, 75 in all.
            GameController.Instance.AddCoins(1, false, true);
            yield return new WaitForSeconds(0.01f);
        }
    }

    private IEnumerator chestOpener()
    {
        // Shows frames chest_1_1 to chest_1_7, one every 0.04 s.
        for(int i = 1; i < 8; i++)
        {
            yield return new WaitForSeconds(0.04f);
            ChestSprite.spriteName = "chest_1_" + i;
        }
    }
}
