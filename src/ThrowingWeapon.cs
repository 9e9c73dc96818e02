/*
 * A thrown axe or arrow takes its speed and hit count from GameData at Initialize, flies right at
 * that speed plus the player's horizontal speed, and destroys itself after a short time. Each
 * enemy it touches takes damage and counts toward an achievement. An axe passes through until its
 * hit count runs out, and an arrow sticks to the first enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrowingWeapon : MonoBehaviour
{
    private float _speed;
    private float _penetrationRate;
    private Rigidbody2D _rigidbody;
    public BonusType currentType;
    Coroutine destroyer;

    public GameObject Tracer;


    public void Initialize(BonusType type)
    {
        currentType = type;
        _rigidbody = gameObject.GetComponent<Rigidbody2D>();

        switch (type)
        {
            case BonusType.Axe:
                _speed = GameData.Instance.ThrowingWeapons.AxeSpeed;
                _penetrationRate = GameData.Instance.ThrowingWeapons.AxePenetrationRate;
                _rigidbody.angularVelocity = GameData.Instance.ThrowingWeapons.AxeRotationSpeed;
                break;

            case BonusType.Bow:
                _speed = GameData.Instance.ThrowingWeapons.ArrowSpeed;
                _penetrationRate = GameData.Instance.ThrowingWeapons.ArrowPenetrationRate;
                break;

            // Other types only log an error, leaving speed at 0 and no spin.
            default:
                Debug.LogError("not throwable weapon selected: " + type.ToString());
                break;
        }

        // An axe lives 0.3 s and an arrow 0.5 s, unless a hit ends it first.
        if(type == BonusType.Axe)
            destroyer = StartCoroutine(Destroyer(0.3f));
        else
            destroyer = StartCoroutine(Destroyer(0.5f));

        // Adding the player's horizontal speed keeps the shot ahead of a moving player: ArrowSpeed
        // 20 with the player at 7 gives 27.
        _rigidbody.velocity = new Vector2(_speed, 0) + new Vector2(Player.Instance.GetComponent<Rigidbody2D>().velocity.x, 0);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Enemy")
        {
            _dealDamage(collider.gameObject);

            if (currentType == BonusType.Axe)
            {
                AchievementManager.IncrementAchievement(AchievementType.AxeEnemies, 1);
                _updatePenetrations();
            }
            else
            {
                AchievementManager.IncrementAchievement(AchievementType.BowEnemies, 1);
                _stickToEnemy(collider.gameObject);
            }       
        }
    }

    #region Нанесение урона вражескому объекту

    void _dealDamage(GameObject enemy)
    {
        enemy.GetComponentInParent<Enemy>().OnHitByThrowingWeapon();
    }

    void _updatePenetrations()
    {
        // Each enemy hit uses one pass: with AxePenetrationRate 2 the axe is destroyed on its
        // second enemy.
        _penetrationRate--;
        if(_penetrationRate <= 0)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Freezes the arrow on the enemy: it stops and loses its Rigidbody2D, is parented to the
    /// enemy, its timed destroy is cancelled and its collider removed, so it follows the enemy and
    /// hits nothing more.
    /// </summary>
    void _stickToEnemy(GameObject sticker)
    {
        Tracer.SetActive(false);

        if (_rigidbody != null)
            _rigidbody.velocity = Vector2.zero;


        Destroy (gameObject.GetComponent<Rigidbody2D>());

        // Subtracting -0.3 moves the arrow 0.3 further along z.
        transform.position -= new Vector3(0f, 0f, -0.3f);

        transform.parent = sticker.transform;



        if (destroyer != null)
        {
            StopCoroutine(destroyer);
        }

        Destroy(gameObject.GetComponent<BoxCollider2D>());
    }

    IEnumerator Destroyer(float length)
    {
        yield return new WaitForSeconds(length);
        Destroy(gameObject);
    }

    #endregion
}
