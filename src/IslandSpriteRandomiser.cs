/*
 * Gives an island renderer a random sprite from the set for the current season, and picks again
 * each time LevelController raises SeasonChanged while this object exists.
 */
using UnityEngine;

public class IslandSpriteRandomiser : MonoBehaviour
{
    #region Properties

    public Sprite[] Sprites;
    public Sprite[] Sprites2;

    public SpriteRenderer Renderer;

    #endregion

    #region UnityMethods

    void Start()
    {
        _subscribe();
        _chooseSprite();
    }

    void OnDestroy()
    {
        _unsubscribe();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Seasons other than Classic and Japan keep the current sprite.
    /// </summary>
    void _chooseSprite()
    {
        if (LevelController.Instance.CurrentSeason == Seasons.Classic)
        {
            // Integer Random.Range excludes the top, so any result indexes a non-empty array; an
            // empty array throws.
            int number = Random.Range(0, Sprites.Length);
            Renderer.sprite = Sprites[number];
        }
        else if (LevelController.Instance.CurrentSeason == Seasons.Japan)
        {
            int number = Random.Range(0, Sprites2.Length);
            Renderer.sprite = Sprites2[number];
        }
    }

    #region Subscribtions

    void _subscribe()
    {
        // OnDestroy removes this handler, so a destroyed randomiser is no longer called on season
        // changes.
        LevelController.Instance.SeasonChanged += _chooseSprite;
    }

    void _unsubscribe()
    {
        // The controller may already be gone when this object is destroyed, so the handler is
        // removed only if it still exists.
        if (LevelController.Instance != null)
        {
            LevelController.Instance.SeasonChanged -= _chooseSprite;
        }
    }

    #endregion

    #endregion

}
