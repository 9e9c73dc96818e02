/*
 * Drives one floating island. On start it picks a random GameData island entry for its vertical
 * speed and bob range, shows at most one random decoration, and may fill itself from one random
 * child content template. It does this by spawning pooled enemies and creating chests, mills,
 * coins and bombs at that template's child positions. The startFlying coroutine may ask
 * LevelController for parallax clouds and islands, then gives the first vertical push unless a
 * Mill or Rotator is in its hierarchy. FixedUpdate then reverses direction whenever the island
 * leaves the band around startYpos, and generator islands request the next land once when a
 * LevelGenerator trigger enters.
 */
using UnityEngine;
using System.Collections;

public class Island : Land
{
    #region Properties

    private Rigidbody2D _rigidbody;

    private float _movementSpeed;
    /// <summary>
    /// Half-height of the bob band around startYpos; FixedUpdate flips direction once the island
    /// passes either edge.
    /// </summary>
    private float _maxDeltaPosition;

    private float startYpos;

    public GameObject[] Decorations;
    public GameObject[] Content;

    public bool IsGenerator;

    private bool generated;

    public float Length
    {
        get
        {
            // Local collider width, not multiplied by the transform's scale; this is the length
            // passed to GenerateNewLand.
            return gameObject.GetComponent<BoxCollider2D>().size.x;
        }
    }

    #endregion

    #region UnityMethods

    void Start()
    {
        generated = false;
        _rigidbody = gameObject.GetComponent<Rigidbody2D>();
        startYpos = transform.position.y;
        Initialize();
    }

    void FixedUpdate()
    {
        // Velocity is only reset outside the band, so inside it the island keeps its last
        // velocity; e.g. startYpos 2 and delta 0.5 send it down above 2.5 and up below 1.5.
        if (transform.position.y > startYpos + _maxDeltaPosition)
        {
            Accelerate(false);
        }
        else if (transform.position.y < startYpos - _maxDeltaPosition)
        {
            Accelerate(true);
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "LevelGenerator")
        {
            // The generated flag limits each generator island to spawning the next land at most
            // once.
            if (generated || !IsGenerator)
            {
                return;
            }
            _generateNewIsland();
        }
    }

    #endregion

    #region Methods

    public void Initialize()
    {
        // Integer Random.Range excludes the upper bound, so number is a valid index; an empty
        // Islands array gives 0 and the lookup throws.
        int number = Random.Range(0, GameData.Instance.Islands.Length);
        _movementSpeed = GameData.Instance.Islands[number].MovementSpeed;
        _maxDeltaPosition = GameData.Instance.Islands[number].MaxDeltaPosition;
        StartCoroutine(startFlying());
        _chooseContent();
        _chooseBackground();
    }

    void _chooseBackground()
    {
        // The lower bound -1 adds one outcome that leaves every decoration hidden; with 3
        // decorations, each of -1, 0, 1 and 2 is equally likely.
        int number = Random.Range(-1, Decorations.Length);
        if (number != -1)
        {
            Decorations[number].SetActive(true);
        }
    }

    void _chooseContent()
    {
        // Negative results mean no content: 10 templates give 3 empty outcomes out of 13, and
        // above 12 templates the range widens, so 15 templates give 5 out of 20.
        int number = Random.Range(-3, Content.Length);
        if (Content.Length > 12)
        {
            number = Random.Range(-5, Content.Length);
        }
        if (number >= 0)
        {
            StartCoroutine(_LoadObjectsFromPrefabs(Content[number], number));
        }
    }

    IEnumerator _LoadObjectsFromPrefabs(GameObject choose, int chooseNumber)
    {
        // Waits one physics step, then gives up without spawning anything if the pool manager is
        // not ready.
        yield return new WaitForFixedUpdate();

        if (!EZ_Pooling.EZ_PoolManager.SpawnerReady)
        {
            yield break;
        }

        // The template is only read for positions and component types; each spawned object goes at
        // the world position of the matching template child.
        foreach (MonoBehaviour obje in choose.GetComponentsInChildren<MonoBehaviour>())
        {
            Vector3 position = obje.transform.position;

            // Exact type comparison, so subclasses of these types fall through to the error log.
            if (obje.GetType() == typeof(Enemy))
            {
                switch (((Enemy)obje).type)
                {
                    case EnemyType.Simple:
                        EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.SimpleEnemy.transform, position + new Vector3(0, 0, -0.1f), Quaternion.identity);
                        break;
                    case EnemyType.Axe:
                        EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.AxeEnemy.transform, position + new Vector3(0, 0, -0.1f), Quaternion.identity);
                        break;
                    case EnemyType.Big:
                        EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.BigEnemy.transform, position + new Vector3(0, 0, -0.1f), Quaternion.identity);
                        break;
                    case EnemyType.Shield:
                        EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.ShieldEnemy.transform, position + new Vector3(0, 0, -0.1f), Quaternion.identity);
                        break;
                }
                // Waiting a physics step after each spawn spreads the work over several steps;
                // bomb enemies skip this wait.
                yield return new WaitForFixedUpdate();
            }
            else if (obje.GetType() == typeof(Chest))
            {
                // Chests and bomb enemies are left unparented, while mills and coins become
                // children of the island and follow its bobbing.
                Instantiate<GameObject>(LevelController.Instance.Chest, position + new Vector3(0, 0, 0.1f), Quaternion.identity);
                yield return new WaitForFixedUpdate();
            }
            else if (obje.GetType() == typeof(Mill))
            {
                Instantiate<GameObject>(LevelController.Instance.Mill, position, Quaternion.identity).transform.parent = transform;
                yield return new WaitForFixedUpdate();
            }
            else if (obje.GetType() == typeof(Coin))
            {
                Instantiate<GameObject>(LevelController.Instance.Coin, position, Quaternion.identity).transform.parent = transform;
                yield return new WaitForFixedUpdate();
            }
            else if (obje.GetType() == typeof(EnemyBomb))
            {
                Instantiate<GameObject>(LevelController.Instance.BombEnemy, position + new Vector3(0, 0, -0.1f), Quaternion.identity);
            }
            else
            {
                Debug.LogError("WRONG TYPE: " + obje.GetType().ToString());
            }
        }
    }

    void Accelerate(bool up)
    {
        if (up)
        {
            // The magnitude always comes from GameData; only the sign changes.
            _rigidbody.velocity = new Vector2(0, _movementSpeed);
        }
        else
        {
            _rigidbody.velocity = new Vector2(0, -_movementSpeed);
        }
    }

    IEnumerator startFlying()
    {
        yield return new WaitForEndOfFrame();

        if (IsGenerator)
        {
            yield return new WaitForEndOfFrame();
            LevelController.Instance.GenerateParalaxClouds(transform.position);
            yield return new WaitForEndOfFrame();
            LevelController.Instance.GenerateParalaxIslads(transform.position);
        }

        yield return new WaitForEndOfFrame();

        // An island with a Mill or Rotator on it or its children never gets an initial velocity
        // and stays still, since FixedUpdate acts only outside the band.
        if (GetComponentInChildren<Mill>() != null || GetComponentInChildren<Rotator>() != null)
        {
            yield break;
        }

        // One random delay sets both the start time and the direction: e.g. 1.4 s starts it moving
        // up, 0.6 s down.
        float delay = Random.Range(0f, 2f);
        yield return new WaitForSeconds(delay);
        Accelerate(delay > 1f);
    }

    public void _generateNewIsland()
    {
        // Also set when this is called directly, which blocks any later trigger-driven generation.
        generated = true;
        LevelController.Instance.GenerateNewLand(transform.position, Length, false);
    }

    #endregion
}
