/*
 * A bomb enemy that explodes when struck by a chest, thrown weapon, mill or non-bomb enemy, or
 * when touched by a player without a bonus. A player carrying a bonus instead starts the countdown
 * on the child zone controller. Exploding hits the player if in range, pushes and damages nearby
 * enemies, and sets off nearby bombs after a distance-based delay. It then plays a particle effect
 * and destroys itself. The isExloding flag turns every explosion request after the first into a
 * no-op.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBomb : MonoBehaviour
{
    private bool isExloding = false;
    public GameObject ExplosionGO;

    private void OnCollisionEnter2D(Collision2D collider)
    {
        // Other bombs are skipped, so touching another EnemyBomb does not set this one off.
        if (collider.gameObject.tag == "Chest" || collider.gameObject.tag == "ThrowingWeapon"
            || (collider.gameObject.tag == "Enemy" && collider.gameObject.GetComponent<EnemyBomb>() == null))
        {
            _explode();
        }

        // The Player checks sit inside the contact loop, so they run once per contact point. The
        // isExloding flag and the ExplosionCoroutine check stop repeats from starting a second
        // explosion or countdown.
        foreach (ContactPoint2D point in collider.contacts)
        {
            if (collider.gameObject.tag == "Player")
            {
                if (Player.Instance.currentBonus == BonusType.None)
                {
                    _explode();
                }
                else
                {
                    var enemyBombZoneController = GetComponentInChildren<EnemyBombExplosionZoneController>();

                    if (enemyBombZoneController != null )
                    {
                        if(enemyBombZoneController != null && enemyBombZoneController.ExplosionCoroutine == null)
                            enemyBombZoneController.ExplosionCoroutine = enemyBombZoneController.StartCoroutine(enemyBombZoneController.explosionController());
                    }
                }

                if (point.normal.x > 0 && point.normal.y == 0)
                {
                    Player.Instance.OnHitEnemyInFront(true);
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.tag == "ThrowingWeapon" || collider.gameObject.tag == "Mill")
        {
            _explode();
        }
    }

    /// <summary>
    /// This does not set isExloding, so several delayed requests can be queued; only the first to
    /// reach _explode takes effect.
    /// </summary>
    public void CallExplode(float delay)
    {
        if (isExloding)
            return;

        StartCoroutine(explodeWithDelay(delay));
    }

    private void _explode()
    {
        if (isExloding)
            return;

        isExloding = true;

        var enemyBombZoneController = GetComponentInChildren<EnemyBombExplosionZoneController>();
        // A countdown already running on the zone controller is stopped and its bloom sprite
        // hidden, so it cannot call back into this bomb.
        if(enemyBombZoneController != null && enemyBombZoneController.ExplosionCoroutine!=null)
        {
            enemyBombZoneController.StopAllCoroutines();
            if(enemyBombZoneController.BombBloomSprite!=null)
            {
                enemyBombZoneController.BombBloomSprite.color = new Color(1,1,1,0);
                enemyBombZoneController.BombBloomSprite.gameObject.SetActive(false);
            }
        }

        _tryKillPlayer();
        _killEnemiesInExplosionZone();
        _explodeAllBombsInExplosionZone();

        StartCoroutine(explosionController());

        SoundController.Instance.PlaySound(SoundType.BombExplosion);
    }

    private void _killEnemiesInExplosionZone()
    {
        Enemy[] enemies = GameObject.FindObjectsOfType<Enemy>();
        float radius = GameData.Instance.BombEnemy.BombExplosionRadius;
        foreach (Enemy enemy in enemies)
        {
            float distance = (transform.position - enemy.transform.position).magnitude;
            if (distance < radius)
            {
                enemy.GetComponent<Rigidbody2D>().velocity = (enemy.transform.position - transform.position)*10;
                enemy.GetDamage(1);
            }
        }
    }

    private void _explodeAllBombsInExplosionZone()
    {
        EnemyBomb[] bombEnemies = GameObject.FindObjectsOfType<EnemyBomb>();
        float radius = GameData.Instance.BombEnemy.BombExplosionRadius;
        foreach (EnemyBomb enemy in bombEnemies)
        {
            float distance = (transform.position - enemy.transform.position).magnitude;
            if (distance < radius)
            {
                if(enemy != this)
                {
                    // Nearer bombs go off sooner: one 5 units away waits 0.1 s, so the chain
                    // spreads outward.
                    enemy.CallExplode(distance / 50);
                }
            }
        }
    }

    private void _tryKillPlayer()
    {
        // This uses the same radius as the enemy and bomb checks, with a strict less-than, so a
        // player exactly on the edge is unaffected.
        if ((transform.position - Player.Instance.transform.position).magnitude < GameData.Instance.BombEnemy.BombExplosionRadius)
        {
            if (Player.Instance.currentBonus != BonusType.None)
            {
                Player.Instance.OnHitByBombExplosion();
                return;
            }

            // Without a bonus, the player is hit only when to the right of the bomb. Otherwise an
            // achievement is incremented and the player's bonus is set to None.
            if (Player.Instance.transform.position.x > transform.position.x)
            {
                Player.Instance.OnHitByBombExplosion();
            }
            else
            {
                AchievementManager.IncrementAchievement("YOUR_ACHIEVEMENT_ID", 1, null);
                Player.Instance.ApplyBonus(BonusType.None);
            }
        }
    }

    IEnumerator explosionController()
    {
        GameObject explosionGO =
            GameObject.Instantiate(ExplosionGO, transform.position, Quaternion.identity);
        float expLenght = 0;
        // The wait is the longest particle duration among the effect's systems; if there are none,
        // the wait is zero.
        ParticleSystem[] particleSystems = explosionGO.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            if (ps.duration > expLenght)
            {
                expLenght = ps.duration;
            }
            ps.Play();
        }

        // The bomb stays in the scene, hidden, until the effect ends.
        GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(expLenght);

        GameObject.Destroy(explosionGO);
        GameObject.Destroy(this.gameObject);
    }

    IEnumerator explodeWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        _explode();
    }

    
}
