/*
 * A strip of land whose bricks drop one after another, left to right, after the player enters its
 * trigger. It can also request the next strip of land when the level generator reaches it. Start
 * sizes the holder's box collider to span its children and lowers each brick's collider. It may
 * also fill the strip with enemies, a chest, a mill, coins or a bomb, copied from a randomly
 * chosen content layout. Length reads the holder collider's width, so it reflects
 * _calculateCollider only after Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingBricks : Land
{
    public float Length
    {
        get
        {
            return gameObject.GetComponent<BoxCollider2D>().size.x;
        }
    }

    float _firstBrickFallDelay;
    float _bricksFallDelay;
    float _bricksGravityScale;
    public GameObject[] Bricks;
    public bool IsGenerator;
    private bool generated;
    public GameObject[] Content;

    void Start()
    {
        _setData();
        _chooseContent();
    }

    void _setData()
    {
        _firstBrickFallDelay = GameData.Instance.FallingBricks.FirstBrickFallDelay;
        _bricksFallDelay = GameData.Instance.FallingBricks.BricksFallDelay;
        _bricksGravityScale = GameData.Instance.FallingBricks.BricksGravityScale;

        _calculateCollider();
        _setBrickColliders();
    }

    public void _calculateCollider()
    {
        // GetComponentsInChildren includes the holder's own Transform; after sorting by x, the
        // first and last entries must carry a BoxCollider2D.
        Transform[] children = gameObject.GetComponentsInChildren<Transform>();
        children = _sortTransformArray(children);
        
        // The span runs from the left edge of the leftmost child to the right edge of the
        // rightmost: bricks at x 0 and 4, each 1 wide, give x1 = -0.5, x2 = 4.5 and a width of 5.
        float x1 = children[0].transform.position.x - children[0].gameObject.GetComponent<BoxCollider2D>().size.x / 2;
        float x2 = children[children.Length - 1].transform.position.x + children[children.Length-1].gameObject.GetComponent<BoxCollider2D>().size.x/2;
        float height = children[0].GetComponent<BoxCollider2D>().size.y + 0.2f;
        float localX1 = children[0].transform.localPosition.x;
        float localX2 = children[children.Length - 1].transform.localPosition.x;
        BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
        collider.size = new Vector2( x2 - x1, height );
        // The offset centres the collider between the local x positions of the two end children.
        collider.offset = new Vector2(localX1/2 + localX2/2, 0);
    }

    void _setBrickColliders()
    {
        foreach (GameObject brick in Bricks)
        {
            brick.GetComponent<BoxCollider2D>().offset = new Vector2(0, -0.54f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "FallingBricks")
        {
            return;
        }
        switch (collider.gameObject.tag)
        {
            case "Player":
                _OnPlayerEnterredZone();
                break;
            case "LevelGenerator":
                // generated is set only in _generateNewLand, so each generator strip requests new
                // land at most once.
                if (generated)
                    return;
                _generateNewLand();
                break;
        }
    }

    void _OnPlayerEnterredZone()
    {
        // Bricks are found through their Rigidbody2D, so only children that have one are dropped.
        Rigidbody2D[] rb2dsChildren = gameObject.GetComponentsInChildren<Rigidbody2D>();

        Transform[] bricksTransform = new Transform[rb2dsChildren.Length];
        for (int i = 0; i < rb2dsChildren.Length; i++)
        {
            bricksTransform[i] = rb2dsChildren[i].gameObject.GetComponent<Transform>();
        }

        _sortTransformArray(bricksTransform);
        _startFall(_sortTransformArray(bricksTransform));
    }

    void _startFall(Transform[] bricksTransform)
    {
        // The array is one smaller than the list, on the assumption that exactly one entry is the
        // holder itself, which the loop skips.
        Bricks = new GameObject[bricksTransform.Length - 1];
        int num = 0;
        for (int i = 0; i < bricksTransform.Length; i++)
        {
            if (bricksTransform[i].gameObject != gameObject)
            {
                Bricks[num] = bricksTransform[i].gameObject;
                num++;
            }
        }

        StartCoroutine(fallControllerCoroutine());
    }

    public void _generateNewLand()
    {
        if (IsGenerator == false)
            return;
        generated = true;

        LevelController.Instance.GenerateNewLand(transform.position, Length, true);
    }

    /// <summary>
    /// Sorts in place by ascending world x, swapping whenever a later entry lies left of the
    /// current one; the array returned is the one passed in.
    /// </summary>
    Transform[] _sortTransformArray(Transform[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            for (int j = i; j < array.Length; j++)
            {
                if (array[j].position.x < array[i].position.x)
                {
                    Transform tempTransform;
                    tempTransform = array[i];
                    array[i] = array[j];
                    array[j] = tempTransform;
                }
            }
        }

        return array;
    }

    IEnumerator fallControllerCoroutine()
    {
        // Each brick gets gravity and a frozen x in sorted order: with a first delay of 0.5 and a
        // spacing of 0.1, the third brick starts falling at 0.7 s.
        yield return new WaitForSeconds(_firstBrickFallDelay);

        for (int i = 0; i < Bricks.Length; i++)
        {
            Bricks[i].GetComponent<Rigidbody2D>().gravityScale = _bricksGravityScale;
            Bricks[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;

            yield return new WaitForSeconds(_bricksFallDelay);
        }
    }

    void _chooseContent()
    {
        // Integer Range excludes its upper bound, so values from -1 to Length-1 are possible, and
        // -1 leaves the strip empty: with four layouts, one outcome in five adds nothing.
        int chooseNumber = Random.Range(-1, Content.Length);

        if(Content.Length > 12)
        {
            Random.Range(-2, Content.Length);
        }

        if (chooseNumber >= 0)
        {
            _LoadObjectsFromPrefabs(Content[chooseNumber], chooseNumber);
        }
    }

    void _LoadObjectsFromPrefabs(GameObject choose, int chooseNumber)
    {
        if(!EZ_Pooling.EZ_PoolManager.SpawnerReady)
            return;

        // The chosen layout is read only for positions and types; each object found is replaced by
        // a spawned or instantiated copy at its world position.
        MonoBehaviour[] objects = choose.GetComponentsInChildren<MonoBehaviour>();

        foreach (MonoBehaviour obj in objects)
        {
            Vector3 pos = obj.transform.position;

            // Types are compared exactly, so a subclass of any listed type falls through to the
            // warning.
            if (obj.GetType() == typeof(Enemy))
            {
                switch (((Enemy)obj).type)
                {
                    case EnemyType.Simple:
                        // Simple, axe and big enemies come from the pool, placed slightly forward
                        // on z. Shield enemies are instantiated instead, and any other enemy type
                        // spawns nothing.
                        EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.SimpleEnemy.transform, pos + new Vector3(0,0,-0.1f), Quaternion.identity);
                        break;
                    case EnemyType.Axe:
                        EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.AxeEnemy.transform, pos + new Vector3(0, 0, -0.1f), Quaternion.identity);
                        break;
                    case EnemyType.Big:
                        EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.BigEnemy.transform, pos + new Vector3(0, 0, -0.1f), Quaternion.identity);
                        break;
                    case EnemyType.Shield:
                        Instantiate(LevelController.Instance.ShieldEnemy, pos + new Vector3(0, 0, 0.5f), Quaternion.identity);
                        break;
                    default:
                        break;
                }
            }
            else if (obj.GetType() == typeof(Chest))
            {
                Instantiate(LevelController.Instance.Chest, pos + new Vector3(0, 0, 5f), Quaternion.identity);
            }
            else if (obj.GetType() == typeof(Mill))
            {
                // Mills and coins are parented to this strip; chests and bombs are left
                // unparented.
                Instantiate(LevelController.Instance.Mill, pos, Quaternion.identity).transform.parent = transform;
            }
            else if (obj.GetType() == typeof(Coin))
            {
                Instantiate(LevelController.Instance.Coin, pos + new Vector3(0, 0, 5f), Quaternion.identity).transform.parent = transform;
            }
            else if(obj.GetType() == typeof(EnemyBomb))
            {
                Instantiate(LevelController.Instance.BombEnemy, pos + new Vector3(0, 0, 5f), Quaternion.identity);
            }
            else
            {
                Debug.LogWarning("WRONG TYPE: " + obj.GetType().ToString());
            }
        }
    }
}
