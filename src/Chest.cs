/*
 * A chest that hops whenever it lands on an island, falling bricks or an enemy, and opens when the
 * player touches it. Initialize reads the jump settings from GameData and picks a random bonus.
 * Open plays the drop animation, spawns collected coins, gives the bonus to the player, and
 * resizes the collider once the animation length has passed. The isOpened flag is shared by Open,
 * _jump and _onHitByPlayer: once it is set, hops stop and the player's front-hit callback is no
 * longer raised.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Chest : MonoBehaviour
{
    public Animator chestAnimator;
    bool isOpened;
    public BonusType bonus;

    const string CHEST_OPEN_ANIMATION_NAME = "Chest_1_Drop";

    Rigidbody2D _rigidbody;
    float _jumpDelay;
    float _jumpForce;
    Coroutine jumpingCoroutine;
    bool _isBigJump;

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        _jumpDelay = GameData.Instance.Chest.JumpDelay;
        _jumpForce = GameData.Instance.Chest.JumpForce;

        _rigidbody = GetComponent<Rigidbody2D>();
        isOpened = false;
        _setBonusType();

        _isBigJump = false;
    }

    /// <summary>
    /// Successive landings alternate between two patterns: a double hop at 0.7 of the jump force,
    /// 0.3 s apart, and then a single full-force hop. Clearing jumpingCoroutine at the end lets the
    /// next qualifying collision start another run.
    /// </summary>
    public IEnumerator jumpController()
    {
        if(!_isBigJump)
        {
            yield return new WaitForSeconds(_jumpDelay);
            _jump(.7f);
            yield return new WaitForSeconds(.3f);
            _jump(.7f);
            _isBigJump = true;
        }
        else
        {
            yield return new WaitForSeconds(_jumpDelay);
            _jump();
            _isBigJump = false;
        }
        

        jumpingCoroutine = null;
    }

    void _jump(float amplifier = 1)
    {
        if (isOpened)
            return;

        // The hop adds to the current velocity rather than replacing it, so it stacks on any
        // upward speed that remains.
        _rigidbody.velocity += new Vector2(0, amplifier * _jumpForce);
    }

    public void Open()
    {
        if (isOpened)
            return;

        isOpened = true;

        int stateNameHash = Animator.StringToHash(CHEST_OPEN_ANIMATION_NAME);
        chestAnimator.Play(stateNameHash);

        // The clip length is found by name; if no clip carries that name, the collider is never
        // resized.
        AnimationClip[] animationClips = chestAnimator.runtimeAnimatorController.animationClips;
        float animationLenght = 0;

        foreach (AnimationClip clip in animationClips)
        {
            if (clip.name == CHEST_OPEN_ANIMATION_NAME)
            {
                animationLenght = clip.length;
                StartCoroutine(chestColliderChanger(animationLenght));
                break;
            }
        }

        _spawnCoins();
        _giveBonusToPlayer();

        SoundController.Instance.PlaySound(SoundType.OpenChest);

        AchievementManager.IncrementAchievement(AchievementType.MapChest);
    }

    void _setBonusType()
    {
        // Integer Range excludes its upper bound, so num is 0 to 4, and Enum.Parse on the digit
        // string yields the BonusType with that underlying value.
        int num = UnityEngine.Random.Range(0,5);

        bonus = (BonusType)System.Enum.Parse(typeof(BonusType), num.ToString());
    }

    void _giveBonusToPlayer()
    {
        Player.Instance.ApplyBonus(bonus);
    }

    void _spawnCoins()
    {
        LevelController.Instance.SpawnCollectedCoins<Chest>(this.transform.position);
    }

    void _onHitByPlayer()
    {
        _rigidbody.velocity += new Vector2(10, 0);
        if(!isOpened)
        {
            Player.Instance.OnHitChestInFront();
        }        
    }

    void OnCollisionEnter2D(Collision2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            foreach (ContactPoint2D point in collider.contacts)
            {
                // Only a purely horizontal normal with positive x counts as a side hit; any
                // vertical component, however small, skips it.
                if (point.normal.x > 0 && point.normal.y == 0)
                {
                    _onHitByPlayer();
                    break;
                }
            }
            // This runs after _onHitByPlayer, so on the first hit the player's front-hit callback
            // still sees the chest as unopened.
            if (!Player.Instance.IsDead)
            {
                Open();
            }
        }
        else if(collider.gameObject.tag == "Island" || collider.gameObject.tag == "FallingBricks" || collider.gameObject.tag == "Enemy")
        {
            if (jumpingCoroutine == null)
            {
                jumpingCoroutine = StartCoroutine(jumpController());
            }
        }
    }

    IEnumerator chestDestroyer(float animLenght)
    {
        yield return new WaitForSeconds(animLenght);

        GameObject.Destroy(this.gameObject);
    }

    IEnumerator chestColliderChanger(float animLength)
    {
        yield return new WaitForSeconds(animLength);

        GetComponent<BoxCollider2D>().size = new Vector2(2.2f, .75f);
        GetComponent<BoxCollider2D>().offset = new Vector2(-.18f, -.87f);
    }
}
