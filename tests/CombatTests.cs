/*
 * Checks enemy, chest, bomb, bonus, coin, score and death behaviour by launching the game and
 * placing actors with gravity turned off so they stay where they are put. Each test then drives
 * contacts through Host.Collide and Host.Trigger and advances time with Engine.Step. Finally it
 * asserts on the resulting state of Player.Instance, Game, UI and the spawned objects.
 * Host.Collide is called with (0, 1) for landings and hits from above and with (1, 0) for side-on
 * contacts. Triggering the player's BonusItem child against an enemy skin stands for a weapon hit.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6 to 13: enemies, kills, chests, bonuses, bomb enemies, coins, score and death.</summary>
public class CombatTests : GameTest
{
    /// <summary>
    /// Looked up by name on every access, so the launched scene must contain an object called
    /// IslandStart.
    /// </summary>
    private static GameObject Island => GameObject.Find("IslandStart");
    private static GameObject PlayerObject => Player.Instance.gameObject;
    /// <summary>
    /// The player's child carrying the BonusItem component. Tests trigger it against an enemy skin
    /// to land a sword, shield or bare hit.
    /// </summary>
    private static GameObject BonusItem => Player.Instance.GetComponentInChildren<BonusItem>().gameObject;

    /// <summary>
    /// Spawns through the pool rather than Instantiate, so a despawned enemy can come back as the
    /// same instance, which Job07 relies on. Zero gravity keeps the enemy at (x, y), with y
    /// defaulting to 1, between steps.
    /// </summary>
    private static Enemy Spawn(GameObject prefab, float x, float y = 1)
    {
        var enemy = EZ_Pooling.EZ_PoolManager.Spawn(prefab.transform, new Vector3(x, y, 0), Quaternion.identity).GetComponent<Enemy>();
        enemy.GetComponent<Rigidbody2D>().gravityScale = 0;
        return enemy;
    }

    private static GameObject Skin(Enemy enemy) => enemy.EnemySkin.gameObject;

    /// <summary>
    /// Unlike enemies, bombs are instantiated directly rather than pooled. Gravity is turned off so
    /// the bomb stays at height 1.
    /// </summary>
    private static GameObject Bomb(float x)
    {
        var bomb = Object.Instantiate(LevelController.Instance.BombEnemy, new Vector3(x, 1, 0), Quaternion.identity);
        bomb.GetComponent<Rigidbody2D>().gravityScale = 0;
        return bomb;
    }

    /// <summary>
    /// Matches the whole name, so spawned copies are counted by their "(Clone)" suffix. Callers
    /// compare before and after counts because earlier coins may still exist.
    /// </summary>
    private static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    [Fact]
    public void Job06_EnemiesHopInSmallAndBigJumpsAndOneOnTheHeadKillsThePlayer()
    {
        Launch();
        var enemy = Spawn(LevelController.Instance.SimpleEnemy, 6);
        var body = enemy.GetComponent<Rigidbody2D>();
        // Holds the upward speed after each of three landings. Velocity is zeroed before each
        // landing so that only the landing response is read, giving two small hops of 4 and then a
        // big jump of 10.
        var jumps = new float[3];
        for (int i = 0; i < 3; i++)
        {
            body.velocity = Vector2.zero;
            Host.Collide(enemy.gameObject, Island, 0, 1);
            Engine.Step(0.55f);
            jumps[i] = body.velocity.y;
        }
        Assert.Equal(new[] { 4f, 4f, 10f }, jumps);

        body.velocity = Vector2.zero;
        // A contact from above by a plain enemy must kill a player with the default head.
        Host.Collide(enemy.gameObject, PlayerObject, 0, 1);
        Assert.True(Player.Instance.IsDead);
    }

    [Fact]
    public void ASpecialHeadSurvivesAnEnemyOnTheHead()
    {
        Launch();
        // Only the sprite is swapped, so survival depends on which head sprite the player renderer
        // shows.
        Player.Instance.PlayerSkin.sprite = Player.Instance.HeadSpriteSpecial2;
        Host.Collide(Spawn(LevelController.Instance.SimpleEnemy, 2, 2).gameObject, PlayerObject, 0, 1);
        Assert.False(Player.Instance.IsDead);
    }

    [Fact]
    public void RunningIntoAnEnemyRecoilsItAndThePlayer()
    {
        Launch();
        var simple = Spawn(LevelController.Instance.SimpleEnemy, 3);
        var big = Spawn(LevelController.Instance.BigEnemy, 30);
        // The tap gets the player moving before the side-on contact. A simple enemy is then
        // knocked back at 22 and the player pushed to negative x.
        Tap();
        Host.Collide(simple.gameObject, PlayerObject, 1, 0);
        Assert.Equal(22, simple.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(Player.Instance.GetComponent<Rigidbody2D>().velocity.x < 0);

        // The 0.6 s pause and a fresh tap come before the second contact, and a big enemy is
        // knocked back only half as far, at 11.
        Engine.Step(0.6f);
        Tap();
        Host.Collide(big.gameObject, PlayerObject, 1, 0);
        Assert.Equal(11, big.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void AShieldGoesUpOnLandingAndDownOnTheBigJump()
    {
        Launch();
        var enemy = Spawn(LevelController.Instance.ShieldEnemy, 6);
        Host.Collide(enemy.gameObject, Island, 0, 1);
        Assert.True(enemy.ShieldObject.activeSelf);
        // Neither a bare hit nor a sword hit may kill the enemy while its shield is up.
        Host.Trigger(BonusItem, Skin(enemy));
        Player.Instance.ApplyBonus(BonusType.Sword);
        Host.Trigger(BonusItem, Skin(enemy));
        Assert.False(enemy.IsDead);

        // Two more landings 0.55 s apart make the third landing the big jump, as in Job06's 4, 4,
        // 10 pattern. The shield must be down 0.3 s after it.
        for (int i = 0; i < 2; i++)
        {
            Engine.Step(0.55f);
            Host.Collide(enemy.gameObject, Island, 0, 1);
        }
        Engine.Step(0.3f);
        Assert.False(enemy.ShieldObject.activeSelf);
    }

    [Fact]
    public void AnAxeEnemySwingsAtThePeakOfItsJump()
    {
        Launch();
        var enemy = Spawn(LevelController.Instance.AxeEnemy, 6);
        Host.Collide(enemy.gameObject, Island, 0, 1);
        Engine.Step(0.26f);
        // Gravity is restored after 0.26 s so the jump rises and turns over. The swing must not
        // have started by 0.36 s but must have by 0.5 s, with the axe tracer shown.
        enemy.GetComponent<Rigidbody2D>().gravityScale = 2;
        Engine.Step(0.1f);
        Assert.False(enemy.IsAttacking);
        Engine.Step(0.14f);
        Assert.True(enemy.IsAttacking);
        Assert.True(enemy.TracerAxe.activeSelf);
    }

    [Fact]
    public void EmotionsComeFromTheirHolders()
    {
        Launch();
        var enemy = Spawn(LevelController.Instance.SimpleEnemy, 20);
        enemy.AskForEmotion(EnemyEmotionType.BigPunched, 100);
        Assert.True(enemy.EmotionObject.activeSelf);
        // Exactly one of the single and double emotion objects is shown. When the single one is,
        // its sprite must be the very sprite object held by emotion holder index 2.
        Assert.True(enemy.EmotionSingle.activeSelf != enemy.EmotionDouble.activeSelf);
        if (enemy.EmotionSingle.activeSelf)
            Assert.Same(enemy.EmotionHolders[2].GetComponent<SpriteRenderer>().sprite, enemy.EmotionSingle.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void Job07_KillsFlashDespawnAndBuildACombo()
    {
        Launch();
        Player.Instance.ApplyBonus(BonusType.Sword);
        var enemies = new[] { 4f, 5f, 6f }.Select(x => Spawn(LevelController.Instance.SimpleEnemy, x)).ToArray();
        var witness = Spawn(LevelController.Instance.BigEnemy, 7);
        // Three sword hits in a row are meant to count as one combo of 3, while the untouched big
        // enemy at x = 7 reacts with an emotion.
        foreach (var enemy in enemies) Host.Trigger(BonusItem, Skin(enemy));

        Assert.All(enemies, e => Assert.True(e.IsDead));
        Assert.True(Player.Instance.SwordTracer.activeSelf);
        Assert.True(UI.ComboInfoHolder.activeSelf);
        Assert.Equal("3", UI.ComboInfoHolder.GetComponentInChildren<UILabel>().text);
        Assert.True(witness.EmotionObject.activeSelf);
        Engine.Step(0.2f);
        // 0.2 s after the kill the first victim's bloom alpha must read 0.8 to three decimal
        // places, while the sword is still swung away from identity rotation.
        Assert.Equal(0.8f, enemies[0].BloomSprite.color.a, 3);
        Assert.NotEqual(Quaternion.identity, Player.Instance.SwordObject.transform.rotation);

        // One more second despawns the victims, and 2.2 s after that the combo label hides and the
        // kill streak is back to 0.
        Engine.Step(1);
        Assert.All(enemies, e => Assert.False(e.gameObject.activeSelf));
        Engine.Step(2.2f);
        Assert.False(UI.ComboInfoHolder.activeSelf);
        Assert.Equal(0, Game.KillStreak);

        var emotion = enemies[0].EmotionObject.transform;
        // The pool must hand back the first victim's instance, and its emotion object must still
        // exist and still be parented to it.
        var again = Spawn(LevelController.Instance.SimpleEnemy, 10);
        Assert.Same(enemies[0], again);
        Assert.True(emotion != null);
        Assert.Same(again.transform, emotion.parent);
    }

    [Fact]
    public void EnemiesDieInTheDeathZoneAndOnAMill()
    {
        Launch();
        var falling = Spawn(LevelController.Instance.SimpleEnemy, 5);
        var milled = Spawn(LevelController.Instance.BigEnemy, 8);
        Host.Trigger(falling.gameObject, GameObject.Find("DeathZone"));
        // The mill is placed at the milled enemy's position, and the trigger uses its MillPart
        // child rather than the mill root.
        Host.Trigger(milled.gameObject, Object.Instantiate(LevelController.Instance.Mill, new Vector3(8, 1, 0), Quaternion.identity).GetComponentInChildren<MillPart>().gameObject);
        Assert.True(falling.IsDead && milled.IsDead);
    }

    [Fact]
    public void EnemiesDropCoinsOneTimeInThreeWithTheStreakBonus()
    {
        Launch();
        // Ten recorded deaths come before the drops are taken.
        for (int i = 0; i < 10; i++) Game.AddDeath();
        // Thirty drop attempts each return the number of coins created. At least one empty drop is
        // expected, and every non-empty drop must be 3 or 4 coins.
        var drops = Enumerable.Range(0, 30).Select(i =>
        {
            int before = Count("CollectedCoin(Clone)");
            LevelController.Instance.SpawnCollectedCoins<Enemy>(new Vector3(5, 5, 0));
            return Count("CollectedCoin(Clone)") - before;
        }).ToArray();
        Assert.Contains(drops, d => d == 0);
        Assert.All(drops.Where(d => d > 0), d => Assert.InRange(d, 3, 4));
    }

    [Fact]
    public void Job08_ChestsHopAndOpenOnceForCoinsAndABonus()
    {
        Launch();
        LevelController.Instance.SpawnChest(new Vector3(6, 1, 0));
        // One frame passes so that Find can locate the spawned chest.
        Engine.Step(Engine.FrameTime);
        var chest = Find<Chest>();
        var body = chest.GetComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.velocity = Vector2.zero;
        Host.Collide(chest.gameObject, Island, 0, 1);
        // 1.05 s after landing the chest must be moving up at 3.5, its hop.
        Engine.Step(1.05f);
        Assert.Equal(3.5f, body.velocity.y, 3);

        // The first touch from above opens the chest for 3 to 6 coins and hands its bonus to the
        // player. The second touch must create no more coins.
        Host.Collide(chest.gameObject, PlayerObject, 0, 1);
        int coins = Count("CollectedCoin(Clone)");
        Assert.InRange(coins, 3, 6);
        Assert.Equal(chest.bonus, Player.Instance.currentBonus);
        Host.Collide(chest.gameObject, PlayerObject, 0, 1);
        Assert.Equal(coins, Count("CollectedCoin(Clone)"));
    }

    [Fact]
    public void Job09_ArrowsFlyEverySecondTapAndStick()
    {
        Launch();
        Player.Instance.ApplyBonus(BonusType.Bow);
        var enemy = Spawn(LevelController.Instance.SimpleEnemy, 9);
        // With the bow, the first tap fires nothing. A second tap 0.6 s later fires the arrow.
        Tap();
        Assert.Null(GameObject.Find("Arrow(Clone)"));
        Engine.Step(0.6f);
        Tap();
        var arrow = GameObject.Find("Arrow(Clone)");
        Host.Trigger(arrow, Skin(enemy));
        Engine.Step(0.6f);

        Assert.True(enemy.IsDead);
        Assert.NotNull(arrow);
        // The arrow sticks: it stays in the scene, is reparented under the enemy skin and loses
        // its Rigidbody2D.
        Assert.Same(Skin(enemy).transform, arrow.transform.parent);
        Assert.Null(arrow.GetComponent<Rigidbody2D>());
    }

    [Fact]
    public void AnAxeIsThrownEveryThirdTap()
    {
        Launch();
        Player.Instance.ApplyBonus(BonusType.Axe);
        // Two taps 0.6 s apart leave the axe in hand. The third tap throws it and hides the held
        // axe.
        for (int i = 0; i < 2; i++)
        {
            Tap();
            Engine.Step(0.6f);
        }
        Assert.True(Player.Instance.AxeObject.activeSelf);
        Assert.Null(GameObject.Find("ThrowingAxe(Clone)"));
        Tap();
        Assert.NotNull(GameObject.Find("ThrowingAxe(Clone)"));
        Assert.False(Player.Instance.AxeObject.activeSelf);
    }

    [Fact]
    public void AShieldAbsorbsOneAxeHit()
    {
        Launch();
        var enemy = Spawn(LevelController.Instance.AxeEnemy, 3);
        // The attack flag is set directly so that the hit counts as an axe blow without waiting
        // for a swing.
        enemy.IsAttacking = true;
        Player.Instance.ApplyBonus(BonusType.Shield);
        Host.Trigger(BonusItem, Skin(enemy));
        // The first blow costs only the shield, leaving no bonus and a living player. The second
        // blow kills.
        Assert.Equal((BonusType.None, false), (Player.Instance.currentBonus, Player.Instance.IsDead));
        Host.Trigger(BonusItem, Skin(enemy));
        Assert.True(Player.Instance.IsDead);
    }

    [Fact]
    public void TheBombBonusGivesEnemiesBombsThatExplodeAroundThem()
    {
        Launch();
        Player.Instance.ApplyBonus(BonusType.Bomb);
        var hit = Spawn(LevelController.Instance.BigEnemy, 20);
        var near = Spawn(LevelController.Instance.SimpleEnemy, 22);
        var bomb = Bomb(23);
        Tap();
        // Running into the big enemy with the bomb bonus must give it the first bomb. Its
        // knock-back speed is then cleared so it stays near the other enemy.
        Host.Collide(hit.gameObject, PlayerObject, 1, 0);
        hit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Assert.True(hit.PlayerBomb[0].activeSelf);
        // The contact is built directly and sent twice through SendMessage. Only the first bomb
        // slot may fill from it, not the second.
        var twoPoints = new Collision2D(PlayerObject, new Vector2(1, 0), new Vector2(1, 0));
        near.gameObject.SendMessage("OnCollisionEnter2D", twoPoints);
        near.gameObject.SendMessage("OnCollisionEnter2D", twoPoints);
        Assert.True(near.PlayerBomb[0].activeSelf && !near.PlayerBomb[1].activeSelf);
        // After 2.05 s both enemies must be dead with an explosion present. Within 1.2 s more the
        // bomb enemy at x = 23, near the explosion, must be gone.
        Engine.Step(2.05f);

        Assert.True(hit.IsDead && near.IsDead);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Engine.Step(1.2f);
        Assert.True(bomb == null);
    }

    [Fact]
    public void Job10_ABombEnemyExplodesOnAPlayerWithoutBonusAndKillsThePlayerToItsRight()
    {
        Launch();
        var bomb = Bomb(0);
        Tap();
        // The side-on contact comes after a tap with no bonus held. The bomb at x = 0 must kill
        // the player and hide its sprite, and must be destroyed within 2.5 s.
        Host.Collide(bomb, PlayerObject, 1, 0);
        Assert.True(Player.Instance.IsDead);
        Assert.False(bomb.GetComponent<SpriteRenderer>().enabled);
        Engine.Step(2.5f);
        Assert.True(bomb == null);
    }

    [Fact]
    public void ABombZoneBlinksDownThenExplodesAndChains()
    {
        Launch();
        var first = Bomb(20);
        var second = Bomb(23);
        var zone = first.GetComponentInChildren<EnemyBombExplosionZoneController>();
        // Only the first bomb's zone is entered, so the second bomb at x = 23 can go off only by
        // the chain.
        Host.Trigger(zone.gameObject, PlayerObject);
        Engine.Step(0.5f);
        // Timeline: the zone bloom reads 0.8 alpha at 0.5 s, and the first bomb is still visible
        // at 1.6 s. By 2.2 s it has exploded, and by 2.3 s the second bomb has too. The player is
        // out of reach and survives.
        Assert.Equal(0.8f, zone.BombBloomSprite.color.a, 3);
        Engine.Step(1.1f);
        Assert.True(first.GetComponent<SpriteRenderer>().enabled);
        Engine.Step(0.6f);
        Assert.False(first.GetComponent<SpriteRenderer>().enabled);
        Engine.Step(0.1f);
        Assert.False(second.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Player.Instance.IsDead);
    }

    [Fact]
    public void BombsGoOffOnChestsButNotOnEachOther()
    {
        Launch();
        var first = Bomb(20);
        var second = Bomb(21);
        // Two bombs touching must leave both intact, but a chest spawned beside them sets the
        // first one off.
        Host.Collide(first, second, 1, 0);
        Assert.True(first.GetComponent<SpriteRenderer>().enabled && second.GetComponent<SpriteRenderer>().enabled);
        LevelController.Instance.SpawnChest(new Vector3(19, 1, 0));
        Host.Collide(first, Find<Chest>().gameObject, 1, 0);
        Assert.False(first.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ABombBesideAPlayerOnItsLeftOnlyStripsTheBonus()
    {
        Launch();
        var bomb = Bomb(4);
        // Gravity is turned off so the player stays level with the bomb at x = 4 until it
        // explodes.
        Player.Instance.GetComponent<Rigidbody2D>().gravityScale = 0;
        Host.Trigger(bomb.GetComponentInChildren<EnemyBombExplosionZoneController>().gameObject, PlayerObject);
        Engine.Step(2.3f);
        Assert.False(bomb.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Player.Instance.IsDead);
        // The achievement step is recorded by the PlayGamesPlatform in use here under this id.
        Assert.True(PlayGamesPlatform.Instance.AchievementSteps.ContainsKey("YOUR_ACHIEVEMENT_ID"));
    }

    [Fact]
    public void Job11_CoinsFlyToTheCounterAndTheTotalIsSaved()
    {
        Launch();
        var coin = Object.Instantiate(LevelController.Instance.Coin, Player.Instance.transform.position, Quaternion.identity);
        Host.Trigger(coin, PlayerObject);
        // Coins are counted on arrival, not at pickup: the count is 0 at once and 1 after 3 s,
        // when the flying coin is gone.
        Assert.Equal(0, Game.CurrentCoins);
        Engine.Step(3);
        Assert.True(coin == null);
        Assert.Equal(1, Game.CurrentCoins);
        Assert.Equal(1, Game.CoinsThisSession);
        // Quitting is what stores the coin total under SavedCoinsCount.
        Engine.Quit();
        Assert.Equal(1, PlayerPrefs.GetInt("SavedCoinsCount"));
    }

    [Fact]
    public void ASpecialHeadMultipliesCoins()
    {
        Launch();
        Player.Instance.PlayerSkin.sprite = Player.Instance.HeadSpriteSpecial1;
        // A single AddCoins call with the special head must add 3 or 4 coins.
        Game.AddCoins();
        Assert.InRange(Game.CurrentCoins, 3, 4);
    }

    [Fact]
    public void Job12_TheRecordMarkerAndTheNewTopScore()
    {
        // A saved top score of 10 is seeded before launch so the game starts with a record to
        // chase.
        PlayerPrefs.SetInt("SavedTopScore", 10);
        Launch();
        var marker = Resources.FindObjectsOfTypeAll<RecordIndicator>().Single().gameObject;
        Assert.False(marker.activeSelf);
        Game.AddPoints(3);
        Assert.True(marker.activeSelf);
        // After 3 points the marker is shown 8.4 units ahead of the player.
        Assert.Equal(Player.Instance.transform.position.x + 8.4f, marker.transform.position.x, 3);

        // 3 + 8 = 11 beats the saved 10, so 11 becomes the top score and the new-record label
        // shows. Quitting saves it.
        Game.AddPoints(8);
        Assert.Equal(11, Game.TopScore);
        Assert.True(UI.NewTopScoreLabel.activeSelf);
        Engine.Quit();
        Assert.Equal(11, PlayerPrefs.GetInt("SavedTopScore"));
    }

    [Fact]
    public void ScoreEventsNeedTheExactScore()
    {
        PlayerPrefs.SetInt("SavedTopScore", 10);
        Launch();
        var marker = Resources.FindObjectsOfTypeAll<RecordIndicator>().Single().gameObject;
        // A score of 4 leaves the marker hidden, unlike Job12's 3, so the marker appears only at
        // an exact score.
        Game.AddPoints(4);
        Assert.False(marker.activeSelf);

        PlayGamesPlatform.Instance.localUser.Authenticate(ok => { });
        // 4 + 246 reaches exactly 250, after signing in, which records the 250-point achievement
        // step.
        Game.AddPoints(246);
        Assert.True(PlayGamesPlatform.Instance.AchievementSteps.ContainsKey("YOUR_250_POINTS_ACHIEVEMENT_ID"));
    }

    [Fact]
    public void NoNewTopScoreLabelOnAFirstRecord()
    {
        Launch();
        // With no saved top score, 5 becomes the top score without showing the new-record label.
        Game.AddPoints(5);
        Assert.Equal(5, Game.TopScore);
        Assert.False(UI.NewTopScoreLabel.activeSelf);
    }

    [Fact]
    public void Job13_ThePlayerDiesFlattenedInSlowMotionAndTheDeathScreenOpens()
    {
        Launch();
        Host.Collide(Spawn(LevelController.Instance.SimpleEnemy, 2, 2).gameObject, PlayerObject, 0, 1);

        Assert.True(Player.Instance.IsDead);
        // The flattened player is 1/1.5 of normal height. Time runs at half speed while the death
        // screen opens, and 2.2 s later it is back to normal speed with the camera zoomed in below
        // size 7.
        Assert.Equal(1 / 1.5f, Player.Instance.transform.localScale.y, 4);
        Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(UI.DeathScreen.activeSelf);
        Engine.Step(2.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.mainCamera.orthographicSize < 7);
    }
}
