/*
 * Holds a chest's jump settings: the delay between jumps and the jump force.
 */
using UnityEngine;

public class ChestData : ScriptableObject
{
	[Header("задержка между прыжками")]
	public float JumpDelay;

	[Header("сила прыжка")]
	public float JumpForce;
}
