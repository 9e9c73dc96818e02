/*
 * Runs one enemy on a 2D physics body. Each time the object is enabled, Initialize reloads stats
 * for its EnemyType from GameData. Contacts with ground-like surfaces then start a
 * squash-and-stretch coroutine that calls _jump halfway through. Collisions, triggers and weapon
 * hits lead to push-back, damage and _die. _die invokes GameController's OnPlayerKilledSomebody
 * delegate, which every initialized enemy subscribes to, so nearby enemies can show emotion
 * bubbles. A player holding the bomb bonus can hand an enemy up to three timed bombs; each blast
 * damages enemies and EnemyBomb objects within a radius. Type-specific values sit behind
 * properties that log an error when used with the wrong type.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// In the order LevelController.SpawnEnemy picks them.
/// </summary>
public enum EnemyType
{
    /// <summary>
    /// Each value selects its own GameData stat block and sprite in _initializeAccordingToType.
    /// </summary>
    Simple, Axe, Shield, Bomb, Big
}

/// <summary>
/// The value indexes Enemy.EmotionHolders.
/// </summary>
public enum EnemyEmotionType
{
    /// <summary>
    /// NearDeath is rolled by survivors near another enemy's death, PlayerDeath when this enemy
    /// lands on the player, BigPunched on a side hit, EnemyDeath on its own death, and
    /// PlayerApproaching once per life within 7 units of the player.
    /// </summary>
    NearDeath, PlayerDeath, BigPunched, EnemyDeath, PlayerApproaching
}

/// <summary>
/// Per-life state is rebuilt in Initialize, so any field added here that changes during play must
/// also be reset there.
/// </summary>
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Squash targets for the skin at the low point of a jump cycle, used by startJumping.
    /// </summary>
    private float _endScaleY;
    private float _endPositionY;
    public SpriteRenderer EnemySkin;
    private Rigidbody2D _rigidbody;
    /// <summary>
    /// Non-null while a jump cycle runs. Collision handlers start a new cycle only when this is
    /// null, so cycles never overlap.
    /// </summary>
    private Coroutine jumpingCoroutine;
    /// <summary>
    /// Lowered by _applyDamageToSelf; the enemy dies when it reaches zero or below.
    /// </summary>
    private int _health;
    private float _jumpForce;
    private float _jumpDelay;
    private float _gravityScale;

    /// <summary>
    /// Number of weak hops taken before one full-force jump; _currentSmallJumps counts toward it.
    /// </summary>
    private int _smallJumpsBeforeBig;

    public EnemyType type;
    public Sprite DeathSprite;
    public Sprite DeathSprite2;
    public SpriteRenderer EnemySprite;
    public Sprite SimpleEnemySprite, AxeEnemySprite, ShieldEnemySprite, BombEnemySprite, BigEnemySprite;

    public SpriteRenderer BloomSprite;

    public ParticleSystem BloodSystem;
    private void Start()
    {
    }

    /// <summary>
    /// Initialize runs first so a reused object starts with fresh stats before stuck weapons are
    /// removed.
    /// </summary>
    private void OnEnable()
    {
        Initialize();
        _clearArrows();
    }

    /// <summary>
    /// Thrown weapons that hit this enemy stay parented to it, so they are destroyed here to keep
    /// them from carrying over into the next life.
    /// </summary>
    private void _clearArrows()
    {
        ThrowingWeapon[] arrows = GetComponentsInChildren<ThrowingWeapon>();

        foreach (var arrow in arrows)
        {
            Destroy(arrow.gameObject);
        }
    }

    /// <summary>
    /// Undoes the subscription made in Initialize, so a disabled enemy stops reacting to other
    /// deaths.
    /// </summary>
    private void OnDisable()
    {
        if (GameController.Instance != null)
        {
            GameController.Instance.OnPlayerKilledSomebody -= OnPlayerKilledMate;
        }
    }

    //shield
    public GameObject ShieldObject;
    /// <summary>
    /// While true, OnHitByThrowingWeapon and OnHitByPlayerSword return without damage, and
    /// _applyForceFromPlayer divides the push. Small hops and landings raise it; the big jump drops
    /// it.
    /// </summary>
    bool _shieldIsActive;
    private float _shieldMD; //shield movement decreace
    /// <summary>
    /// Divisor for the player's push force. Only Shield and Big store it; any other type logs an
    /// error and reads 0.
    /// </summary>
    private float _shieldMovementDecrease
    {
        get
        {
            if (type == EnemyType.Shield || type == EnemyType.Big)
            {
                return _shieldMD;
            }
            else
            {
                Debug.LogError("getting shield data for wrong type: " + type);
                return 0;
            }
        }
        set
        {
            if (type == EnemyType.Shield || type == EnemyType.Big)
            {
                _shieldMD = value;
            }
            else
            {
                Debug.LogError("settign shield data for wrong type: " + type);
            }
        }
    }

    //bomb
    private float _bombAD; //bomb activation distance
    private float _bombED; //bomb explosion delay
    /// <summary>
    /// Same guard pattern as the shield value: only a Bomb enemy stores it, and any other type logs
    /// an error and reads 0.
    /// </summary>
    private float _bombActivationDistance
    {
        get
        {
            if (type == EnemyType.Bomb)
            {
                return _bombAD;
            }
            else
            {
                Debug.LogError("getting bomb data for wrong type: " + type);
                return 0;
            }
        }
        set
        {
            if (type == EnemyType.Bomb)
            {
                _bombAD = value;
            }
            else
            {
                Debug.LogError("settign bomb data for wrong type: " + type);
            }
        }
    }
    private float _bombExplosionDelay
    {
        get
        {
            if (type == EnemyType.Bomb)
            {
                return _bombED;
            }
            else
            {
                Debug.LogError("getting bomb data for wrong type: " + type);
                return 0;
            }
        }
        set
        {
            if (type == EnemyType.Bomb)
            {
                _bombED = value;
            }
            else
            {
                Debug.LogError("settign bomb data for wrong type: " + type);
            }
        }
    }

    //axe
    private float _axeAD; //axe attack delay
    private float _axeAL; //axe Attack lenght
    private bool _isAttacking;
    /// <summary>
    /// Axe-only values; for other types the setters log an error and drop the value, and the
    /// getters return 0.
    /// </summary>
    private float _axeAttackDelay
    {
        get
        {
            if (type == EnemyType.Axe)
            {
                return _axeAD;
            }
            else
            {
                Debug.LogError("getting sword data for wrong type: " + type);
                return 0;
            }
        }
        set
        {
            if (type == EnemyType.Axe)
            {
                _axeAD = value;
            }
            else
            {
                Debug.LogError("settign sword data for wrong type: " + type);
            }
        }
    }
    private float _axeAttackLength
    {
        get
        {
            if (type == EnemyType.Axe)
            {
                return _axeAL;
            }
            else
            {
                Debug.LogError("getting sword data for wrong type: " + type);
                return 0;
            }
        }
        set
        {
            if (type == EnemyType.Axe)
            {
                _axeAL = value;
            }
            else
            {
                Debug.LogError("settign sword data for wrong type: " + type);
            }
        }
    }
    /// <summary>
    /// Set true by _axeAttack at the top of a jump and false by _axeIdle at the start of each jump
    /// cycle. On non-Axe enemies a read logs an error and returns false.
    /// </summary>
    public bool IsAttacking
    {
        get
        {
            if (type == EnemyType.Axe)
            {
                return _isAttacking;
            }
            else
            {
                Debug.LogError("getting sword data for wrong type: " + type);
                return false;
            }
        }
        set
        {
            if (type == EnemyType.Axe)
            {
                _isAttacking = value;
            }
            else
            {
                Debug.LogError("setting sword data for wrong type: " + type);
            }
        }
    }
    /// <summary>
    /// Small hops taken since the last full-force jump; reset on the big jump and in Initialize.
    /// </summary>
    private int _currentSmallJumps;
    /// <summary>
    /// Vertical velocity from the previous FixedUpdate, compared with the current one to find the
    /// top of an Axe enemy's jump.
    /// </summary>
    private float previousSpeedY;
    /// <summary>
    /// Non-null from a big jump until 0.1 s after the shield drops. Landings do not raise the
    /// shield while it is set.
    /// </summary>
    Coroutine shieldDeactivator;
    /// <summary>
    /// Alternates on successive side hits while the player has the bomb bonus: the first hit gives
    /// a bomb, the second only clears the flag, and the third gives another bomb.
    /// </summary>
    bool bombGotten;
    public bool IsDead = false;
    public GameObject[] PlayerBomb;
    /// <summary>
    /// Number of PlayerBomb slots in use and the index of the next one. GetBomb stops at 3, and
    /// only Initialize resets it, so an enemy carries at most three bombs per life.
    /// </summary>
    int activeBombNum;
    int explosionBombNum;
    public GameObject axeObject;

    public GameObject TracerAxe;

    public GameObject EmotionObject, EmotionSingle, EmotionDouble;
    public Sprite SingleEmot, DoubleEmot;
    public TextMesh EmotionText;
    public GameObject[] EmotionHolders;
    /// <summary>
    /// Bubble offset saved by _die before the bubble is reparented, and restored by Initialize.
    /// </summary>
    Vector3 _emotionLocalPosition;

    /// <summary>
    /// Order matters here. _initializeAccordingToType must fill _gravityScale before it is applied
    /// to the rigidbody. The bomb loop must run before activeBombNum is zeroed.
    /// </summary>
    public void Initialize()
    {
        IsDead = false;
        bombGotten = false;
        axeObject.SetActive(false);
        previousSpeedY = 0;
        // _die turns the skin collider into a trigger so the corpse falls through; this restores
        // solid contact.
        EnemySkin.GetComponent<Collider2D>().isTrigger = false;
        foreach (var bomb in PlayerBomb)
        {
            bomb.SetActive(false);
        }
        BloomSprite.color = new Color(1, 1, 1, 0);
        if (jumpingCoroutine != null)
        {
            StopCoroutine(jumpingCoroutine);
            jumpingCoroutine = null;
        }
        _initializeAccordingToType(type);
        _rigidbody = gameObject.GetComponent<Rigidbody2D>();
        _rigidbody.freezeRotation = true;
        _rigidbody.gravityScale = _gravityScale;
        _rigidbody.velocity = Vector2.zero;
        _currentSmallJumps = 0;
        // Every type uses the Simple enemy's squash targets.
        _endScaleY = GameData.Instance.SimpleEnemy.FinalScaleCoefficent;
        _endPositionY = GameData.Instance.SimpleEnemy.FinalPositionCoefficent;
        // Bomb slots used in an earlier life go back to their depth.
        for (int i = 0; i < activeBombNum; i++)
        {
            // Reverses the -0.5 z shift applied by _getBombVisually to each slot that was used.
            PlayerBomb[i].transform.position += new Vector3(0, 0, 0.5f);
        }
        activeBombNum = 0;
        explosionBombNum = 0;
        _onPlayerApproachEmotionShowed = false;
        // The matching removal is in OnDisable and OnDestroy.
        GameController.Instance.OnPlayerKilledSomebody += OnPlayerKilledMate;
        if (EmotionObject != null)
        {
            EmotionObject.SetActive(false);
            // A bubble left behind by the last death comes back to its place on this enemy.
            if (EmotionObject.transform.parent != transform)
            {
                EmotionObject.transform.parent = transform;
                EmotionObject.transform.localPosition = _emotionLocalPosition;
            }
        }
    }

    /// <summary>
    /// Guarded properties check the type field, so it is assigned before any of them is set. The
    /// axe is hidden first and shown again only for Axe.
    /// </summary>
    private void _initializeAccordingToType(EnemyType enemyType)
    {
        type = enemyType;
        axeObject.SetActive(false);
        switch (type)
        {
            case EnemyType.Simple:
                _health = GameData.Instance.SimpleEnemy.HealthPoints;
                _jumpForce = GameData.Instance.SimpleEnemy.JumpForce;
                _jumpDelay = GameData.Instance.SimpleEnemy.JumpDelay;
                _gravityScale = GameData.Instance.SimpleEnemy.GravityScale;
                _smallJumpsBeforeBig = GameData.Instance.SimpleEnemy.SmallJumpsBeforeBig;
                EnemySprite.sprite = SimpleEnemySprite;
                break;
         
            case EnemyType.Big:
                _health = GameData.Instance.BigEnemy.HealthPoints;
                _jumpForce = GameData.Instance.BigEnemy.JumpForce;
                _jumpDelay = GameData.Instance.BigEnemy.JumpDelay;
                _gravityScale = GameData.Instance.BigEnemy.GravityScale;
                _smallJumpsBeforeBig = GameData.Instance.BigEnemy.SmallJumpsBeforeBig;
                // Big stores its MovementDecreaser in the shield divisor, which its guard allows.
                // Big is divided by it whether or not a shield is up.
                _shieldMovementDecrease = GameData.Instance.BigEnemy.MovementDecreaser;
                EnemySprite.sprite = BigEnemySprite;
                break;

            case EnemyType.Axe:
                _health = GameData.Instance.AxeEnemy.HealthPoints;
                _jumpForce = GameData.Instance.AxeEnemy.JumpForce;
                _jumpDelay = GameData.Instance.AxeEnemy.JumpDelay;
                _gravityScale = GameData.Instance.AxeEnemy.GravityScale;
                _axeAttackDelay = GameData.Instance.AxeEnemy.AttackDelay;
                _axeAttackLength = GameData.Instance.AxeEnemy.AttackLenght;
                _smallJumpsBeforeBig = GameData.Instance.AxeEnemy.SmallJumpsBeforeBig;
                EnemySprite.sprite = AxeEnemySprite;
                axeObject.SetActive(true);
                break;
            case EnemyType.Bomb:
                _health = GameData.Instance.BombEnemy.HealthPoints;
                _jumpForce = GameData.Instance.BombEnemy.JumpForce;
                _jumpDelay = GameData.Instance.BombEnemy.JumpDelay;
                _gravityScale = GameData.Instance.BombEnemy.GravityScale;
                _smallJumpsBeforeBig = GameData.Instance.BombEnemy.SmallJumpsBeforeBig;
                _bombActivationDistance = GameData.Instance.BombEnemy.BombActivationDistance;
                _bombExplosionDelay = GameData.Instance.BombEnemy.BombExplosionDelay;
                EnemySprite.sprite = BombEnemySprite;
                break;
            case EnemyType.Shield:
                _health = GameData.Instance.ShieldEnemy.HealthPoints;
                _jumpForce = GameData.Instance.ShieldEnemy.JumpForce;
                _jumpDelay = GameData.Instance.ShieldEnemy.JumpDelay;
                _gravityScale = GameData.Instance.ShieldEnemy.GravityScale;
                _smallJumpsBeforeBig = GameData.Instance.ShieldEnemy.SmallJumpsBeforeBig;
                _shieldMovementDecrease = GameData.Instance.ShieldEnemy.ShieldMovementDecreaser;
                EnemySprite.sprite = ShieldEnemySprite;
                break;
        }
    }

private void OnDestroy()
{
    if (GameController.Instance != null)
    {
            GameController.Instance.OnPlayerKilledSomebody -= OnPlayerKilledMate;
        }
}

/// <summary>
/// Runs for every subscribed enemy when any enemy dies. _die invokes it before setting IsDead, so
/// the dying enemy also rolls here at distance 0. For example, at x=12 a death at 8 gives 4 (a 41%
/// roll), while a death at 17.5 gives -5.5 (no roll).
/// </summary>
private void OnPlayerKilledMate(float deathPosition)
{
    if (IsDead)
    {
        return;
    }
    float distanceFromDeath = transform.position.x - deathPosition;
    
    if (distanceFromDeath < 5f && distanceFromDeath > -5f)
    {
        AskForEmotion(EnemyEmotionType.NearDeath, 40);
    }
}

/// <summary>
/// For an Axe enemy, the attack fires on the physics step where vertical speed turns from positive
/// to zero or less, which is the top of the jump.
/// </summary>
private void FixedUpdate()
{
    if (type == EnemyType.Axe)
    {
        if (previousSpeedY > 0f)
        {
            if (_rigidbody.velocity.y <= 0f)
            {
                    _axeAttack();
            }
        }
        previousSpeedY = _rigidbody.velocity.y;
    }
    _showEmotionOnPlayerApproach();
}

/// <summary>
/// Velocity is added to, not replaced. For example, with SmallJumpsBeforeBig = 2 and JumpForce 10,
/// the hops go +4, +4, +10, then repeat. A Shield enemy keeps its shield up during small hops and
/// starts dropping it on the big jump.
/// </summary>
private void _jump()
{
    {
        if (_currentSmallJumps < _smallJumpsBeforeBig)
        {
            _currentSmallJumps++;
            _rigidbody.velocity += new Vector2(0f, _jumpForce / 2.5f);
            if (type == EnemyType.Shield)
            {
                _shieldIsActive = true;
                ShieldObject.SetActive(true);
            }
        }
        else
        {
            _currentSmallJumps = 0;
            if (_rigidbody != null)
            {
                _rigidbody.velocity += new Vector2(0f, _jumpForce);
            }

            if (type == EnemyType.Shield)
            {
                shieldDeactivator = StartCoroutine(deactivateShield());
            }
        }
    }
}

/// <summary>
/// The shield goes down at the end of the current frame. The 0.1 s wait keeps shieldDeactivator set
/// so landing contacts cannot raise the shield again at once.
/// </summary>
private IEnumerator deactivateShield()
{
    yield return new WaitForEndOfFrame();
    _shieldIsActive = false;
    ShieldObject.SetActive(false);
    yield return new WaitForSeconds(0.1f);
    shieldDeactivator = null;
}

/// <summary>
/// One cycle lasts _jumpDelay. The first half squashes the skin from 1.12 to _endScaleY in 0.02 s
/// steps, then _jump fires, then the second half restores the skin. For example, with _jumpDelay
/// 0.6 and _endScaleY 0.8, each of about 15 steps shrinks the height by (0.32)*(0.02/0.3) ≈ 0.021.
/// </summary>
IEnumerator startJumping()
{
    if (type == EnemyType.Axe)
    {
        _axeIdle();
    }
    EnemySkin.transform.localScale = new Vector3(1.12f, 1.12f, 1.12f);
    EnemySkin.transform.localPosition = new Vector3(0f, 0f, -0.5f);
    float time = 0f;
    float step = 0.02f;

    float scaleStep = (1.12f - _endScaleY) * (step / (_jumpDelay / 2f));
    float positionStep = (0f - _endPositionY) * (step / (_jumpDelay / 2f));

    while (time < _jumpDelay / 2f)
    {
        yield return new WaitForSeconds(step);
        time += step;
        if (EnemySkin != null)
        {
            EnemySkin.transform.localScale -= new Vector3(0f, scaleStep);
            EnemySkin.transform.localPosition -= new Vector3(0f, positionStep);
        }
    }

    // The step count can drift by one because time is summed in floats, so the exact end pose is
    // set after each loop.
    if (EnemySkin != null)
    {
        EnemySkin.transform.localScale = new Vector3(1.12f, _endScaleY, 1.12f);
        EnemySkin.transform.localPosition = new Vector3(0f, _endPositionY, -0.5f);
    }

    _jump();
    time = 0f;
    while (time < _jumpDelay / 2f)
    {
        yield return new WaitForSeconds(step);
        time += step;
        if (EnemySkin != null)
        {
            EnemySkin.transform.localScale += new Vector3(0f, scaleStep);
            EnemySkin.transform.localPosition += new Vector3(0f, positionStep);
        }
    }

    if (EnemySkin != null)
        {
            EnemySkin.transform.localScale = new Vector3(1.12f, 1.12f, 1.12f);
            EnemySkin.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        }
    // Clearing the handle lets the next ground contact start another cycle.
    jumpingCoroutine = null;
}

/// <summary>
/// Only contacts whose normal.x is exactly 0 count as landings. The breaks in the Player case leave
/// the contact loop, so one collision gives at most one head landing or one side hit.
/// </summary>
private void OnCollisionEnter2D(Collision2D collider)
{
    if (IsDead)
    {
        return;
    }
    switch (collider.gameObject.tag)
    {
        // Enemy is treated as ground, so enemies standing on each other keep hopping.
        case "Island":
        case "Enemy":
        case "FallingBricks":
        case "Chest":
            {
                foreach (ContactPoint2D contactPoint in collider.contacts)
                {
                    if (contactPoint.normal.x == 0)
                    {
                            if (jumpingCoroutine == null && gameObject.activeSelf)
                            {
                                jumpingCoroutine = StartCoroutine(startJumping());

                            }
                            // Landing raises the shield again unless a big-jump deactivation is
                            // still pending.
                            if (type == EnemyType.Shield && shieldDeactivator == null)
                            {

                                _shieldIsActive = true;
                                ShieldObject.SetActive(true);
                            }
                    }
                }
                break;
            }
        case "Player":
            {
                foreach (ContactPoint2D contactPoint in collider.contacts)
                {
                    if (contactPoint.normal.x == 0)
                    {
                        // The player is hit only while this enemy is not rising.
                        if (contactPoint.normal.y > 0 && !IsDead)
                        {
                                if (_rigidbody.velocity.y <= 0f)
                                {
                                    AskForEmotion(EnemyEmotionType.PlayerDeath, 50);
                                    Player.Instance.OnEnemyDidLandedOnHead();
                                    if (jumpingCoroutine == null)
                                    {
                                        jumpingCoroutine = StartCoroutine(startJumping());
                                    }
                                    break;
                                }
                            
                        }
                    }
                    // A contact with normal.x above 0 and normal.y exactly 0 is treated as the
                    // player striking from the side.
                    if (contactPoint.normal.x > 0)
                    {
                        if (contactPoint.normal.y == 0)
                        {
                                _onHitByPlayer(type == EnemyType.Bomb);
                                break;
                        }
                    }
                }
                break;
            }
        case "DeathZone":
            {
                _die();
                break;
            }
    }
}

/// <summary>
/// Runs the enter logic on every physics step of a resting contact, so a grounded enemy starts its
/// next jump as soon as a cycle ends. It is skipped below 15 FPS. Player contacts are skipped so
/// that head landings and side hits fire once per touch.
/// </summary>
private void OnCollisionStay2D(Collision2D collisionInfo)
{
    if(GameController.Instance != null && GameController.Instance.FpsCounter.CurrentFPS < 15)
    {
        return;
    }
    if (collisionInfo.collider.gameObject.tag == "Player")
    {
            return;
    }
    OnCollisionEnter2D(collisionInfo);
}

private void OnTriggerEnter2D(Collider2D collider)
{
    switch (collider.gameObject.tag)
    {
        case "DeathZone":
            {
                // A trigger death zone stops the body and sets it spinning before it dies.
                _rigidbody.velocity = Vector2.zero;
                _rigidbody.freezeRotation = false;
                _rigidbody.angularVelocity = UnityEngine.Random.Range(-1760f, 1760f);
                _die();
                break;
            }
        case "Mill":
            {
                _onHitByMill();
                break;
            }
    }
}
/// <summary>
/// Throws the enemy straight down at speed 10 with random spin, then kills it whatever its health.
/// </summary>
private void _onHitByMill()
{
    if (_rigidbody == null) return;
    _rigidbody.freezeRotation = false;
    _rigidbody.angularVelocity = UnityEngine.Random.Range(-1440f, 1440f);
    _rigidbody.velocity = new Vector2(0f, -10f);
    _die();
}
public void OnHitByThrowingWeapon()
{
    // A raised shield blocks the hit entirely, with no blood and no damage.
    if (type == EnemyType.Shield && _shieldIsActive==true)
    {
        return;
    }
    // At 1 HP this default one-point hit is lethal, so the body is first knocked up and spun.
    // Higher health takes the damage with no knock.
    if (_health == 1)
    {
        _rigidbody.freezeRotation = false;
        _rigidbody.angularVelocity = UnityEngine.Random.Range(-1440f, -360f);
        _rigidbody.velocity += new Vector2(.5f, 3f);
    }
    GetDamage();
}

public void OnHitByPlayerSword()
{
    if (type == EnemyType.Shield && _shieldIsActive == true)
    {
        return;
    }
    if (_health == 1)
    {
        _rigidbody.freezeRotation = false;
        _rigidbody.angularVelocity = UnityEngine.Random.Range(-1440f, -360f);
        _rigidbody.velocity += new Vector2(.5f, 3f);
    }
    GetDamage();
}
/// <summary>
/// Every side hit rolls BigPunched at 51%, pushes the enemy, notifies the player and spawns
/// slobber. A bomb is handed over only per the bombGotten alternation.
/// </summary>
private void _onHitByPlayer(bool isBomber)
{
    AskForEmotion(EnemyEmotionType.BigPunched, 50);
    _applyForceFromPlayer();
    Player.Instance.OnHitEnemyInFront(isBomber);
    LevelController.Instance.SpawnSlobber(transform.position);

    if (Player.Instance.currentBonus == BonusType.Bomb && !bombGotten)
    {
        bombGotten = true;
        GetBomb();
    }
    else
    {
        bombGotten = false;
    }
}
/// <summary>
/// Replaces horizontal speed and keeps vertical speed. The base is 22, or 26.4 with Rage. A raised
/// shield or the Big type divides it, for example 22/2 = 11. A Bomb enemy is not pushed.
/// </summary>
private void _applyForceFromPlayer()
{
    float forceMagnitude = 22f;
    if (Player.Instance.currentBonus == BonusType.Rage)
    {
        forceMagnitude *= 1.2f;
    }
    if ((type == EnemyType.Shield && _shieldIsActive == true) || type == EnemyType.Big)
    {
        forceMagnitude /= _shieldMovementDecrease;
    }
    else if (type == EnemyType.Bomb)
    {
        forceMagnitude = 0;
    } 
    _rigidbody.velocity = new Vector2(forceMagnitude, _rigidbody.velocity.y); 
}

/// <summary>
/// Blood spawns even when the enemy is already dead; _die then returns early.
/// </summary>
public void GetDamage(int damage = 1)
{
    _spawnBlood(transform.position);
    _applyDamageToSelf(damage);
}

private void _applyDamageToSelf(int damage)
{
    _health -= damage;
    if (_health <= 0)
    {
        _die();
    }
}

/// <summary>
/// IsDead makes repeated calls no-ops. StopAllCoroutines cancels the jump cycle, axe swings, shield
/// timer and any pending bomb countdown before the death blink starts.
/// </summary>
private void _die()
{
    if (IsDead)
    {
        return;
    }
    // Invoked while IsDead is still false, which is why this enemy's own OnPlayerKilledMate
    // handler also runs.
    if (GameController.Instance != null && GameController.Instance.OnPlayerKilledSomebody != null)
    {
        GameController.Instance.OnPlayerKilledSomebody(transform.position.x);
    }
    EnemySkin.GetComponent<Collider2D>().isTrigger = true;
    IsDead = true;
    EnemySprite.sprite = LevelController.Instance.CurrentSeason == Seasons.Classic ? DeathSprite : DeathSprite2;

    LevelController.Instance.SpawnCollectedCoins<Enemy>(transform.position);

    StopAllCoroutines();
    StartCoroutine(death());

    // The bubble is hidden here; the EnemyDeath roll below may show it again under its new parent.
    if (EmotionObject != null)
    {
        EmotionObject.SetActive(false);
        // The emotion bubble is moved off this object so it can outlive the despawn.
        // emotionStopper later hides it, and Initialize brings it back on reuse.
        _emotionLocalPosition = EmotionObject.transform.localPosition;
        EmotionObject.transform.parent = LevelController.Instance.transform;
    }
    AskForEmotion(EnemyEmotionType.EnemyDeath, 15);
    GameController.Instance.AddDeath();
    SoundController.Instance.PlaySound(type == EnemyType.Big ? SoundType.BigOrcDeath : SoundType.SmallOrcDeath);
    AchievementManager.IncrementAchievement(AchievementType.KillEnemies, 1);
}

private void _spawnBlood(Vector3 position)
{
    LevelController.Instance.SpawnBlood(position);
}

/// <summary>
/// Toggles the bloom six times, 0.15 s apart: off, on, off, on, off, on (about 0.9 s). After that
/// the object goes to the pool, or is destroyed if it is a Bomb enemy.
/// </summary>
private IEnumerator death()
{
    float step = 0.15f;
    var alpha = 0.8f;
    int bloomTimes = 6;
    for (var i = 0; i < bloomTimes; i++)
    {
        if (BloomSprite == null)
        {
            break;
        }
        if (i % 2 == 0)
        {
            BloomSprite.color = new Color(1, 1, 1, 0);
        }
        else
        {
            BloomSprite.color = new Color(1, 1, 1, alpha);
        }
        yield return new WaitForSeconds(step);

    }
    if (type != EnemyType.Bomb)
    {
        EZ_Pooling.EZ_PoolManager.Despawn(this.transform);
    }
    else
    {
        Destroy(gameObject);
    }

}

/// <summary>
/// Each call shows one more bomb and starts its own countdown, so up to three bombs can count down
/// at once.
/// </summary>
public void GetBomb()
{
    if (activeBombNum < 3)
    {
        StartCoroutine(explosionController());
    }
}
private void _getBombVisually()
{
    // Each used slot is pulled 0.5 toward the camera in z; Initialize pushes it back.
    PlayerBomb[activeBombNum].transform.position -= new Vector3(0, 0, 0.5f);
    PlayerBomb[activeBombNum].SetActive(true);
    activeBombNum++;
}

/// <summary>
/// Hides every slot, including bombs still counting down, and spawns and plays a new explosion
/// prefab for each blast.
/// </summary>
private void _explodeBombVisually()
{
    foreach (var bomb in PlayerBomb)
    {
        bomb.SetActive(false);
    }
    explosionBombNum++;
    GameObject _explosion = Instantiate(LevelController.Instance.Explosion, transform.position, Quaternion.identity);
    ParticleSystem[] systems = _explosion.GetComponentsInChildren<ParticleSystem>();
    foreach (var system in systems)
    {
        system.Play();
    }
}

IEnumerator explosionController()
{
    _getBombVisually();
    // The delay and radius come from the shared weapon data, not from this enemy's bomb
    // properties.
    yield return new WaitForSeconds(GameData.Instance.MeeleWeapons.BombExplosionDelay);
    _explode();
}

/// <summary>
/// Other enemies inside the radius are flung along their offset times 7 and take 10 damage; for
/// example, an enemy 2 units to the right gets velocity (14, 0). This enemy then takes 10 itself.
/// Each EnemyBomb in range gets distance/50, for example 3 → 0.06.
/// </summary>
private void _explode()
{
    _explodeBombVisually();
    SoundController.Instance.PlaySound(SoundType.BombExplosion);
    Enemy[] enemies = FindObjectsOfType<Enemy>();
    foreach (var enemy in enemies)
    {
        float distance = (transform.position - enemy.transform.position).magnitude;
        if (distance < GameData.Instance.MeeleWeapons.BombExplosionRadius && enemy != this)
        {
            enemy.GetComponent<Rigidbody2D>().velocity = (enemy.transform.position - transform.position) * 7f;
            enemy.GetDamage(10);
        }
    }
    GetDamage(10);
    EnemyBomb[] enemyBombs = FindObjectsOfType<EnemyBomb>();

    foreach (var bomb in enemyBombs)
    {
        float distance = (transform.position - bomb.transform.position).magnitude;
        if (distance < GameData.Instance.MeeleWeapons.BombExplosionRadius)
        {
            bomb.GetComponent<Rigidbody2D>().velocity = (bomb.transform.position - transform.position) * 7f;
            bomb.CallExplode(distance / 50f);
        }
        
    }
    AchievementManager.IncrementAchievement(AchievementType.BombEnemies, 1);
}

/// <summary>
/// Non-Axe callers log an error and do nothing.
/// </summary>
private void _axeAttack()
{
    if (type != EnemyType.Axe)
    {
        Debug.LogError("not axe enemy trying to attack with axe!");
        return;
    }
    IsAttacking = true;
    _setAnimationAxeAttack();
    
}

private void _setAnimationAxeAttack()
{
    // Swings toward 140 degrees over half the attack length.
    StartCoroutine(axeRotation(_axeAttackLength / 2f, 140));
}

private void _axeIdle()
{
    if (type != EnemyType.Axe)
    {
        Debug.LogError("not axe enemy trying to idle with axe!");
        return;
    }
    IsAttacking = false;
    
}
private void _setAnimationAxeIdle()
{
    StartCoroutine(axeRotation(_axeAttackLength / 3f, -70));
}

/// <summary>
/// Each 0.02 s step rotates by period/rotationTime of finalAngle, but the loop runs only for
/// rotationTime/4, so the swing covers about a quarter of finalAngle. For example, with
/// rotationTime 0.4 and 140 degrees, 5 steps of 7 degrees make 35 degrees. The tracer shows during
/// a hold of periods*8, the axe swings back the same way, and world rotation is then snapped to
/// zero.
/// </summary>
private IEnumerator axeRotation(float rotationTime, float finalAngle)
{
    TracerAxe.SetActive(true);
    float period = 0.02f;
    float time = 0;
    float periods = rotationTime / 4f;
    while (time < periods)
    {
        yield return new WaitForSeconds(period);
        
        time += period;

        axeObject.transform.Rotate(new Vector3(0, 0, 1) * (period / rotationTime) * finalAngle, Space.Self);
    }
    yield return new WaitForSeconds(periods * 8);
    TracerAxe.SetActive(false);
    time = 0;
    while (time < periods)
    {
        yield return new WaitForSeconds(period);

        time += period;

        axeObject.transform.Rotate(new Vector3(0, 0, 1) * (period / rotationTime) * -finalAngle, Space.Self);
    }
    axeObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
}

/// <summary>
/// Random.Range(0, 100) gives 0 to 99 and the test is &lt;=, so a percent of 40 passes on 41 of 100
/// values. A failed roll also hides any bubble that is showing.
/// </summary>
public void AskForEmotion(EnemyEmotionType type, int posibilityPercent)
{
    if (Player.Instance.IsDead)
    {
        return;
    }
    int posibility = UnityEngine.Random.Range(0, 100);
    if (posibility <= posibilityPercent)
    {
        _showEmotion(type);
    }
    else
    {
        if (EmotionObject != null)
        {
            EmotionObject.SetActive(false);
        }
    }
}

/// <summary>
/// A Random.Range(1, 3) roll picks a one-emotion or two-emotion bubble. Only the single bubble uses
/// the emotion: it picks a random child sprite of EmotionHolders at the enum's index, so that array
/// must follow EnemyEmotionType's order.
/// </summary>
private void _showEmotion(EnemyEmotionType emotion)
{
    if (EmotionObject == null)
    {
        return;
    }
    // After a death emotion the bubble is hidden 1.5 s later. That coroutine runs on
    // GameController because this object's coroutines stop on despawn.
    if (emotion == EnemyEmotionType.EnemyDeath)
    {
        GameController.Instance.StartCoroutine(emotionStopper());
    }
    if (EmotionObject != null)
    {
        EmotionObject.SetActive(true);
        EmotionDouble.SetActive(false);
        EmotionSingle.SetActive(false);
    }
    int emotionIndex = (int)emotion;
    int singleOrDouble = UnityEngine.Random.Range(1, 3);
    if (singleOrDouble == 1)
    {
        EmotionObject.GetComponent<SpriteRenderer>().sprite = SingleEmot;
        EmotionSingle.SetActive(true);
        SpriteRenderer[] singleRenderers = EmotionHolders[emotionIndex].GetComponentsInChildren<SpriteRenderer>();
        Sprite singleSprite = singleRenderers[UnityEngine.Random.Range(0, singleRenderers.Length)].sprite;
        EmotionSingle.GetComponentInChildren<SpriteRenderer>().sprite = singleSprite;
    }
    else if (singleOrDouble == 2)
    {
        if (EmotionObject != null)
        {
            EmotionObject.GetComponent<SpriteRenderer>().sprite = DoubleEmot;
            EmotionDouble.SetActive(true);
        }
    }

    EmotionObject.SetActive(true);
}

/// <summary>
/// Runs on GameController, so it still hides the reparented bubble after this enemy despawns.
/// </summary>
IEnumerator emotionStopper()
{
    yield return new WaitForSeconds(1.5f);
    if (EmotionObject != null)
    {
        EmotionObject.SetActive(false);
    }
}

/// <summary>
/// Cleared by Initialize, so the approach emotion can fire once per life.
/// </summary>
private bool _onPlayerApproachEmotionShowed;
/// <summary>
/// At 100, every roll from 0 to 99 passes, so the 7-unit distance is checked on each FixedUpdate
/// until the player gets close. That single approach then gives one 11% roll.
/// </summary>
private int _onPlayerApproachEmotionShowPosibility = 100;

private void _showEmotionOnPlayerApproach()
{
    if (_onPlayerApproachEmotionShowed)
    {
        return;
    }
    int posibility = UnityEngine.Random.Range(0, 100);
    if (posibility <= _onPlayerApproachEmotionShowPosibility)
    {
        float distanceToPlayer = (transform.position-Player.Instance.transform.position).magnitude; 
        if (distanceToPlayer < 7f)
        {
            _onPlayerApproachEmotionShowed = true;
            AskForEmotion(EnemyEmotionType.PlayerApproaching, 10);
        }
    }
}

}
