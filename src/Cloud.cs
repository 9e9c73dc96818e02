/*
 * Moves a parallax background piece horizontally with the camera at a rate set by its type, and
 * adds the camera's vertical speed for mountains. It picks a random sprite from the current
 * season's set on enable and whenever LevelController raises SeasonChanged. Start subscribes to
 * that event and OnDestroy removes the handler.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    CameraContoller Camera;
    public Sprite[] Sprites;
    public Sprite[] Sprites2;
    float speedCoefficent;
    float SpeedAmplifier;

    Rigidbody2D _rigidbody;

    public enum ParalaxObjectType
    {
        Cloud = 0, Island, Rock, Mountain, MountainBig
    }

    public ParalaxObjectType Type;


    // Use this for initialization
    void Start()
    {
        _subscribe();
        _rigidbody = GetComponent<Rigidbody2D>();
        _setRandomSprite();

        Camera = CameraContoller.Instance;

        if (Type == ParalaxObjectType.Cloud)
        {
            SpeedAmplifier = GameData.Instance.Paralax.CloudSpeedCoefficent;
        }
        else if (Type == ParalaxObjectType.Island)
        {
            SpeedAmplifier = GameData.Instance.Paralax.IslandSpeedCoefficent;
        }
        else if (Type == ParalaxObjectType.Rock)
        {
            SpeedAmplifier = GameData.Instance.Paralax.RockSpeedCoefficent;
        }
        else if (Type == ParalaxObjectType.Mountain)
        {
            SpeedAmplifier = GameData.Instance.Paralax.MountainSpeedCoefficent;
        }
        else if (Type == ParalaxObjectType.MountainBig)
        {
            SpeedAmplifier = GameData.Instance.Paralax.MountainBigSpeedCoefficent;
        }

        // Dividing by the vertical scale makes bigger pieces move slower: an amplifier of 0.5 at
        // scale y 2 gives 0.25, so a camera speed of 10 moves the piece at 2.5 units per second.
        speedCoefficent = SpeedAmplifier / transform.localScale.y;

    }

    void OnDestroy ()
    {
        _unsubscribe();
    }

    void OnEnable ()
    {
        _setRandomSprite();
    }

    

    void FixedUpdate()
    {
        // The velocity is overwritten on every physics step, so forces applied elsewhere do not
        // persist.
        _rigidbody.velocity = new Vector3(Camera.CameraSpeed * speedCoefficent, 0);
        if (Type == ParalaxObjectType.Mountain || Type == ParalaxObjectType.MountainBig)
        {
            _rigidbody.velocity += new Vector2(0, Camera.VerticalSpeed);
        }
    }

    void _setRandomSprite()
    {
        // Seasons other than Classic and Japan, and sprite sets with fewer than two entries, leave
        // the current sprite unchanged.
        if (LevelController.Instance.CurrentSeason == Seasons.Classic)
        {
            if (Sprites.Length > 1)
            {
                GetComponent<SpriteRenderer>().sprite = Sprites[Random.Range(0, Sprites.Length)];
            }
        }
        else if (LevelController.Instance.CurrentSeason == Seasons.Japan)
        {
            if (Sprites2.Length > 1)
            {
                GetComponent<SpriteRenderer>().sprite = Sprites2[Random.Range(0, Sprites2.Length)];
            }
        }
    }

    void _subscribe()
    {
        LevelController.Instance.SeasonChanged += _setRandomSprite;
    }

    void _unsubscribe()
    {
        // If no LevelController instance is present, unsubscribing is skipped.
        if (LevelController.Instance != null)
            LevelController.Instance.SeasonChanged -= _setRandomSprite;
    }
}
