/*
 * Builds the level ahead of the player and checks its scenery, using the scene launch from the
 * shared base class. GenerateLands drives the generator by triggering it with the land made in the
 * previous pass, so each pass depends on the one before it leaving a new rightmost land. The tests
 * then check the order and content of the lands, despawning, falling bricks, parallax speed,
 * rotating hazards and the scattered starting clouds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5 and 33: the level built ahead of the player, and its scenery.</summary>
public class LevelTests : GameTest
{
    private static GameObject Generator => CameraContoller.Instance.LevelGenerator;

    /// <summary>Each new land meets the generator in turn; returns every land made.</summary>
    private static Land[] GenerateLands(int count)
    {
        // The chain starts from the scene's start island. Each pass snapshots the lands, triggers
        // the generator with the last land and steps 0.2 s, so the new land exists before the two
        // sets are compared.
        GameObject last = GameObject.Find("IslandStart");
        for (int i = 0; i < count; i++)
        {
            var before = Object.FindObjectsOfType<Land>();
            Host.Trigger(last, Generator);
            Engine.Step(0.2f);
            // Of the lands that appeared in this pass, the rightmost becomes the next trigger.
            // This keeps the chain moving forward even if one pass adds more than one land.
            last = Object.FindObjectsOfType<Land>().Except(before).OrderBy(l => l.transform.position.x).Last().gameObject;
        }
        // Only instantiated lands carry the "(Clone)" suffix, so the start island is left out of
        // the result.
        return Object.FindObjectsOfType<Land>().Where(l => l.name.EndsWith("(Clone)")).ToArray();
    }

    [Fact]
    public void Job05_GeneratorLandsPlaceTheNextLandAheadWithContent()
    {
        Launch();
        var lands = GenerateLands(8);

        Assert.Equal(8, lands.Length);
        var xs = lands.Select(l => l.transform.position.x).ToArray();
        // The positions must already be in ascending x order as returned, and the first lies
        // beyond x = 2, ahead of the start.
        Assert.Equal(xs.OrderBy(x => x), xs);
        Assert.True(xs[0] > 2);
        Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.name.EndsWith("Enemy(Clone)") || e.name == "EnemyBomb(Clone)");
        Assert.Contains(Object.FindObjectsOfType<Cloud>(), c => c.name.EndsWith("(Clone)"));

        // The level destroyer touching an island removes it within one frame. The null comparison
        // relies on Unity's overloaded equality for destroyed objects.
        var island = lands.First(l => l is Island).gameObject;
        Host.Trigger(Player.Instance.LevelDestroyer, island);
        Engine.Step(Engine.FrameTime);
        Assert.True(island == null);
    }

    [Fact]
    public void WithATowerLevelPatternsAreGeneratedToo()
    {
        PlayerPrefs.SetInt("TowerLevel", 1);
        Launch();
        GenerateLands(10);
        Assert.NotNull(Object.FindObjectOfType<Pattern>());
    }

    [Fact]
    public void BricksFallOneByOneAfterThePlayerStepsOn()
    {
        Launch();
        // IslandPrefabs[1] carries FallingBricks. It is placed at x = 10 and given 0.1 s to start
        // before the player touches it.
        var bricks = Object.Instantiate(LevelController.Instance.IslandPrefabs[1], new Vector3(10, 0, 0), Quaternion.identity);
        Engine.Step(0.1f);
        Host.Trigger(bricks, Player.Instance.gameObject);
        var bodies = bricks.GetComponent<FallingBricks>().Bricks.Select(b => b.GetComponent<Rigidbody2D>()).ToArray();
        // After 0.55 s the first brick has gravity 2 and is held in x, while the fourth has none
        // yet. After 1.25 s in total, every brick falls.
        Engine.Step(0.55f);
        Assert.Equal(2, bodies[0].gravityScale);
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX, bodies[0].constraints);
        Assert.Equal(0, bodies[3].gravityScale);
        Engine.Step(0.7f);
        Assert.All(bodies, b => Assert.Equal(2, b.gravityScale));
    }

    [Fact]
    public void TheDestroyerDespawnsPooledEnemiesAndParallaxButKeepsTheStartIsland()
    {
        Launch();
        var enemy = EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.SimpleEnemy.transform, new Vector3(5, 0, 0), Quaternion.identity);
        var cloud = EZ_Pooling.EZ_PoolManager.Spawn(LevelController.Instance.Cloud.transform, new Vector3(5, 5, 30), Quaternion.identity);
        var destroyer = Player.Instance.LevelDestroyer;
        // The enemy is triggered through its child collider's object. Despawned pool items are
        // deactivated rather than destroyed, which the activeSelf checks rely on, and the start
        // island survives the destroyer.
        Host.Trigger(destroyer, enemy.GetComponentInChildren<Collider2D>().gameObject);
        Host.Trigger(destroyer, cloud.gameObject);
        Host.Trigger(destroyer, GameObject.Find("IslandStart"));
        Engine.Step(Engine.FrameTime);

        Assert.False(enemy.gameObject.activeSelf);
        Assert.False(cloud.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("IslandStart"));
    }

    [Fact]
    public void Job33_SceneryMovesAndMillsKill()
    {
        Launch();
        var cloud = Object.FindObjectsOfType<Cloud>().First(c => c.Type == Cloud.ParalaxObjectType.Cloud);
        CameraContoller.Instance.CameraSpeed = 10;
        Engine.Step(0.04f);
        // Worked example: with camera speed 10, a coefficient of 0.5 and a cloud y scale of 2, the
        // expected speed is 10 × 0.5 / 2 = 2.5, so larger clouds drift slower.
        float expected = 10 * GameData.Instance.Paralax.CloudSpeedCoefficent / cloud.transform.localScale.y;
        Assert.Equal(expected, cloud.GetComponent<Rigidbody2D>().velocity.x, 3);

        var island = Object.Instantiate(LevelController.Instance.Patterns[0], new Vector3(20, 0, 0), Quaternion.identity).GetComponent<Pattern>().LeftIsland;
        var mill = Object.Instantiate(LevelController.Instance.Mill, new Vector3(30, 0, 0), Quaternion.identity);
        var saw = Object.Instantiate(LevelController.Instance.IslandPrefabs[0], new Vector3(40, 0, 0), Quaternion.identity)
            .GetComponent<Island>().Decorations.Single(d => d.name == "Saw");
        saw.SetActive(true);
        // After 2.2 s the pattern's left island has vertical speed, the mill spins at the data
        // rate, and the saw's body turns opposite to its Rotator speed.
        Engine.Step(2.2f);
        Assert.NotEqual(0, island.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Equal(GameData.Instance.Mill.MillRotationSpeed, mill.GetComponent<Rigidbody2D>().angularVelocity, 3);
        Assert.Equal(-saw.GetComponent<Rotator>().RotationSpeed, saw.GetComponent<Rigidbody2D>().angularVelocity, 3);

        Host.Trigger(mill.GetComponentInChildren<MillPart>().gameObject, Player.Instance.gameObject);
        Assert.True(Player.Instance.IsDead);

        // Destroying the cloud must remove its handler from SeasonChanged. This is checked by
        // comparing each delegate's target with the cloud.
        Object.Destroy(cloud.gameObject);
        Engine.Step(0.04f);
        Assert.DoesNotContain(LevelController.Instance.SeasonChanged.GetInvocationList(), d => d.Target == (object)cloud);
    }

    [Fact]
    public void StartingCloudsAreScatteredAtRandom()
    {
        Launch();
        var clouds = Object.FindObjectOfType<StartingCloudsRandomiser>().Clouds;
        // There are four clouds with four distinct x positions, and every depth lies between 15
        // and 25 inclusive.
        Assert.Equal(4, clouds.Select(c => c.transform.position.x).Distinct().Count());
        Assert.All(clouds, c => Assert.InRange(c.transform.position.z, 15, 25));
    }
}
