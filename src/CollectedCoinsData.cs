/*
 * Holds the wait before collected coins start flying off, and their gravity scale.
 */
using UnityEngine;

public class CollectedCoinsData : ScriptableObject
{
	[Header("время до начала визуального отлета монет")]
	public float TimeBeforeCollectEffect;

	[Header("коэффицент гравитации")]
	public float GravityScale;
}
