/*
 * Swaps this object's sprite to match the level season. It subscribes in OnEnable, applies the
 * current season in Start and unsubscribes on disable or destroy, so only active objects follow
 * changes.
 */
using UnityEngine;

public class SesonSpriteChanger : MonoBehaviour
{
    public Sprite Season1Sprite;
    public Sprite Season2Sprite;

    bool subscribed;

    void Start()
    {
        subscribed = false;
        OnSeasonChanged();
    }

    void OnEnable()
    {
        _subscribe();
    }

    public void OnSeasonChanged()
    {
        SpriteRenderer sprRend = GetComponent<SpriteRenderer>();

        // Without a SpriteRenderer the call does nothing; any season other than Classic and Japan
        // leaves the sprite as it was.
        if (sprRend == null)
            return;

        switch (LevelController.Instance.CurrentSeason)
        {
            case Seasons.Classic:
                sprRend.sprite = Season1Sprite;
                break;

            case Seasons.Japan:
                sprRend.sprite = Season2Sprite;
                break;
        }
    }

    void OnDestroy()
    {
        _unsubscribe();
    }

    void OnDisable()
    {
        _unsubscribe();
    }

    void _subscribe()
    {
        // The flag stops a second handler being added; _unsubscribe clears it so the next enable
        // subscribes again.
        if (subscribed)
            return;
        LevelController.Instance.SeasonChanged += OnSeasonChanged;

        subscribed = true;
    }

    void _unsubscribe()
    {
        if(LevelController.Instance != null)
            LevelController.Instance.SeasonChanged -= OnSeasonChanged;

        subscribed = false;
    } 
}
