/*
 * Holds camera tuning as an asset: distance and height offset from the player, follow speed, shake
 * radius and shake duration in seconds, and the wait, length and speed for flying over to preview
 * a new island.
 */
using UnityEngine;

public class CameraData : ScriptableObject
{
	[Header("дельта между камерой и игроком")]
	public float DistanceDelta;

	[Header("скорость следования за игроком")]
	public float FollowSpeed;

	[Header("разница в высоте")]
	public float HeighDeltaTop;

	[Header("радиус тряски")]
	public float ShakeRadius;
	[Header("продолжительность тряски в секундах")]
	public float ShakeDuration;

	[Header("сколько ждать перед показом нового острова")]
	public float DelayBeforeShowingNewPattern;
	[Header("сколько показывать новый остров")]
	public float ShowingNewPatternLength;
	[Header("скорость подлета к новому острову")]
	public float ShowingNewPatternMovementSpeed;
}
