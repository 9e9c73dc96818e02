/*
 * Dispatches this object's 2D trigger contacts by tag: enemies and death zones are reported to the
 * player, and a friend indicator spawns chest coins at the player and destroys the indicator's
 * parent object.
 */
using UnityEngine;

public class BonusItem : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Enemy")
        {
            Player.Instance.OnBonusCollidedEnemy(collider.gameObject);

            Enemy _currentEnemy = collider.gameObject.GetComponentInParent<Enemy>();
            // Runs after the plain enemy report, so a living axe enemy caught mid-attack produces
            // both player calls plus an emotion request.
            if(_currentEnemy.type == EnemyType.Axe && _currentEnemy.IsAttacking && !_currentEnemy.IsDead)
            {
                Player.Instance.OnEnemyDidHitWithAxe();
                collider.gameObject.GetComponentInParent<Enemy>().AskForEmotion(EnemyEmotionType.PlayerDeath, 20);
            }
        }
        else if (collider.gameObject.tag == "DeathZone")
        {
            Player.Instance.OnTriggeredDeathZone();
        }
        else if (collider.gameObject.tag == "FriendIndicator")
        {
            LevelController.Instance.SpawnCollectedCoins<Chest>(Player.Instance.transform.position);
            Destroy(collider.gameObject.transform.parent.gameObject);
        }
    }
}
