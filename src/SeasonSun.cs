/*
 * Shows this object only while the level's season is Japan. Because the handler stays subscribed
 * while the object is hidden, it can switch the object back on when the season changes.
 */
using UnityEngine;

public class SeasonSun : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        _subscribe();
        _setAccordingToSeason();
    }

    void _setAccordingToSeason()
    {
        if (LevelController.Instance.CurrentSeason == Seasons.Japan)
            gameObject.SetActive(true);

        else
            gameObject.SetActive(false);
    }

    void _subscribe()
    {
        LevelController.Instance.SeasonChanged += _setAccordingToSeason;
    }

    void _unsubscribe()
    {
        if (LevelController.Instance != null)
            LevelController.Instance.SeasonChanged -= _setAccordingToSeason;
    }
}
