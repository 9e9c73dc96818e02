/*
 * Drives one tower block. A tap on it, from InputController or Tower, saves its level under
 * lastTowerLevel, applies its bonus, moves the player to its height and makes it the only lit
 * block via Tower.DeactivateAllVisually. Lighting turns on the torch, light and bonus effects and
 * fades the light sprite in, while deactivating hides them and shows the off marker. Every 20th
 * tap on level 2 or 3 swaps the player's head sprite.
 */
using UnityEngine;
using System.Collections;

public class TowelLevel : MonoBehaviour
{
    public GameObject TorchEffect;
    public GameObject LightEffect;

    private SpriteRenderer _lightSprite;
    public Coroutine lightControllerCoroutine;

    public ParticleSystem BonusEffect;
    public GameObject BonusTurnedOff;

    public BonusType bonusForCurrentLevel;

    /// <summary>
    /// Cached in Start, so InputController's OverlapPoint check needs Start to have run first.
    /// </summary>
    public BoxCollider2D Collider { get; private set; }

    public int TowerLevel;
    /// <summary>
    /// Same key as in Tower, which reads it to choose the block to reapply.
    /// </summary>
    private const string LAST_TOWER_ACTIVE_LEVEL = "lastTowerLevel";

    private int touchesCount;

    void Start()
    {
        Collider = GetComponent<BoxCollider2D>();
        _lightSprite = LightEffect.GetComponent<SpriteRenderer>();

        DeactivateVisually();

        touchesCount = 0;
    }

    public void OnClickThisLevel()
    {
        PlayerPrefs.SetInt(LAST_TOWER_ACTIVE_LEVEL, this.TowerLevel);

        Player.Instance.ApplyBonus(bonusForCurrentLevel, true);
        // Only y changes, to this block's world y; x and z stay as they were.
        Player.Instance.transform.position = new Vector3(Player.Instance.transform.position.x, transform.position.y, Player.Instance.transform.position.z);

        Tower.Instance.DeactivateAllVisually();
        ActivateVisually();

        touchesCount++;
        _checkTouches();
    }

    private void _checkTouches()
    {
        if (TowerLevel != 3 && TowerLevel != 2)
        {
            return;
        }

        // Counts of 20, 40, 60 and so on trigger the swap. Tower's automatic clicks also add to
        // the counter.
        if ((touchesCount % 20) == 0)
        {
            if (TowerLevel == 2)
            {
                Player.Instance.PlayerSkin.sprite = Player.Instance.HeadSpriteSpecial1;
            }
            else if(TowerLevel == 3)
            {
                Player.Instance.PlayerSkin.sprite = Player.Instance.HeadSpriteSpecial2;
            }
        }
    }

    public void DeactivateVisually()
    {
        TorchEffect.SetActive(false);
        LightEffect.SetActive(false);

        BonusEffect.gameObject.SetActive(false);
        BonusEffect.Play();
        BonusEffect.Pause();
        BonusTurnedOff.SetActive(true);
    }

    private IEnumerator oneFramer()
    {
        BonusEffect.Play();
        yield return new WaitForEndOfFrame();
        BonusEffect.Pause();
    }

    public void ActivateVisually()
    {
        TorchEffect.SetActive(true);
        LightEffect.SetActive(true);

        BonusEffect.gameObject.SetActive(true);
        BonusEffect.Play();
        BonusTurnedOff.SetActive(false);

        // Stops any running fade so that two fades don't raise alpha together.
        if (lightControllerCoroutine != null)
        {
            StopCoroutine(lightControllerCoroutine);
            lightControllerCoroutine = null;
        }

        lightControllerCoroutine = StartCoroutine(lightController());
    }

    private IEnumerator lightController()
    {
        float step = 0.02f;
        float length = 0.5f;

        // 0.02 / 0.5 gives 0.04 alpha per 0.02 s step, which is 25 steps from 0 to full over about
        // half a second.
        float colorStep = 1f * (step / length);

        _lightSprite.color = new Color(1, 1, 1, 0);

        while (_lightSprite.color.a != 1)
        {
            _lightSprite.color = _lightSprite.color + new Color(0, 0, 0, colorStep);

            yield return new WaitForSeconds(step);
        }
    }
}
