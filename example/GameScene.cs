// The host's part: the game's scene as a Unity scene would hold it. Every object the scripts look
// up or reference, windows inactive where they start closed, prefab templates under an inactive
// root, GameData's values from GameData.json, and blank placeholders for art and sound.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class GameScene
{
    /// <summary>
    /// Skins sizes every per-skin collection here: player trails, head effects, the head index
    /// table and the gallery heads. DailyDays is the slot count of each daily bonus layout.
    /// TowerLevels sets both the number of island patterns and the number of tower blocks, so the
    /// tower's IslandPatterns and TowerBlocks arrays have equal length.
    /// </summary>
    private const int Skins = 30, DailyDays = 7, TowerLevels = 5;
    /// <summary>
    /// Inactive root for templates, so everything under it stays inactive in the hierarchy. Build
    /// sets it before any prefab helper runs; while it is still null, Add skips parenting and those
    /// templates would appear as live objects at the scene root.
    /// </summary>
    private static GameObject prefabs;

    /// <summary>
    /// Hands Build to the engine as the scene's construction callback; nothing is built until the
    /// engine calls it.
    /// </summary>
    public static void Load() => Engine.LoadScene(Build);

    /// <summary>Adds an object under the parent with the given components.</summary>
    private static GameObject Add(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local transform unchanged, so a child starts at its
        // parent's origin. A null parent leaves the object at the scene root.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // Components are added in the order given, which matters where one type appears twice, as
        // with the sound controller's two AudioSources.
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Positioned overload: components are added first, then the local position and the tag are
    /// set.
    /// </summary>
    private static GameObject Add(GameObject parent, string name, float x, float y, string tag, params Type[] components)
    {
        var go = Add(parent, name, components);
        // The position is local to the parent, or world space when the parent is null; z stays 0
        // for the 2D scene.
        go.transform.localPosition = new Vector3(x, y, 0);
        go.tag = tag;
        return go;
    }

    private static GameObject Closed(GameObject go)
    {
        // Returns its argument so it can wrap an Add or serve in a Select, as with the trail and
        // bomb arrays.
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each call makes a new child holding a fresh T, so two calls with the same name give two
    /// separate children.
    /// </summary>
    private static T Get<T>(GameObject parent, string name) where T : Component => Add(parent, name, typeof(T)).GetComponent<T>();
    /// <summary>
    /// This overload parents the new child on the component's own GameObject.
    /// </summary>
    private static T Get<T>(Component parent, string name) where T : Component => Get<T>(parent.gameObject, name);

    /// <summary>An inactive child holding T, as a window or label that starts closed.</summary>
    private static T Closed<T>(GameObject parent, string name) where T : Component => Closed(Add(parent, name, typeof(T))).GetComponent<T>();

    /// <summary>
    /// The index is appended to the name: Many(go, "Trail", 30) yields Trail0 to Trail29, in index
    /// order.
    /// </summary>
    private static GameObject[] Many(GameObject parent, string name, int count, params Type[] components) =>
        Enumerable.Range(0, count).Select(i => Add(parent, name + i, components)).ToArray();

    private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        // Adds a fresh collider on every call rather than reusing one, so calling it twice on one
        // object gives two boxes.
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        // Triggers report overlaps without blocking. The default false makes a solid box, such as
        // the player's or an island's.
        box.isTrigger = trigger;
        return box;
    }

    private static Rigidbody2D Body(GameObject go, float gravityScale)
    {
        var body = go.AddComponent<Rigidbody2D>();
        // A scale of 0 leaves the body unaffected by gravity. The player, enemies, the chest and
        // collected coins get 1 and fall.
        body.gravityScale = gravityScale;
        return body;
    }

    /// <summary>
    /// Builds in dependency order: the prefab root, GameData and the controllers first, then the
    /// cameras and the sub-builders that wire them together, and Fill last.
    /// </summary>
    private static void Build()
    {
        // Must come first, because every template made below is parented here.
        prefabs = Closed(new GameObject("Prefabs"));
        var data = Add(null, "GameData", typeof(GameData)).GetComponent<GameData>();
        // File.ReadAllText throws if GameData.json is missing beside the executable.
        // FromJsonOverwrite changes only the fields the JSON holds; Fill later handles any field
        // that is still null.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameData.json")), data);

        var game = Add(null, "GameController", typeof(GameController)).GetComponent<GameController>();
        var ui = Add(null, "UIController", typeof(UIController)).GetComponent<UIController>();
        var input = Add(null, "InputController", typeof(InputController)).GetComponent<InputController>();
        var level = Add(null, "LevelController", typeof(LevelController)).GetComponent<LevelController>();
        // Two AudioSources are added in one call. The next two lines tell them apart by their
        // position in GetComponents: the first added becomes the sound source and the second the
        // music source.
        var sound = Add(null, "SoundController", typeof(SoundController), typeof(AudioSource), typeof(AudioSource)).GetComponent<SoundController>();
        sound.SoundSource = sound.gameObject.GetComponents<AudioSource>()[0];
        sound.MusicSource = sound.gameObject.GetComponents<AudioSource>()[1];
        // Purchaser is added with no reference kept; the game controller gets direct references to
        // the other helpers and the UI controller.
        Add(null, "Purchaser", typeof(Purchaser));
        game.SupersonicController = Add(null, "SupersonicController", typeof(SupersonicController)).GetComponent<SupersonicController>();
        game.FpsCounter = Add(null, "FpsCounter", typeof(FpsCounter)).GetComponent<FpsCounter>();
        game.uiController = ui;

        // Cameras: the main one follows the player and carries the level's trigger zones.
        var cameraObject = Add(null, "Main Camera", 7, 3, "MainCamera", typeof(Camera), typeof(CameraContoller));
        // Gravity 0 keeps the camera from falling; its trigger children below sit on it and move
        // with it.
        Body(cameraObject, 0);
        var camera = cameraObject.GetComponent<CameraContoller>();
        game.mainCamera = cameraObject.GetComponent<Camera>();
        // An orthographic size of 10 gives a view 20 units high, from 10 below to 10 above the
        // camera's centre. The offsets below are set against that.
        game.mainCamera.orthographicSize = 10;
        // At (-8, 8), the coin holder sits near the top-left of that view.
        camera.CoinHolderTransform = Add(cameraObject, "CoinHolder", -8, 8, "Untagged").transform;
        // Sits 15 units ahead of the camera. Its 1 by 40 trigger spans 20 units above and below,
        // twice the view's height.
        camera.LevelGenerator = Add(cameraObject, "LevelGenerator", 15, 0, "LevelGenerator", typeof(LevelGenerator));
        Box(camera.LevelGenerator, 1, 40, true);
        // Sits 20 units behind the camera, outside the view on the trailing side. It is also
        // handed to the player in BuildPlayer.
        var destroyer = Add(cameraObject, "LevelDestroyer", -20, 0, "Untagged", typeof(LevelDestroyer));
        Box(destroyer, 1, 40, true);
        // At y -14, this 60-wide strip lies 4 units below the view's bottom edge at -10.
        var deathZone = Add(cameraObject, "DeathZone", 0, -14, "DeathZone", typeof(DeathTrigger));
        Box(deathZone, 60, 1, true);

        // The UI hierarchy has its own root and camera, separate from the gameplay camera.
        var uiRoot = Add(null, "UI Root");
        game.UiCamera = Get<Camera>(uiRoot, "UICamera");
        // Size 1 gives the UI a view 2 units high. That is the scale in which menu offsets such as
        // -0.8 are set.
        game.UiCamera.orthographicSize = 1;
        game.UiCamera.gameObject.AddComponent<UICamera>();
        input.InterfaceCamera = game.UiCamera;
        ui.InputController = input;

        // Order matters: BuildLevel makes the patterns that BuildTower reads from level.Patterns,
        // and every builder must run before Fill.
        BuildPlayer(destroyer);
        BuildLevel(level, game);
        BuildTower(game, level);
        BuildMenu(ui, uiRoot, input);
        BuildWindows(ui, uiRoot, input);
        BuildDeathScreen(ui, uiRoot);

        // Runs last so it sees every component made above, inactive templates included.
        Fill();
    }

    private static void BuildPlayer(GameObject levelDestroyer)
    {
        // Starts at (2, 1), so its 1 by 1 box has its bottom at y 0.5. That is exactly the top of
        // the starting island, built in BuildLevel at (2, 0) with height 1.
        var go = Add(null, "Player", 2, 1, "Player", typeof(Player));
        Body(go, 1);
        var player = go.GetComponent<Player>();
        // The only solid collider on the player root. The bonus pickup box below is a separate,
        // slightly larger 1.2 trigger child.
        player.JumpCollider = Box(go, 1, 1);
        player.PlayerSkin = Get<SpriteRenderer>(go, "PlayerSkin");
        Box(Add(go, "BonusItem", typeof(BonusItem)), 1.2f, 1.2f, true);
        player.LevelDestroyer = levelDestroyer;
        player.SwordObject = Add(go, "Sword");
        player.SwordTracer = Add(player.SwordObject, "SwordTracer");
        player.AxeObject = Add(go, "Axe");
        player.BombObject = Add(go, "Bomb");
        player.BonusObject = Add(go, "BonusObject");
        player.BonusSpriteRenderer = player.BonusObject.AddComponent<SpriteRenderer>();
        // One inactive trail per skin, indexed by skin number.
        player.trails = Many(go, "Trail", Skins).Select(Closed).ToArray();
        player.EffectsOnHeads = Many(go, "HeadEffect", Skins, typeof(ParticleSystem)).Select(e => Closed(e).GetComponent<ParticleSystem>()).ToArray();
        // Maps each skin to its own head effect: index i holds i, from 0 to 29.
        player.headsEffects = Enumerable.Range(0, Skins).ToArray();
        player.PowerBar = Get<UISprite>(go, "PowerBar");

        // Both throwing weapons share one template shape, a 1 by 0.3 trigger with gravity 0. They
        // differ only in name and in which player field receives them.
        foreach (var name in new[] { "Arrow", "ThrowingAxe" })
        {
            var weapon = Add(prefabs, name, 0, 0, "ThrowingWeapon", typeof(ThrowingWeapon));
            Body(weapon, 0);
            Box(weapon, 1, 0.3f, true);
            weapon.GetComponent<ThrowingWeapon>().Tracer = Add(weapon, "Tracer");
            if (name == "Arrow") player.arrowPrefab = weapon; else player.axePrefab = weapon;
        }
    }

    private static GameObject Effect(string name)
    {
        // Effect templates are a root holding the turner script with one particle child, all under
        // the inactive prefab root.
        var effect = Add(prefabs, name, typeof(ParticleSystemsTurnOner));
        Add(effect, "Particles", typeof(ParticleSystem));
        return effect;
    }

    private static void BuildLevel(LevelController level, GameController game)
    {
        level.BloodEffect = Effect("BloodEffect");
        level.SlobberEffect = Effect("SlobberEffect");
        level.Explosion = Effect("Explosion");

        level.SimpleEnemy = EnemyPrefab("SimpleEnemy", EnemyType.Simple);
        level.AxeEnemy = EnemyPrefab("AxeEnemy", EnemyType.Axe);
        level.ShieldEnemy = EnemyPrefab("ShieldEnemy", EnemyType.Shield);
        level.BigEnemy = EnemyPrefab("BigEnemy", EnemyType.Big);
        // The bomb enemy is an ordinary enemy template plus a renderer on its root and an
        // EnemyBomb pointing at the Explosion template made just above.
        level.BombEnemy = EnemyPrefab("EnemyBomb", EnemyType.Bomb);
        level.BombEnemy.AddComponent<SpriteRenderer>();
        level.BombEnemy.AddComponent<EnemyBomb>().ExplosionGO = level.Explosion;
        // The 6 by 6 trigger child links back to the EnemyBomb and Enemy on its parent. Both must
        // already exist when these assignments run, hence the order.
        var zone = Add(level.BombEnemy, "ExplosionZone", typeof(EnemyBombExplosionZoneController)).GetComponent<EnemyBombExplosionZoneController>();
        Box(zone.gameObject, 6, 6, true);
        zone.Bomb = level.BombEnemy.GetComponent<EnemyBomb>();
        zone.Bomber = level.BombEnemy.GetComponent<Enemy>();
        zone.BombBloomSprite = Get<SpriteRenderer>(zone, "BombBloom");

        level.Chest = Add(prefabs, "Chest", 0, 0, "Chest", typeof(Chest));
        Body(level.Chest, 1);
        Box(level.Chest, 2, 2);
        var chest = level.Chest.GetComponent<Chest>();
        // The animator gets a controller listing a single clip, Chest_1_Drop, with a length of
        // 0.5.
        chest.chestAnimator = level.Chest.AddComponent<Animator>();
        chest.chestAnimator.runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = new[] { new AnimationClip { name = "Chest_1_Drop", length = 0.5f } }
        };
        level.Coin = Add(prefabs, "Coin", typeof(Coin));
        Box(level.Coin, 1, 1, true);
        // Collected coins fall under gravity 1 and use an edge collider, unlike the pickup coin's
        // trigger box.
        level.CollectedCoin = Add(prefabs, "CollectedCoin", typeof(CollectedCoin), typeof(EdgeCollider2D));
        Body(level.CollectedCoin, 1);
        level.Mill = MillPrefab("Mill");

        level.Cloud = ParalaxPrefab("Cloud", Cloud.ParalaxObjectType.Cloud);
        level.BackgroundIsland = ParalaxPrefab("BackgroundIsland", Cloud.ParalaxObjectType.Island);
        level.BackgroundRock = ParalaxPrefab("BackgroundRock", Cloud.ParalaxObjectType.Rock);

        // A null parent makes this a live island at the scene root, not a template. It is 12 long
        // and centred at x 2, so it spans x -4 to 8 under the player's start.
        var start = IslandPrefab(null, "IslandStart", 12);
        start.transform.position = new Vector3(2, 0, 0);
        var island = IslandPrefab(prefabs, "Island1", 6);
        // Both decorations start inactive.
        var saw = Closed(Add(island, "Saw", typeof(Rotator)));
        saw.GetComponent<Rotator>().RotationSpeed = 90;
        island.GetComponent<Island>().Decorations = new[] { Closed(Add(island, "Bush")), saw };
        // Each island template gets its own five content groups; see Contents.
        island.GetComponent<Island>().Content = Contents(island);
        var mill = IslandPrefab(prefabs, "IslandMill1", 6);
        mill.GetComponent<Island>().Content = Contents(mill);
        // A second, separate mill template is moved under this island, so level.Mill and this one
        // are distinct objects with the same name.
        MillPrefab("Mill").transform.SetParent(mill.transform, false);
        // The templates are ordered plain island, falling bricks, then mill island.
        level.IslandPrefabs = new[] { island, BricksPrefab(), mill };
        // One pattern per tower level, Pattern1 to Pattern5. Each holds a 4-long island 4 units
        // left and another 4 units right of its centre. Only the right one keeps the IsGenerator
        // true set by IslandPrefab.
        level.Patterns = Enumerable.Range(1, TowerLevels).Select(i =>
        {
            var pattern = Add(prefabs, "Pattern" + i, typeof(Pattern)).GetComponent<Pattern>();
            pattern.LeftIsland = IslandPrefab(pattern.gameObject, "LeftIsland", 4, -4).GetComponent<Island>();
            pattern.RightIsland = IslandPrefab(pattern.gameObject, "RightIsland", 4, 4).GetComponent<Island>();
            pattern.LeftIsland.IsGenerator = false;
            return pattern.gameObject;
        }).ToArray();

        game.PrincessIslandPatern = IslandPrefab(prefabs, "PrincessIsland", 6);
        // IsGenerator is cleared after IslandPrefab set it to true.
        game.PrincessIslandPatern.GetComponent<Island>().IsGenerator = false;
        var princess = Add(game.PrincessIslandPatern, "Princess", 0, 1, "Untagged", typeof(Princess));
        Body(princess, 0);
        princess.GetComponent<Princess>().EnemySkin = Get<SpriteRenderer>(princess, "PrincessSkin");
        game.FriendScoreIndicatorPrefab = Add(prefabs, "FriendScoreIndicator");
        // Inside the template sits a 1 by 20 trigger strip tagged FriendIndicator.
        Box(Add(game.FriendScoreIndicatorPrefab, "Indicator", 0, 0, "FriendIndicator"), 1, 20, true);

        // These are built under the prefab root and then moved to the scene root. That takes them
        // out of the inactive hierarchy and makes them live scene objects.
        foreach (var type in new[] { Cloud.ParalaxObjectType.Mountain, Cloud.ParalaxObjectType.MountainBig })
            ParalaxPrefab(type.ToString(), type).transform.SetParent(null);
        var clouds = Add(null, "StartingClouds", typeof(StartingCloudsRandomiser)).GetComponent<StartingCloudsRandomiser>();
        // Four clouds whose type is the enum's value 0 for even indexes and 1 for odd ones. The
        // next line moves them from the prefab root under the active randomiser, so they become
        // live.
        clouds.Clouds = Enumerable.Range(0, 4).Select(i => ParalaxPrefab("StartCloud" + i, (Cloud.ParalaxObjectType)(i % 2))).ToArray();
        foreach (var c in clouds.Clouds) c.transform.SetParent(clouds.transform);
        Add(null, "Sun", typeof(SpriteRenderer), typeof(SeasonSun));
        Add(null, "Background", typeof(SpriteRenderer), typeof(SesonSpriteChanger));
        // A live 1 by 20 trigger strip at the origin.
        Box(Add(null, "RecordIndicator", 0, 0, "Untagged", typeof(RecordIndicator)), 1, 20, true);

        // These pieces sit under the level controller's own object, not the prefab root, so they
        // start active.
        level.LevelFinger = Add(level.gameObject, "LevelFinger", typeof(LevelFInger));
        level.LevelText = Get<UILabel>(level, "LevelText").gameObject;
        level.TowerFinger = Add(level.gameObject, "TowerFinger", typeof(TowerFinger));
        var logo = Add(level.gameObject, "Logo", typeof(Logo)).GetComponent<Logo>();
        // The body gets gravity 0, and the logo keeps a reference to that same body.
        logo._rigidbody = Body(logo.gameObject, 0);
        logo.ps1 = Get<ParticleSystem>(logo, "ps1");
        logo.ps2 = Get<ParticleSystem>(logo, "ps2");
        game.Logo = logo;
    }

    private static GameObject EnemyPrefab(string name, EnemyType type)
    {
        var root = Add(prefabs, name, 0, 0, "Enemy", typeof(Enemy));
        Body(root, 1);
        var enemy = root.GetComponent<Enemy>();
        enemy.type = type;
        // The skin child carries the enemy's only solid box and repeats the Enemy tag. A contact
        // reported on that collider therefore still meets an Enemy tag, though the script and body
        // are on the root.
        var skin = Add(root, "EnemySkin", 0, 0, "Enemy", typeof(SpriteRenderer));
        Box(skin, 1, 1);
        // Both fields point at the same renderer.
        enemy.EnemySkin = enemy.EnemySprite = skin.GetComponent<SpriteRenderer>();
        enemy.BloomSprite = Get<SpriteRenderer>(root, "Bloom");
        enemy.BloodSystem = Get<ParticleSystem>(root, "Blood");
        enemy.ShieldObject = Add(root, "Shield");
        enemy.axeObject = Add(root, "EnemyAxe");
        enemy.TracerAxe = Add(enemy.axeObject, "TracerAxe");
        // Three inactive bomb children, PlayerBomb0 to PlayerBomb2.
        enemy.PlayerBomb = Many(root, "PlayerBomb", 3).Select(Closed).ToArray();
        enemy.EmotionObject = Add(root, "Emotion", typeof(SpriteRenderer));
        enemy.EmotionSingle = Add(enemy.EmotionObject, "Single", typeof(SpriteRenderer));
        enemy.EmotionDouble = Add(enemy.EmotionObject, "Double");
        enemy.EmotionText = Get<TextMesh>(enemy.EmotionObject, "Text");
        // One inactive child per EnemyEmotionType name, named after it. They follow the order
        // Enum.GetNames returns, which is by underlying value.
        enemy.EmotionHolders = Enum.GetNames(typeof(EnemyEmotionType)).Select(n => Closed(Add(root, n, typeof(SpriteRenderer)))).ToArray();
        return root;
    }

    private static GameObject MillPrefab(string name)
    {
        var mill = Add(prefabs, name, typeof(Mill));
        mill.GetComponent<Mill>().rotationObject = Add(mill, "Blades");
        // Four 0.5 by 3 trigger parts tagged Mill, all at the blades' origin. They are children of
        // rotationObject, so they move with that object.
        for (int i = 0; i < 4; i++) Box(Add(mill.GetComponent<Mill>().rotationObject, "MillPart", 0, 0, "Mill", typeof(MillPart)), 0.5f, 3, true);
        return mill;
    }

    private static GameObject ParalaxPrefab(string name, Cloud.ParalaxObjectType type)
    {
        // Parallax templates are tagged Paralax and get a 2 by 1 trigger and gravity 0; the Type
        // field picks the kind.
        var cloud = Add(prefabs, name, 0, 0, "Paralax", typeof(SpriteRenderer), typeof(Cloud));
        Body(cloud, 0);
        Box(cloud, 2, 1, true);
        cloud.GetComponent<Cloud>().Type = type;
        return cloud;
    }

    /// <summary>A generator island that bobs; Content, where given, is inactive children holding markers.</summary>
    private static GameObject IslandPrefab(GameObject parent, string name, float length, float x = 0)
    {
        // Only islands inside a pattern use x; every other caller leaves it at 0.
        var island = Add(parent, name, x, 0, "Island", typeof(Island));
        // A solid box that is length wide and 1 high, centred on the island.
        Box(island, length, 1);
        Body(island, 0);
        island.GetComponent<Island>().IsGenerator = true;
        var look = Add(island, "Look", typeof(SpriteRenderer), typeof(IslandSpriteRandomiser));
        // The randomiser is wired to the Look child's own renderer.
        look.GetComponent<IslandSpriteRandomiser>().Renderer = look.GetComponent<SpriteRenderer>();
        return island;
    }

    /// <summary>
    /// Five inactive groups in a fixed order: two enemy pairs, chest and coin, bomber and coin, and
    /// a lone mill. Plain islands, mill islands and falling bricks all use this same layout.
    /// </summary>
    private static GameObject[] Contents(GameObject land) => new[]
    {
        Content(land, "Enemies", EnemyType.Simple, EnemyType.Axe),
        Content(land, "Guards", EnemyType.Shield, EnemyType.Big),
        Content(land, "Treasure", typeof(Chest), typeof(Coin)),
        Content(land, "Bomber", typeof(EnemyBomb), typeof(Coin)),
        Content(land, "MillContent", typeof(Mill)),
    };

    /// <summary>Markers are enemy types or the types of the other content scripts.</summary>
    private static GameObject Content(GameObject land, string name, params object[] markers)
    {
        var content = Closed(Add(land, name));
        for (int i = 0; i < markers.Length; i++)
        {
            // Markers are spaced 1.5 apart from x -1, one unit up, so three would sit at -1, 0.5
            // and 2. A boxed EnemyType is not a Type, so the as-cast gives null and that marker
            // gets an Enemy component instead.
            var marker = Add(content, "Marker" + i, 1.5f * i - 1, 1, "Untagged", markers[i] as Type ?? typeof(Enemy));
            // Only enemy-type markers get a type set. Type markers keep their component's
            // defaults.
            if (markers[i] is EnemyType type) marker.GetComponent<Enemy>().type = type;
        }
        return content;
    }

    private static GameObject BricksPrefab()
    {
        var bricks = Add(prefabs, "FallingBricks1", 0, 0, "FallingBricks", typeof(FallingBricks));
        Box(bricks, 4.8f, 1.2f);
        Body(bricks, 0);
        var script = bricks.GetComponent<FallingBricks>();
        script.IsGenerator = true;
        // Four 1.2-wide bricks centred at x -1.8, -0.6, 0.6 and 1.8 span -2.4 to 2.4, matching the
        // parent's 4.8-wide box.
        script.Bricks = Enumerable.Range(0, 4).Select(i =>
        {
            var brick = Add(bricks, "Brick" + i, 1.2f * i - 1.8f, 0, "FallingBricks");
            Box(brick, 1.2f, 1);
            Body(brick, 0);
            return brick;
        }).ToArray();
        script.Content = Contents(bricks);
        return bricks;
    }

    private static void BuildTower(GameController game, LevelController levelController)
    {
        var towerObject = Add(null, "Tower", 2, 0, "Untagged", typeof(Tower));
        var tower = towerObject.GetComponent<Tower>();
        game.tower = tower;
        tower.TowerTop = Add(towerObject, "TowerTop");
        // This is the very array held by the level controller, not a copy.
        tower.IslandPatterns = levelController.Patterns;
        tower.TowerBlocks = Enumerable.Range(1, TowerLevels).Select(i =>
        {
            // Block i sits at y 2 + 4.2(i - 1), giving 2, 6.2, 10.4, 14.6 and 18.8 for the five
            // levels. Each block starts inactive.
            var block = Closed(Add(towerObject, "TowerLevel" + i, 0, 2 + (i - 1) * 4.2f, "Tower", typeof(TowelLevel)));
            // The 3 by 4 box is offset 2 down, so it covers from 4 below the block's origin up to
            // the origin itself.
            Box(block, 3, 4).offset = new Vector2(0, -2);
            var level = block.GetComponent<TowelLevel>();
            level.TowerLevel = i;
            // (i - 1) % 5 gives bonus values 0 to 4 across the five levels, and would start over
            // at 0 if TowerLevels grew past five.
            level.bonusForCurrentLevel = (BonusType)((i - 1) % 5);
            level.TorchEffect = Add(block, "Torch");
            level.LightEffect = Add(block, "Light", typeof(SpriteRenderer));
            level.BonusEffect = Get<ParticleSystem>(block, "BonusEffect");
            level.BonusTurnedOff = Add(block, "BonusTurnedOff");
            return block;
        }).ToArray();
    }

    private static void BuildMenu(UIController ui, GameObject uiRoot, InputController input)
    {
        ui.StarterMenu = Add(uiRoot, "StarterMenu");
        ui.MenuItems = new[] { Add(ui.StarterMenu, "GalleryButton"), Add(ui.StarterMenu, "SettingsButton"), Add(ui.StarterMenu, "SeasonsButton") };
        // A 3D BoxCollider of 0.4 by 0.2, not a 2D one, placed at (1.5, -0.8) in the UI camera's
        // 2-unit-high view.
        ui.ImproveTowerButton = Add(ui.StarterMenu, "ImproveTowerButton", 1.5f, -0.8f, "Untagged", typeof(BoxCollider));
        ui.ImproveTowerButton.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 1);
        // The only collider in the input controller's button list.
        input.ButtonsColliders = new[] { ui.ImproveTowerButton.GetComponent<BoxCollider>() };
        ui.ImproveTowerText = Get<UILabel>(ui.StarterMenu, "ImproveTowerText").gameObject;

        ui.ScoreLabel = Get<UILabel>(uiRoot, "ScoreLabel");
        ui.TopScoreLabel = Get<UILabel>(uiRoot, "TopScoreLabel");
        ui.CoinsLabel = Get<UILabel>(uiRoot, "CoinsLabel");
        ui.NewTopScoreLabel = Closed(Get<UILabel>(uiRoot, "NewTopScoreLabel").gameObject);
        ui.NewIslandLabel = Closed(Add(uiRoot, "NewIslandLabel", typeof(UILabel), typeof(NewIslandLabelController)));
        ui.NewIslandLabel.GetComponent<NewIslandLabelController>().NewIslandLabel = ui.NewIslandLabel.GetComponent<UILabel>();
        ui.ComboInfoHolder = Closed(Add(uiRoot, "ComboInfoHolder"));
        // The combo label is created inside the holder but kept in no field.
        Get<UILabel>(ui.ComboInfoHolder, "ComboLabel");
        ui.BonusIcon = Get<UISprite>(uiRoot, "BonusIcon");
        // The icon is built active and then closed.
        Closed(ui.BonusIcon.gameObject);
    }

    private static void BuildWindows(UIController ui, GameObject uiRoot, InputController input)
    {
        // Characters gallery: one element per skin.
        ui.CharactersGallery = Closed(Add(uiRoot, "CharactersGallery", typeof(CharactersGallery), typeof(BoxCollider)));
        input.CharactersGallery = ui.CharactersGallery.GetComponent<BoxCollider>();
        // The gallery's click box is 2 by 0.5, centred 0.7 below the gallery's origin.
        input.CharactersGallery.center = new Vector3(0, -0.7f, 0);
        input.CharactersGallery.size = new Vector3(2, 0.5f, 1);
        ui.Gallery = ui.CharactersGallery.GetComponent<CharactersGallery>();
        ui.Gallery.PlayElement = Add(ui.CharactersGallery, "Play");
        ui.Gallery.UnlockElement = Add(ui.CharactersGallery, "Unlock");
        ui.Gallery.SpecialElement = Add(ui.CharactersGallery, "Special");
        ui.Gallery.Grid = Get<UIGrid>(ui.CharactersGallery, "Grid");
        for (int i = 0; i < Skins; i++)
        {
            // Names and sprite names count from 1, while Number counts from 0: the first head is
            // Head1 with char_player_1 and Number 0.
            var element = Add(ui.Gallery.Grid.gameObject, "Head" + (i + 1), typeof(UISprite), typeof(SpriteRenderer), typeof(GalleryElement));
            element.GetComponent<UISprite>().spriteName = "char_player_" + (i + 1);
            element.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "char_player_" + (i + 1) };
            var galleryElement = element.GetComponent<GalleryElement>();
            galleryElement.Number = i;
            // The last three skins are special; with 30 skins, those are Numbers 27, 28 and 29.
            galleryElement.IsSpecial = i >= Skins - 3;
            galleryElement.Lock = Add(element, "Lock");
        }

        var seasons = Closed<SeasonsGallery>(uiRoot, "SeasonsGallery");
        ui.SeasonsGallery = seasons.gameObject;
        seasons.PlayObject = Add(ui.SeasonsGallery, "Play");
        seasons.BuyObject = Add(ui.SeasonsGallery, "Buy");
        seasons.CurrentSeasonLabel = Get<UILabel>(ui.SeasonsGallery, "SeasonLabel");

        var settings = Closed<SettingsWindow>(uiRoot, "SettingsWindow");
        ui.SettingsWindow = settings.gameObject;
        // Horizontal and Vertical are two layouts of the same window. Each gets its own sound,
        // music, blood, sign-in and platform controls.
        settings.Horizontal = Add(ui.SettingsWindow, "Horizontal");
        settings.Vertical = Add(ui.SettingsWindow, "Vertical");
        settings.SoundSprite = Get<UISprite>(settings.Horizontal, "Sound");
        settings.MusicSprite = Get<UISprite>(settings.Horizontal, "Music");
        settings.BloodSprite = Get<UISprite>(settings.Horizontal, "Blood");
        settings.SignInLabel = Get<UILabel>(settings.Horizontal, "SignIn");
        settings.GCHorizontal = Add(settings.Horizontal, "GC");
        settings.GPGSHorizontal = Add(settings.Horizontal, "GPGS");
        settings.SoundSprite1 = Get<UISprite>(settings.Vertical, "Sound");
        settings.MusicSprite1 = Get<UISprite>(settings.Vertical, "Music");
        settings.BloodSprite1 = Get<UISprite>(settings.Vertical, "Blood");
        settings.SignInLabel1 = Get<UILabel>(settings.Vertical, "SignIn");
        settings.GCVertical = Add(settings.Vertical, "GC");
        settings.GPGSVertical = Add(settings.Vertical, "GPGS");

        var roulette = Closed<NewRoulette>(uiRoot, "RouletteWindow");
        ui.RouletteWindow = roulette.gameObject;
        // Six sectors and six heads, named Sector0 to Sector5 and Head0 to Head5.
        roulette.ActiveSectors = Many(ui.RouletteWindow, "Sector", 6, typeof(UISprite)).Select(s => s.GetComponent<UISprite>()).ToArray();
        roulette.Heads = Many(ui.RouletteWindow, "Head", 6, typeof(UISprite)).Select(s => s.GetComponent<UISprite>()).ToArray();
        roulette.ExitButtonObject = Add(ui.RouletteWindow, "Exit");
        roulette.RollButtonObject = Add(ui.RouletteWindow, "Roll");
        roulette.RollInObject = Add(ui.RouletteWindow, "RollIn");
        roulette.RollInLabel = Get<UILabel>(roulette.RollInObject, "RollInLabel");
        roulette.RotateButtonObject = Add(ui.RouletteWindow, "Rotate");
        roulette.FinalHeadPosition = Add(ui.RouletteWindow, "FinalHeadPosition");

        // The slot machine is built active, unlike the windows around it.
        var slots = Add(uiRoot, "SlotMachine", typeof(Roulette)).GetComponent<Roulette>();
        slots.CostLabel = Get<UILabel>(slots, "Cost");
        slots.Price = Add(slots.gameObject, "Price");
        slots.Finger = Add(slots.gameObject, "Finger");
        slots.FallingSkin = Get<SpriteRenderer>(slots, "FallingSkin");
        slots.SlotMachineAnimator = slots.gameObject.AddComponent<Animator>();
        slots.FinalHeadPosition = Add(slots.gameObject, "FinalHeadPosition", 0, 1, "Untagged");

        // Daily bonus: seven slots in each layout.
        var daily = Closed<DailyBonusWindow>(uiRoot, "DailyBonusWindow");
        ui.DailyWindow = daily;
        daily.BG = daily.gameObject.AddComponent<UISprite>();
        daily.Horizontal = Add(daily.gameObject, "Horizontal");
        daily.Vertical = Add(daily.gameObject, "Vertical");
        // Each day object holds both a label and a sprite, so the coin-label and chest-sprite
        // arrays below index the same seven days, 0 to 6, in each layout.
        var horizontal = Many(daily.Horizontal, "Day", DailyDays, typeof(UILabel), typeof(UISprite));
        var vertical = Many(daily.Vertical, "Day", DailyDays, typeof(UILabel), typeof(UISprite));
        daily.BonusObjectsHorizontal = horizontal;
        daily.BonusObjectsVertical = vertical;
        daily.DailyBonusCoinsHorizontal = horizontal.Select(d => d.GetComponent<UILabel>()).ToArray();
        daily.DailyBonusCoinsVertical = vertical.Select(d => d.GetComponent<UILabel>()).ToArray();
        daily.ChestsHorizontal = horizontal.Select(d => d.GetComponent<UISprite>()).ToArray();
        daily.ChestsVertical = vertical.Select(d => d.GetComponent<UISprite>()).ToArray();
        // Collected and NotCollected markers are added as children of each day, keeping the same
        // day index.
        daily.CollectedObjetsHorizontal = horizontal.Select(d => Add(d, "Collected")).ToArray();
        daily.CollectedObjetsVertical = vertical.Select(d => Add(d, "Collected")).ToArray();
        daily.NotCollectedObjectsHorizontal = horizontal.Select(d => Add(d, "NotCollected")).ToArray();
        daily.NotCollectedObjectsVertical = vertical.Select(d => Add(d, "NotCollected")).ToArray();
        daily.SplashHorizontal = Add(daily.Horizontal, "Splash");
        daily.SplashVertical = Add(daily.Vertical, "Splash");
        daily.CoinsSplashHorizontal = Get<ParticleSystem>(daily.Horizontal, "CoinsSplash");
        daily.CoinsSplashVertical = Get<ParticleSystem>(daily.Vertical, "CoinsSplash");
        daily.TodayEffectHorizontal = Add(daily.Horizontal, "TodayEffect");
        daily.TodayEffectVertical = Add(daily.Vertical, "TodayEffect");
        daily.HeadSpriteHorizontal = Get<UISprite>(daily.Horizontal, "Head");
        daily.HeadSpriteVertical = Get<UISprite>(daily.Vertical, "Head");
        daily.FinalHeadPosition = Add(daily.gameObject, "FinalHeadPosition");
        daily.HorizontalFX = Get<ParticleSystem>(daily.Horizontal, "FX");
        daily.VerticalFX = Get<ParticleSystem>(daily.Vertical, "FX");

        // Friends' scores board and its row template.
        ui.FacebookWindow = Closed<FacebookRatingsWindow>(uiRoot, "FacebookRatingsWindow");
        ui.FacebookWindow.Grid = Get<UIGrid>(ui.FacebookWindow.gameObject, "Grid");
        // The row template lives under the prefab root, and the window keeps it as its element
        // prefab.
        var row = Add(prefabs, "RatingRow", typeof(FacebookRatingsWindowElement)).GetComponent<FacebookRatingsWindowElement>();
        row.PlaceLabel = Get<UILabel>(row, "Place");
        row.ScoreLabel = Get<UILabel>(row, "Score");
        row.NameLabel = Get<UILabel>(row, "Name");
        row.PictureTexture = Get<UITexture>(row, "Picture");
        ui.FacebookWindow.FacebookRatingsWindowElementPrefab = row.gameObject;
    }

    private static void BuildDeathScreen(UIController ui, GameObject uiRoot)
    {
        // The death screen starts closed, and each labelled panel built under it is closed as
        // well.
        var death = Closed<DeathScreen>(uiRoot, "DeathScreen");
        var root = death.gameObject;
        ui.DeathScreen = root;
        death.DeathScreenButtons = Add(root, "Buttons");
        death.FacebookGetCoins = Add(death.DeathScreenButtons, "FacebookGetCoins");
        death.BuyPrizeObject = Add(death.DeathScreenButtons, "BuyPrize");
        death.GetPrizeButton = Add(root, "GetPrizeButton");
        death.RetentionArrow = Closed(Add(root, "RetentionArrow"));
        death.Snapshot = Get<UITexture>(root, "Snapshot");

        var gift = Closed<RetentionGiftLabelController>(root, "RetentionGiftLabel");
        death.RetentionGiftLabel = gift.gameObject;
        // The UI controller knows this gift controller directly, and the death screen knows it
        // through its GameObject.
        ui.RetentionGiftLabel = gift;
        gift.GetPrizeObject = Add(gift.gameObject, "GetPrize");
        gift.WaitForPrizeObject = Add(gift.gameObject, "WaitForPrize");
        gift.TimeTillPrizeLabel = Get<UILabel>(gift.WaitForPrizeObject, "TimeTillPrize");
        gift.buttonContent = Get<UISprite>(gift, "ButtonContent");
        gift.WinGiftLabel = Get<UILabel>(gift, "WinGift");
        // The gift window is built under the UI root rather than the death screen, so it is shown
        // and hidden separately from it.
        var giftWindow = Closed<RetentionGiftWindow>(uiRoot, "RetentionGiftWindow");
        gift.GiftWindow = giftWindow.gameObject;
        giftWindow.GetGiftButton = Add(gift.GiftWindow, "GetGift");
        giftWindow.ReminderWindow = Add(gift.GiftWindow, "Reminder");
        giftWindow.ChestSprite = Get<UISprite>(gift.GiftWindow, "Chest");
        giftWindow.Coins = Get<ParticleSystem>(gift.GiftWindow, "Coins");
        giftWindow.Crown = Add(gift.GiftWindow, "Crown");

        var ads = Closed<WatchAdsLabelController>(root, "WatchAds");
        death.WatchAdsObject = ads.gameObject;
        ads.Amount = Get<UILabel>(ads, "Amount");
        ads.buttonContent = Get<UISprite>(ads, "ButtonContent");

        var win = Closed<WinCharacterLabelController>(root, "WinCharacter");
        death.WinCharacterObject = win.gameObject;
        win.Ready = Add(win.gameObject, "Ready");
        win.Wait = Add(win.gameObject, "Wait");
        win.CoinsTillPrize = Get<UILabel>(win.Wait, "CoinsTillPrize");
        win.buttonContent = Get<UISprite>(win, "ButtonContent");
        win.WinCharacterLabel = Get<UILabel>(win, "WinCharacterLabel");

        var great = Closed<GreatScoreLabelController>(root, "GreatScore");
        death.GreatScoreObject = great.gameObject;
        great.Text = Get<UILabel>(great, "Text");

        var rate = Closed<RateUsLabelController>(root, "RateUs");
        death.RateUsObject = rate.gameObject;
        rate.buttonContent = Get<UISprite>(rate, "ButtonContent");

        var resume = Closed<ContinueLabelController>(root, "ContinueGame");
        death.ContinueGameLabel = resume.gameObject;
        resume.TimerLabel = Get<UILabel>(resume, "Timer");
        resume.ButtonSprite = Get<UISprite>(resume, "Button");

        var buySkin = Closed<BuyTestedSkinController>(root, "BuyTestedSkin");
        death.BuyTestedSkinLabel = buySkin.gameObject;
        buySkin.TimerLabel = Get<UILabel>(buySkin, "Timer");
        buySkin.ButtonSprite = Get<UISprite>(buySkin, "Button");
        buySkin.TestedHeadSprite = Get<UISprite>(buySkin, "TestedHead");

        var drive = Closed<TestDriveLabelController>(root, "TestDrive");
        death.TestDriveObject = drive.gameObject;
        // Three test heads and three buttons, numbered 1 to 3 to match each other.
        drive.TestHead1 = Get<UISprite>(drive, "Head1");
        drive.TestHead2 = Get<UISprite>(drive, "Head2");
        drive.TestHead3 = Get<UISprite>(drive, "Head3");
        drive.TestButton1 = Get<UISprite>(drive, "Button1");
        drive.TestButton2 = Get<UISprite>(drive, "Button2");
        drive.TestButton3 = Get<UISprite>(drive, "Button3");

        var testSeason = Closed<TestSeasonLabelController>(root, "TestSeason");
        death.TestSeasonObject = testSeason.gameObject;
        testSeason.ButtonSprite = Get<UISprite>(testSeason, "Button");

        var buySeason = Closed<BuySeasonLabelController>(root, "BuySeason");
        death.BuySeasonObject = buySeason.gameObject;
        buySeason.ButtonSprite = Get<UISprite>(buySeason, "Button");
        buySeason.TimerLabel = Get<UILabel>(buySeason, "Timer");
    }

    /// <summary>
    /// As Unity's serialization leaves no public array, list or string null: unset ones become
    /// empty, and unset sprites and sound clips become blank placeholders.
    /// </summary>
    private static void Fill()
    {
        // FindObjectsOfTypeAll also returns components on inactive objects, so closed windows and
        // prefab templates are covered.
        foreach (var component in Resources.FindObjectsOfTypeAll<Component>())
            foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = field.FieldType;
                // Any field already set, whether by the builders above or by GameData.json, is
                // left alone.
                if (field.GetValue(component) != null) continue;
                // A single sprite or clip gets a blank named after its field.
                if (type == typeof(Sprite) || type == typeof(AudioClip))
                    field.SetValue(component, Blank(type, field.Name));
                else if (type == typeof(Sprite[]) || type == typeof(AudioClip[]))
                {
                    // Sprite and clip arrays get two blanks, with 0 and 1 appended to the field
                    // name; a field Icons would get Icons0 and Icons1. This check comes before the
                    // general array case, so these arrays are not left empty.
                    var blanks = Array.CreateInstance(type.GetElementType(), 2);
                    for (int i = 0; i < 2; i++) blanks.SetValue(Blank(type.GetElementType(), field.Name + i), i);
                    field.SetValue(component, blanks);
                }
                else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type == typeof(string)) field.SetValue(component, "");
                else if (type.IsGenericType && typeof(IList).IsAssignableFrom(type) && type.GetGenericArguments()[0] != typeof(object))
                    field.SetValue(component, Activator.CreateInstance(type));
            }
    }

    private static UnityEngine.Object Blank(Type type, string name)
    {
        // The type needs a public parameterless constructor. The name ties each placeholder to the
        // field that received it.
        var blank = (UnityEngine.Object)Activator.CreateInstance(type);
        blank.name = name;
        return blank;
    }
}
