/*
 * Holds falling-brick timing: the delay before the first brick falls, the delay between later
 * bricks, and their gravity scale.
 */
using UnityEngine;

public class FallingBricksData : ScriptableObject
{
	[Header("задержка перед падением первого блока")]
	public float FirstBrickFallDelay;

	[Header("задержка между падением каждого следующего блока")]
	public float BricksFallDelay;

	[Header("индекс гравитации у падающих блоков")]
	public float BricksGravityScale;
}
