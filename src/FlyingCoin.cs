/*
 * Moves a coin toward finalDestination by resetting its velocity to the remaining offset every
 * 0.02 s, so it slows as it nears. It destroys the coin once its y is within 0.01 of the target's
 * y.
 */
using System.Collections;
using UnityEngine;

public class FlyingCoin : MonoBehaviour
{
	public Vector3 finalDestination;
	public Rigidbody2D _rigidbody;

	public void StartFlying()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		StartCoroutine(flyCoroutine());
	}

	private IEnumerator flyCoroutine()
	{
		while (Mathf.Abs(transform.position.y - finalDestination.y) > 0.01f)
		{
			_rigidbody.velocity = finalDestination - transform.position;
			yield return new WaitForSeconds(0.02f);
		}
		
		Destroy(gameObject);
	}
}
