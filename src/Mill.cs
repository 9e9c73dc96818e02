/*
 * Spins its object at the GameData mill speed by adding a Rigidbody2D without gravity once the
 * first frame ends.
 */
using UnityEngine;
using System.Collections;

public class Mill : MonoBehaviour
{
    #region Properties

    float _millRotationSpeed;

    private Rigidbody2D _rigidbody;

    public GameObject rotationObject;

    #endregion

    #region UnityMethods
    void Start()
    {
        _millRotationSpeed = GameData.Instance.Mill.MillRotationSpeed;
        StartCoroutine(rotationStarter());
    }

    IEnumerator rotationStarter()
    {
        yield return new WaitForEndOfFrame();

        _rigidbody = gameObject.AddComponent<Rigidbody2D>();
        _rigidbody.gravityScale = 0;
      
        // Zero angular drag keeps the spin constant; angularVelocity is in degrees per second.
        _rigidbody.angularDrag = 0;
        _rigidbody.angularVelocity = _millRotationSpeed;
    }

    #endregion


}
