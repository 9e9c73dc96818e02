/*
 * A princess that keeps hopping while touching an island. Each collision callback, whether
 * entering or staying, starts a short coroutine that adds upward velocity, unless one is already
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Princess : MonoBehaviour {

    Rigidbody2D _rigidbody;
    Coroutine jumpingCoroutine = null;
    int _smallJumpsBeforeBig;
    float _jumpForce;
    int _currentSmallJumps = 0;
    public SpriteRenderer EnemySkin;
    float _endScaleY;
    float _endPositionY;

    float _jumpDelay;


    // Use this for initialization
    void Start () {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D (Collision2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Island":
                if (jumpingCoroutine == null)
                {
                    jumpingCoroutine = StartCoroutine(startJumping());
                }
                break;
        }
    }

    void OnCollisionStay2D (Collision2D collisionInfo)
    {
        // Forwarding stay events means a jump can start on any physics step with island contact,
        // not only the first.
        OnCollisionEnter2D(collisionInfo);
    }

    void _jump()
    {
        if (_rigidbody != null)
        {
            // The boost is added to the current velocity, so jumps started while still in contact
            // stack.
            _rigidbody.velocity += new Vector2(0f, 5);
        }
    }

    IEnumerator startJumping() {
        _jump();

        yield return new WaitForEndOfFrame();
        // Clearing the handle once the coroutine has started allows the next collision callback
        // to start another jump.
        jumpingCoroutine = null;
    }
}
