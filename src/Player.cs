/*
 * Drives the player: each tap through PerformMovement spends power, pushes the body right for a
 * fixed time and suspends gravity for a short flight. Contacts with islands, towers, chests,
 * bricks and enemies refill power and start a squash-and-stretch hop that calls _jump halfway
 * through. Movement, flight and hop run as separate coroutines kept in fields, so a new tap or
 * contact stops the old one before starting its replacement. currentBonus decides what taps and
 * enemy contacts do, and each deadly hit handler ends in _die, which stops every coroutine and
 * notifies UI, camera and listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sword to Bomb take 0 to 4: a chest picks its bonus by that number.
/// </summary>
public enum BonusType
{
    Sword, Axe, Bow, Shield, Bomb, None, Rage
}

public class Player : MonoBehaviour
{
    public Sprite HeadSpriteSpecial1;
    public Sprite HeadSpriteSpecial2;

    private float _jumpDelay;              //задержка перед прыжком (нужна для анимации)
    private float _jumpForce;              //высота прыжка
    private float _maximumJumpForce;       //максимальная высота прыжка
    private float _jumpSpeed;              //скорость горизонтального передвижения относительно платформы
    private float _jumpFlightDuration;     //время полета в воздухе
    private float _jumpMovementDuration;   //время движения относительно платформы вперед 
    private float _gravityScale;           //сила, с которой игрок прижимается к платформе в конце каждого прыжка
    private float _linearDrag;             //сопротивление для физики движения после прыжка
    private float _maximumSpeed;           //максимальная скорость

    public Rigidbody2D _rigidbody;          //рег. компонент rigidbody игрока
    public BoxCollider2D JumpCollider;      //регистрируем коллайдер для индикации перед столкновениями

    //корутины  начала прыжка, полета и движения вперед
    private Coroutine jumpingCoroutine;
    private Coroutine flyingCoroutine;
    private Coroutine movementCoroutine;
    /// <summary>
    /// Stopped and cleared by ApplyBonus before a new bonus is set, so a timed bonus held here
    /// cannot end the replacement.
    /// </summary>
    public Coroutine bonusCoroutine;


    public SpriteRenderer PlayerSkin;


    void Awake()
    {
        // The movement, hop and sword coroutines step every 0.02 s, so the frame rate limits how
        // finely those steps can actually land.
        Application.targetFrameRate = 100;
    }

    void Start()
    {
        Initialize();
    }

    const string CHOOSEN_TEST_HEAD_NUMBER = "choosenHeadName";

    const string ROULETTE_TUTOR_SHOWED = "rouletteTutorShowed";
    const string GAME_AFTER_RESPAWN = "gameAfterRespawn";

    /// <summary>
    /// Order matters: physics values and the rigidbody come first, then the bonus is cleared,
    /// IsDead reset and power refilled to 100. Only after that are the PlayerPrefs flags checked.
    /// </summary>
    public void Initialize()
    {
        _setPhysicsData();       
        _deactivateBonus();
        _initializeBattleData();
        _getPowerData();

        //если игра после возрождения - игрок сдвигается вперед и бонус сбрасывается
        if (PlayerPrefs.GetInt(GAME_AFTER_RESPAWN, 0) == 1)
        {
            // On a respawned run the player starts 10 units to the right with no bonus, and the
            // early return skips the test-head selection below.
            transform.position += new Vector3(10, 0, 0);
            ApplyBonus(BonusType.None, true);
            return;
        }

        //используется у тестеров при авторизации Любой головы без прокачки
        if (PlayerPrefs.GetInt(CHOOSEN_TEST_HEAD_NUMBER, 0) != 0)
        {
            // Finds the gallery element whose Number equals the stored value and clicks it, as if
            // it had been picked by hand; a stored 0 skips this.
            GalleryElement[] sriptWithTestButtons = GameController.Instance.uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>();
            foreach (GalleryElement item in sriptWithTestButtons)
                if (item.Number == PlayerPrefs.GetInt(CHOOSEN_TEST_HEAD_NUMBER, 0))
                    item.OnClickElement();
        }
    }

    public GameObject[] trails;
    public int[] headsEffects;
    public ParticleSystem[] EffectsOnHeads;
     /// <summary>
     /// Hides every trail, then shows only the chosen one; a number outside trails throws
     /// IndexOutOfRangeException after all trails are already hidden.
     /// </summary>
     public void SetTrail(int number)
    {
        foreach (var item in trails)
        {
            item.SetActive(false);
        }
        trails[number].SetActive(true);
    }

    /// <summary>
    /// headsEffects maps a head number to an index in EffectsOnHeads, and -1 means that head has no
    /// effect; all effects are stopped and hidden first.
    /// </summary>
    public void SetEffect(int number)
    {
        foreach (var item in EffectsOnHeads)
        {
            item.Stop();
            item.gameObject.SetActive(false);
        }

        if (headsEffects[number] != -1)
        {
            EffectsOnHeads[headsEffects[number]].gameObject.SetActive(true);
            EffectsOnHeads[headsEffects[number]].Play();
        }
    }

    #region _movement - канал передвижения игрока по X и по Y


    /// <summary>
    /// Called on each tap. Nothing happens after death, or unless power stays above zero after
    /// paying for the move.
    /// </summary>
    public void PerformMovement()
    { 

        if (IsDead || !_havePowerForMove())
            return;

        // Saved before _moveForvard zeroes the vertical velocity, so startFlying can add this
        // speed back once the flight ends.
        previousVelocityY = _rigidbody.velocity.y;
        _moveForvard();

        //если игрок еще в воздухе - останавливаем любой прыжок 
        if (jumpingCoroutine != null)
        {
            StopCoroutine(jumpingCoroutine);
            jumpingCoroutine = null;
        }

        if (flyingCoroutine != null)
        {
            StopCoroutine(flyingCoroutine);
            flyingCoroutine = null;
        }

        // A fresh flight always replaces the running one, so rapid taps keep gravity off until
        // _jumpFlightDuration after the last tap.
        flyingCoroutine = StartCoroutine(startFlying());

        // The camera changes size only on the first accepted tap of the run, because movedAlready
        // is never cleared.
        if (!movedAlready)
        {
            CameraContoller.Instance.ChangeSize();
            movedAlready = true;
        }
        
    }

    public void OnTriggeredDeathZone()
    {
        _die(false);
    }

    public bool CameraCamMove = false;
    #region механика  5.1

    public GameObject LevelDestroyer;


    bool movingForvard = false;
    float _endScaleY;
    float _endPositionY;
    bool movedAlready = false;

    /// <summary>
    /// Pays the power cost, fires a Bow or Axe bonus, hides the starter menu and moves the logo,
    /// then replaces any running move or hop with a new forward push.
    /// </summary>
    void _moveForvard()
    {
        if (IsDead)
            return;

        CameraCamMove = true;

        _spendPower();

        OnMovementActivateBonus();


        UIController.Instance.StarterMenu.SetActive(false);

        GameController.Instance.Logo.Move();


        // Dropping vertical speed makes each tap start level, whatever fall or rise was under way.
        _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 0f);


        //если движение в пред. момент начато - прерываем
        if (movementCoroutine != null)
        {
            StopCoroutine(movementCoroutine);
            movementCoroutine = null;
        }

        if(jumpingCoroutine != null)
        {
            StopCoroutine(jumpingCoroutine);
            jumpingCoroutine = null;
        }

        movementCoroutine = StartCoroutine(startMovement());
    }



    
    void _jump()
    {
        // Only a diagnostic: touching the "Island" layer logs an error, and the jump still
        // happens.
        LayerMask mask = 1 << LayerMask.NameToLayer("Island");
        
        if (GetComponent<Collider2D>().IsTouchingLayers(mask))
            Debug.LogError("island touching");

        SoundController.Instance.PlaySound(SoundType.Jump);
        // The boost is added only if it keeps vertical speed within the cap. With JumpForce 6 and
        // MaximumJumpForce 10, a body rising at 5 gets nothing, since 11 exceeds 10.
        if (_rigidbody.velocity.y + _jumpForce <= _maximumJumpForce)
            _rigidbody.velocity += new Vector2(0f, _jumpForce);

        SwordTracer.SetActive(false);
    }

    /// <summary>
    /// The hop lasts _jumpDelay: for the first half the skin shrinks toward _endScaleY and moves
    /// toward _endPositionY, then _jump fires and the skin grows back to its rest pose.
    /// </summary>
    IEnumerator startJumping()
    {


        
            PlayerSkin.transform.localScale = new Vector3(1, 1, 1);
            PlayerSkin.transform.localPosition = new Vector3(0, 0, 0);

            float time = 0f;
            float step = 0.02f;

            // Each 0.02 s step covers step / (half delay) of the distance. With _jumpDelay 0.2 and
            // _endScaleY 0.8, the fraction is 0.2 and scaleStep is 0.04, so about five steps take
            // the scale from 1 to 0.8.
            float scaleStep = (1 - _endScaleY) * (step / (_jumpDelay / 2));
            float positionStep = (0 - _endPositionY) * (step / (_jumpDelay / 2));

            while (time < _jumpDelay / 2)
            {
                yield return new WaitForSeconds(step);
                time += step;
                PlayerSkin.transform.localScale -= new Vector3(0, scaleStep);
                PlayerSkin.transform.localPosition -= new Vector3(0, positionStep);
            }

            // Sets the exact end pose, because the float time sum may run one step more or less
            // than planned.
            PlayerSkin.transform.localScale = new Vector3(1, _endScaleY, 1);
            PlayerSkin.transform.localPosition = new Vector3(0, _endPositionY, 0);

            _jump();

            time = 0;

            while (time < _jumpDelay / 2)
            {
                yield return new WaitForSeconds(step);
                time += step;
                PlayerSkin.transform.localScale += new Vector3(0, scaleStep);
                PlayerSkin.transform.localPosition += new Vector3(0, positionStep);
            }
        
            PlayerSkin.transform.localScale = new Vector3(1, 1, 1);
            PlayerSkin.transform.localPosition = new Vector3(0, 0, 0);
        

        // Clearing the field lets the next collision callback start another hop.
        jumpingCoroutine = null;

    }


    //полет после отрыва от поверхности
    IEnumerator startFlying()
    {
        // Gravity is off for the whole flight, so the body holds the height it reached when the
        // tap zeroed its vertical speed.
        _rigidbody.gravityScale = 0f;
        yield return new WaitForSeconds(_jumpFlightDuration);
        _rigidbody.gravityScale = _gravityScale;

        // Restores the vertical speed saved before the tap, only if the sum stays within
        // _maximumJumpForce.
        if (_rigidbody.velocity.y + previousVelocityY <= _maximumJumpForce)
            _rigidbody.velocity += new Vector2(0f, previousVelocityY);

        flyingCoroutine = null;
    }


    //движение вперед-назад
    IEnumerator startMovement(bool isForvard = true, bool isByBombEnemy = false)
    {
        // The direction and source choose the speed. With _jumpSpeed 7: forward is +7, a Shield
        // rebound 0, a bomber rebound -5 and any other rebound -3.5.
        bool isShield = currentBonus == BonusType.Shield;

        float speed;


        if (isForvard)
            speed = _jumpSpeed;

        else if (isShield)
            speed = 0;

        else if (isByBombEnemy)
            speed = -_jumpSpeed / 1.4f;

        else
            speed = -_jumpSpeed / 2;

        // The cap test adds _jumpSpeed whatever speed was chosen, so the same limit gates forward
        // pushes and rebounds.
        if (_rigidbody.velocity.x + _jumpSpeed <= _maximumSpeed)
            _rigidbody.velocity += new Vector2(speed, 0f);

        // While true, a flat wall contact in OnCollisionEnter2D triggers one extra _jump and
        // clears this flag.
        movingForvard = true;
       
        // Resets a squash that a cancelled hop left half done.
        PlayerSkin.transform.localScale = new Vector3(1, 1, 1);
        PlayerSkin.transform.localPosition = new Vector3(0, 0, 0);

        SoundController.Instance.PlaySound(SoundType.Move);
        yield return new WaitForSeconds(_jumpMovementDuration);

        // A point is scored only if the body is still moving right when the push ends; rebounds
        // and blocked moves score nothing.
        if (_rigidbody.velocity.x > 0f)
            GameController.Instance.AddPoints(1);


        movingForvard = false;
        // Horizontal motion is cut to zero, so each tap moves the player for exactly
        // _jumpMovementDuration.
        _rigidbody.velocity = new Vector2(0f, _rigidbody.velocity.y);
    }

    #endregion

   /// <summary>
   /// Written only in PerformMovement and read when a flight ends.
   /// </summary>
   float previousVelocityY;

    #endregion





    #region столкновения с объектами, смерть
    
    /// <summary>
    /// Set only by _initializeBattleData and _die. It blocks taps, collision handling and a second
    /// death.
    /// </summary>
    public bool IsDead
    {
        get; private set;
    }

    //особые головы защищают от врага, приземлившегося сверху
    public void OnEnemyDidLandedOnHead()
    {
        // Either special head sprite makes the player ignore an enemy landing on top.
        if (PlayerSkin.sprite == HeadSpriteSpecial1 || PlayerSkin.sprite == HeadSpriteSpecial2)
            return;

        _rigidbody.velocity = new Vector2(0f, -10f);
        _die(true);
    }

    public void OnEnemyDidHitWithAxe()
    {
        // A Shield absorbs one axe hit and is lost; without it the body falls, spins at a random
        // 360 to 1440 degrees per second, and dies.
        if (currentBonus == BonusType.Shield)
        {
            ApplyBonus(BonusType.None);
            return;
        }

        _rigidbody.velocity = new Vector2(0f, -5f);
        _rigidbody.freezeRotation = false;
        _rigidbody.angularVelocity = Random.Range(360f, 1440f);
        _die(true);
    }

    //отскок назад при столкновении с врагом спереди
    public void OnHitEnemyInFront(bool isBomber)
    {
        // Cancels the forward push and zeroes horizontal speed before the rebound, so the backward
        // speed is not added to forward motion.
        StopCoroutine(movementCoroutine);
        movementCoroutine = null;
        _rigidbody.velocity = new Vector2(0f, _rigidbody.velocity.y);
        movementCoroutine = StartCoroutine(startMovement(false, isBomber));
        SoundController.Instance.PlaySound(SoundType.HitEnemy);
        CameraContoller.Instance.Shake(false);
    }

    public void OnHitChestInFront()
    {
        StopCoroutine(movementCoroutine);
        movementCoroutine = null;
        _rigidbody.velocity = new Vector2(0f, _rigidbody.velocity.y);
        movementCoroutine = StartCoroutine(startMovement(false, false));
    }

    public void OnHitByBombExplosion()
    {
        AchievementManager.IncrementAchievement("BOMB_DEATH_ACHIEVEMENT_ID_1", 1);
        AchievementManager.IncrementAchievement("BOMB_DEATH_ACHIEVEMENT_ID_2", 1);
        _rigidbody.velocity = new Vector2(0f, 5f);
        _rigidbody.freezeRotation = false;
        _rigidbody.angularVelocity = Random.Range(-1440f, 1440f);
        _die(true);
    }

    public void OnHitByMill()
    {
        _rigidbody.freezeRotation = false;
        _rigidbody.angularVelocity = Random.Range(-1440f, 1440f);
        _rigidbody.velocity = new Vector2(0f, -10f);
        _die(true);
    }

    /// <summary>
    /// The IsDead guard makes repeat calls harmless. The body is flattened to two thirds of its
    /// height, gets gravity scale 10, and loses all coroutines of this behaviour, including the
    /// bonus timer and sword spin.
    /// </summary>
    void _die(bool withShaker = true)
    {
        if (IsDead)
            return;

        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y / 1.5f, transform.localScale.z);

        LevelController.Instance.SpawnBlood(transform.position);

        // LevelDestroyer is switched off as soon as the player dies.
        LevelDestroyer.SetActive(false);

        _rigidbody.gravityScale = 10f;
        IsDead = true;

        StopAllCoroutines();

        // Listeners run after IsDead is set, so they see the player as dead.
        if (On_player_Death != null)
            On_player_Death();

        if (withShaker)
            CameraContoller.Instance.Shake(true);


        UIController.Instance.OnPlayerDeath();
        CameraContoller.Instance.OnPlayerDeath();

        SoundController.Instance.PlaySound(SoundType.PlayerDeath);
    }

    /// <summary>
    /// Invoked once per death from _die, with no arguments.
    /// </summary>
    public System.Action On_player_Death;
    #endregion

    #region бонусы

    [Header("бонусы")]
    public GameObject SwordObject;
    public GameObject SwordTracer;
    public GameObject AxeObject;
    public GameObject BombObject;

    public GameObject BonusObject;
    public SpriteRenderer BonusSpriteRenderer;
    public Sprite BowSprite;
    public Sprite BombSprite;
    public Sprite SwordSprite;
    public Sprite AxeSprite;
    public Sprite ShieldSprite;
    public Sprite NoneSprite;

    public GameObject arrowPrefab;
    public GameObject axePrefab;

    /// <summary>
    /// None after Initialize; ApplyBonus sets it, and taps, enemy contacts and the axe hit read it.
    /// </summary>
    public BonusType currentBonus;
    /// <summary>
    /// Counts taps since the bonus was set, so throws happen on every Nth tap.
    /// </summary>
    int tapBonusCounter = 0;


    /// <summary>
    /// Only Sword and Bomb react here. A sword hit damages the enemy, plays a sound and spins the
    /// sword once.
    /// </summary>
    public void OnBonusCollidedEnemy(GameObject enemy)
    {
        if (currentBonus == BonusType.Sword)
        {
            AchievementManager.IncrementAchievement(AchievementType.SwordEnemies, 1);
            _dealDamage(enemy);
            SoundController.Instance.PlaySound(SoundType.SwordHit);
            _rotateSword();
        }

        else if (currentBonus == BonusType.Bomb)
        {
            _giveBombTo(enemy);  
        }
    }



    void _initializeBattleData()
    {
        IsDead = false;
    }

    /// <summary>
    /// OnCollisionStay2D also calls this each physics step while contact lasts, so resting on a
    /// surface refills power and restarts the hop as soon as the last one ends.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collider)
    {
        if (IsDead)
            return;

        switch (collider.gameObject.tag)
        {
            case "Island":
            case "Tower":
                // Every listed surface refills power to 100, so the tap limit counts only taps
                // made between touches.
                _setPowerTo100();

                foreach (var item in collider.contacts)
                {
                    // Only a contact whose normal is purely horizontal with negative x, during a
                    // forward push, gives the extra _jump; clearing movingForvard limits it to one
                    // per push.
                    if (item.normal.x < 0)
                    {
                        if (item.normal.y == 0 && movingForvard)
                        {
                            _jump();
                            movingForvard = false;
                        }
                    }
                }

                // The null check keeps a running hop from being restarted by each contact of the
                // same collision.
                if (jumpingCoroutine == null)
                    jumpingCoroutine = StartCoroutine(startJumping());
                break;


            case "Enemy":
                _setPowerTo100();

                foreach (var item in collider.contacts)
                {
                    // For enemies, a hop starts only on a contact whose normal is vertical with
                    // positive y; side contacts give none.
                    if (item.normal.x == 0)
                    {
                        if (item.normal.y > 0 && jumpingCoroutine == null)
                            jumpingCoroutine = StartCoroutine(startJumping());
                    }

                }

                break;


            case "Chest":
                _setPowerTo100();

                // A chest starts a hop on any contact, with no normal test.
                if (jumpingCoroutine == null)
                    jumpingCoroutine = StartCoroutine(startJumping());
                break;


            case "FallingBricks":
                _setPowerTo100();

                foreach (var item in collider.contacts)
                {
                    if (item.normal.x < 0)
                    {
                        if (item.normal.y == 0 && movingForvard)
                        {
                            _jump();
                            movingForvard = false;
                        }
                    }
                }

                if (jumpingCoroutine == null)
                    jumpingCoroutine = StartCoroutine(startJumping());
                break;

        }


    }


    private void OnTriggerEnter2D(Collider2D collider)
    {
    }

    /// <summary>
    /// Staying in contact acts as a new contact every physics step.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collisionInfo)
    {
        OnCollisionEnter2D(collisionInfo);
    }

    #region Взаимодействие с вражескими объектами по бонусам

    //обработка бонуса меч
    void _dealDamage(GameObject enemy)
    {
        // The Enemy component is looked up on the touched object or its parents.
        enemy.GetComponentInParent<Enemy>().OnHitByPlayerSword();
    }




    //обработка бонуса бомба
    void _giveBombTo(GameObject enemy)
    {
    }



    [ContextMenu("rotateSword")]
    public void _rotateSword()
    {
        StartCoroutine(rotateSwordCoroutine(0.2f, -360, true));
    }

    /// <summary>
    /// The sword turns finalAngle * period / rotationTime each step: 0.2 s with -360 gives -36
    /// degrees per 0.02 s, a full turn in about ten steps. The reset then removes the remainder
    /// left by float drift.
    /// </summary>
    IEnumerator rotateSwordCoroutine(float rotationTime, float finalAngle, bool isReturnAfterRotate)
    {
        SwordTracer.SetActive(true);

        float period = 0.02f;
        float time = 0f;
        while (time < rotationTime)
        {
            yield return new WaitForSeconds(period);
            time += period;

            SwordObject.transform.Rotate(new Vector3(0f, 0f, period / rotationTime * finalAngle));
        }
        SwordTracer.SetActive(false);

        if (isReturnAfterRotate)
            SwordObject.transform.rotation = Quaternion.identity;
    }

    #endregion





    /// <summary>
    /// Called on each paid tap; only Bow and Axe act on taps.
    /// </summary>
    void OnMovementActivateBonus()
    {
        if (currentBonus == BonusType.Bow)
            _launchArrow();
        else if (currentBonus == BonusType.Axe)
            _launchAxe();
    }
    

    void _launchArrow()
    {
        tapBonusCounter++;
        // Fires only on every Nth tap after the bow was set. With ArrowLaunchTapRate 3, taps 3, 6
        // and 9 shoot.
        if (tapBonusCounter % GameData.Instance.ThrowingWeapons.ArrowLaunchTapRate != 0)
            return;

        // The offset spawn position is overwritten at once, so the arrow starts at the player's
        // position.
        GameObject arrow = Instantiate(arrowPrefab, transform.position + new Vector3(10, -10, 0), Quaternion.identity);
        arrow.transform.position = transform.position;
        arrow.GetComponent<ThrowingWeapon>().Initialize(BonusType.Bow);
        SoundController.Instance.PlaySound(SoundType.BowShot);
    }




    void _launchAxe()
    {
        tapBonusCounter++;

        // Same counting as the bow with AxeLaunchTapRate; on a throw the held axe is hidden until
        // the next tap.
        if (tapBonusCounter % GameData.Instance.ThrowingWeapons.AxeLaunchTapRate == 0)
        {
            GameObject axe = Instantiate(axePrefab, transform.position + new Vector3(10, -1, 0), Quaternion.identity);
            axe.transform.position = transform.position;
            axe.GetComponent<ThrowingWeapon>().Initialize(BonusType.Axe);
            SoundController.Instance.PlaySound(SoundType.AxeThrow);
            AxeObject.SetActive(false);
        }

        else //воспроизвести анимацию удерживания топора
            AxeObject.SetActive(true);
    }



    /// <summary>
    /// The UI is told first; any timed bonus coroutine is stopped so it cannot clear this bonus
    /// later, then the old bonus is cleared and the new one set, which also resets the tap counter.
    /// </summary>
    public void ApplyBonus(BonusType bonusType, bool fromStart = false)
    {
        UIController.Instance.OnPlayerAppliedBonus(bonusType, fromStart);

        if (bonusCoroutine != null)
        {
            StopCoroutine(bonusCoroutine);
            bonusCoroutine = null;
        }

        _deactivateBonus();
        _activateBonus(bonusType);
    }


    float _getBonusDuration(BonusType bonusType)
    {
        BonusDurations bonusDurations = GameData.Instance.BonusDurations;

        switch (bonusType)
        {
            case BonusType.Axe:
                return bonusDurations.AxeDuration;

            case BonusType.Bomb:
                return bonusDurations.BombDuration;

            case BonusType.Bow:
                return bonusDurations.BowDuration;

            case BonusType.Shield:
                return bonusDurations.ShieldDuration;

            case BonusType.Sword:
                return bonusDurations.SwordDuration;
        }

        Debug.LogError("TYPE WAS NOT RECOGNISED");
        return 0;
    }

    Vector3 _getBonusRotation(BonusType type)
    {
        switch (type)
        {
            case BonusType.Axe:
                break;
        }

        return Vector3.one;
    }

    Vector2 _getBonusPosition(BonusType type)
    {
        return Vector2.one;
    }


    IEnumerator BonusEquipper(float duration, BonusType bonusType)
    {
        _deactivateBonus();
        _activateBonus(bonusType);

        yield return new WaitForSeconds(duration);

        _deactivateBonus();
    }

    void _activateBonus(BonusType bonusType)
    {
        currentBonus = bonusType;
        tapBonusCounter = 0;

        _setBonusVisual(bonusType);
    }

    void _deactivateBonus()
    {
        currentBonus = BonusType.None;
        tapBonusCounter = 0;
        _setBonusVisual(BonusType.None);
    }

    /// <summary>
    /// All held weapons are hidden first, so at most one shows. Axe, Bomb and Sword show a held
    /// object and end with no sprite, Bow and Shield only set a sprite, and Rage matches no case,
    /// so the sprite stays as it was.
    /// </summary>
    void _setBonusVisual(BonusType type)
    {
        AxeObject.SetActive(false);
        SwordObject.SetActive(false);
        BombObject.SetActive(false);

        switch (type)
        {
            case BonusType.Axe:

                BonusSpriteRenderer.sprite = AxeSprite;
                BonusSpriteRenderer.sprite = null;
                AxeObject.SetActive(true);
                break;

            case BonusType.Bomb:

                BonusSpriteRenderer.sprite = BombSprite;
                BonusSpriteRenderer.sprite = null;
                BombObject.SetActive(true);
                break;

            case BonusType.Bow:

                BonusSpriteRenderer.sprite = BowSprite;

                break;

            case BonusType.Shield:

                BonusSpriteRenderer.sprite = ShieldSprite;

                break;

            case BonusType.Sword:
                BonusSpriteRenderer.sprite = SwordSprite;
                BonusSpriteRenderer.sprite = null;
                SwordObject.SetActive(true);
                break;

            case BonusType.None:
                //свойства бонуса по умолчанию
                BonusSpriteRenderer.sprite = null;
                break;

        }
    }
    #endregion



    #region singleton

    static Player _player;

    public static Player Instance
    {
        get
        {
            // Searched on first use and cached; Unity's null check on a destroyed object makes the
            // getter search again.
            if (_player == null)
                _player = FindObjectOfType<Player>();

            return _player;
        }
    }

    #endregion


    #region физика, хеаддет

    /// <summary>
    /// Copies the tuning values from GameData.Player into fields, so values changed later take
    /// effect only after another Initialize.
    /// </summary>
    private void _setPhysicsData()
    {
        _jumpDelay = GameData.Instance.Player.JumpDelay;
        _jumpForce = GameData.Instance.Player.JumpForce;
        _maximumJumpForce = GameData.Instance.Player.MaximumJumpForce;
        _jumpSpeed = GameData.Instance.Player.JumpSpeed;
        _jumpFlightDuration = GameData.Instance.Player.JumpFlightDuration;
        _jumpMovementDuration = GameData.Instance.Player.JumpMovementDuration;
        _gravityScale = GameData.Instance.Player.GravityScale;
        _linearDrag = GameData.Instance.Player.LinearDrag;
        _maximumSpeed = GameData.Instance.Player.MaximumSpeed;
        _rigidbody = gameObject.GetComponent<Rigidbody2D>();

        // Gravity and drag are applied only when a Rigidbody2D exists on this object.
        if (_rigidbody != null)
        {
            _rigidbody.gravityScale = _gravityScale;
            _rigidbody.drag = _linearDrag;
        }

        _endScaleY = GameData.Instance.Player.FinalScaleCoefficent;
        _endPositionY = GameData.Instance.Player.FinalPositionCoefficent;

        // Also cleared when a run starts; _moveForvard sets it again on the first paid tap.
        CameraCamMove = false;
    }

    #endregion 

    #region сила хода

    private float _powerBarRestoringSpeed; 
    private float _powerCostPerOneMove;

    public UISprite PowerBar;

    /// <summary>
    /// Ranges from 0 to 100; 100 after Initialize and after each surface contact.
    /// </summary>
    float _currentPower;

    void _getPowerData()
    {
        _powerBarRestoringSpeed = GameData.Instance.Player.PowerBarRestoringSpeed;

        _powerCostPerOneMove = GameData.Instance.Player.PowerCostPerOneMove;

        _setPowerTo100(true);
    }


    bool _havePowerForMove()
    {
        // A move needs power left strictly above zero after paying. With cost 25: 100 to 75 to 50
        // to 25, then 25 - 25 = 0 refuses the tap, so three moves fit between refills.
        return _currentPower - _powerCostPerOneMove > 0;
    }

    void _spendPower()
    {
        _currentPower -= _powerCostPerOneMove;
        // Clamping keeps power from going below zero.
        if (_currentPower < 0)
            _currentPower = 0;

        _updatePowerBar();
    }

    void _setPowerTo100(bool fromStart = false)
    {
        // The achievement counts only a refill from a state where no move was possible, not the
        // refill done in Initialize.
        if (!_havePowerForMove() && !fromStart)
            AchievementManager.IncrementAchievement("OUT_OF_POWER_ACHIEVEMENT_ID", 1);

        _currentPower = 100f;
        _updatePowerBar();
    }

    IEnumerator powerBarUpdater()
    {
        yield return new WaitForSeconds(0.1f);


        float step = 0.05f;

        while (true)
        {
            if (_currentPower >= 0)
            {
                _currentPower += _powerBarRestoringSpeed;

                if (_currentPower > 100)
                    _currentPower = 100f;

                _updatePowerBar();
            }

            yield return new WaitForSeconds(step);

        }
    }

    void _updatePowerBar()
    {
    }

    #endregion
}
