/*
 * A coin that pops up with a random launch and spin and falls under gravity for a randomized
 * delay. It then homes in on the camera's coin holder and, on arrival, credits one coin to
 * GameController and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectedCoin : MonoBehaviour
{
    float _timeBeforeCollectEffect;
    float _gravityScale;
    Rigidbody2D _rigidbody;

    Transform _coinsHolderTransform;

    public void OnEnable()
    {
        _setData();

        _rigidbody.gravityScale = _gravityScale;

        _rigidbody.velocity = new Vector2(Random.Range(-5f,5f), Random.Range(5f,10f));
        _rigidbody.angularVelocity = Random.Range(-700f, 700f);

        _coinsHolderTransform = CameraContoller.Instance.CoinHolderTransform;
        StartCoroutine(collectEffectController());
    }

    void _setData()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _timeBeforeCollectEffect = GameData.Instance.CollectedCoins.TimeBeforeCollectEffect;
        _gravityScale = GameData.Instance.CollectedCoins.GravityScale;
    }

    IEnumerator collectEffectController()
    {
        // The base delay is scaled by 0.7 to 1.3, so coins spawned together break off at different
        // moments.
        yield return new WaitForSeconds(_timeBeforeCollectEffect * Random.Range(0.7f,1.3f));

        _rigidbody.gravityScale = 0;
        GetComponent<EdgeCollider2D>().isTrigger = true;

        // Arrival is judged on vertical distance alone. Every 0.02 s the velocity is reset to
        // three times the offset, or seven times once the coin is within 3 units horizontally, so
        // an offset of (6, 4) gives (18, 12).
        while (Mathf.Abs(transform.position.y - _coinsHolderTransform.position.y)>1)
        {
            _rigidbody.velocity = (_coinsHolderTransform.position - transform.position)*3;
            if(Mathf.Abs(transform.position.x - _coinsHolderTransform.position.x) < 3)
            {
                _rigidbody.velocity = (_coinsHolderTransform.position - transform.position) * 7;
            }
            yield return new WaitForSeconds(0.02f);
        }

        SoundController.Instance.PlaySound(SoundType.CoinFlyoutFinished);

        GameController.Instance.AddCoins(1,true);
        GameObject.Destroy(this.gameObject);
    }
}
