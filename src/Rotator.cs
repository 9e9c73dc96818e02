/*
 * Spins its object at a constant RotationSpeed, negated so positive values turn clockwise, reusing
 * or adding a Rigidbody2D and turning off gravity and angular drag.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{

    #region SerializeFields
    [Header("угловая скорость вращения")]
    public float RotationSpeed;

    #endregion


    #region UnityMethods
    void Start()
    {
        Rigidbody2D rig = GetComponent<Rigidbody2D>();
        if (rig == null)
        {
            rig = gameObject.AddComponent<Rigidbody2D>();
        }
        rig.gravityScale = 0;

        rig.angularDrag = 0;
        rig.angularVelocity = -RotationSpeed;
    }

    #endregion
}
