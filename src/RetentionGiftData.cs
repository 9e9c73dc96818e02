/*
 * Lists, in minutes, when each retention gift becomes available, one entry per gift.
 */
using UnityEngine;

public class RetentionGiftData : ScriptableObject
{
    [Header("через сколько минут появляется подарок")]
    public int[] GiftInMinutes;
}
