/*
 * A trigger zone that, when the player enters while the bomber is alive, blinks the bomb's bloom
 * sprite through an accelerating countdown and then asks the bomb to explode. ExplosionCoroutine
 * is never cleared here, so a countdown starts at most once per controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBombExplosionZoneController : MonoBehaviour
{
    public SpriteRenderer BombBloomSprite;
    public EnemyBomb Bomb;
    public Enemy Bomber;

    public Coroutine ExplosionCoroutine;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player" && ExplosionCoroutine == null && Bomber!=null && !Bomber.IsDead)
        {
            ExplosionCoroutine = StartCoroutine(explosionController());
        }
    }

    public IEnumerator explosionController()
    {
        float explosionDelay = GameData.Instance.BombEnemy.BombExplosionDelay;
        float time = 0;
        float step = 0.4f;
        float alpha = 0.8f;
        
        while (time < explosionDelay)
        {
            if (BombBloomSprite.color.a == 0)
            {
                BombBloomSprite.color = new Color(1, 1, 1, alpha);
            }
            else
            {
                BombBloomSprite.color = new Color(1, 1, 1, 0);
            }

            time += step;
            yield return new WaitForSeconds(step);
            // Each pause is 0.82 of the last: with a delay of 1, pauses of 0.4, 0.328, 0.269 and
            // 0.221 give four toggles before time reaches 1.218.
            step *= 0.82f;

        }
        
        BombBloomSprite.gameObject.SetActive(false);
        Bomb.CallExplode(0);
    }
}
