/*
 * Base component for land pieces, giving the local width of their BoxCollider2D.
 */
using UnityEngine;

public class Land : MonoBehaviour 
{
    public float Lenght
    {
        get
        {
            return GetComponent<BoxCollider2D>().size.x;
        }
    }
}
