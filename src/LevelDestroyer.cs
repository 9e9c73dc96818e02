/*
 * Cleans up objects entering its trigger. Parallax objects and non-bomb enemies go back to the
 * pool, anything else is destroyed, and an object named IslandStart is skipped.
 */
using UnityEngine;

public class LevelDestroyer : MonoBehaviour 
{


    #region UnityMethods

    void OnTriggerEnter2D(Collider2D collider)
    {
        
        if (collider.gameObject.name.Equals("IslandStart"))
        {
            return;
        }

        if (collider.gameObject.tag.Equals("Paralax"))
        {
            EZ_Pooling.EZ_PoolManager.Despawn(collider.gameObject.transform);
            return;
        }

        if (collider.gameObject.GetComponentInParent<Enemy>() != null && collider.gameObject.GetComponentInParent<Enemy>().type != EnemyType.Bomb)
        {
            // The collider's parent transform is despawned, not the collider's own object.
            EZ_Pooling.EZ_PoolManager.Despawn(collider.gameObject.transform.parent);
        }
        else
        {
            Destroy(collider.gameObject);

        }
    }

    #endregion
}
