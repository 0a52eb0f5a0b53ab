/*
 * Builds each of the four scenes in code when the Driver loads it. Register gives the Driver one
 * builder per scene name, and Driver.Step runs that builder right after clearing the previous
 * scene. Each builder starts with Common for the camera, audio manager and canvas, makes objects
 * with Make and Ui, and attaches components with Add, which sets their private serialized fields
 * from name and value pairs. Templates are taken out of the live scene with Prefab. Game turns
 * every shot, enemy, hazard and the boss into prefabs, then builds eight stage prefabs from the
 * Enemies and Waves tables and hands them all to one GameManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity's scene and prefab files would do: builds the four scenes in code from
/// blank placeholders and sets their serialized fields by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One sprite instance shared by every renderer that Make adds; only the player's two sprites
    /// are made separately.
    /// </summary>
    private static readonly Sprite Blank = new Sprite { name = "Blank" };

    /// <summary>
    /// Music by number: 0 is the ending, 1 to 8 the stages, 9 the boss.
    /// </summary>
    public static readonly AudioClip[] Music = Enumerable.Range(0, 10)
        .Select(i => new AudioClip { name = i == 0 ? "Ending" : i == 9 ? "Boss" : "Stage" + i }).ToArray();

    /// <summary>
    /// One clip per AudioManager.SoundEffect, in its order.
    /// </summary>
    public static readonly AudioClip[] Effects = System.Enum.GetNames(typeof(AudioManager.SoundEffect))
        .Select(effect => new AudioClip { name = effect }).ToArray();

    /// <summary>
    /// Enemy types 1 to 10: shield, score, and their cannon's ammunition, fire interval, cooling
    /// interval and hit rate. Types 4, 6, 8, 9 and 10 fire only from their own scripts.
    /// </summary>
    private static readonly (int Shield, int Score, int Ammunition, float Interval, float Cooling, float HitRate)[] Enemies =
    {
        (0, 100, 1, 0.8f, 2f, 0.8f), (0, 150, 2, 0.5f, 2f, 0.8f), (1, 200, 3, 0.3f, 2f, 0.7f),
        (1, 300, 0, 0f, 0f, 0f), (2, 300, 3, 0.4f, 1.5f, 0.9f), (1, 300, 0, 0f, 0f, 0.9f),
        (2, 400, 2, 0.8f, 2f, 1f), (2, 500, 0, 0f, 0f, 0.9f), (1, 400, 0, 0f, 0f, 0.9f), (3, 600, 0, 0f, 0f, 1f)
    };

    /// <summary>
    /// Spawner waves: prefab (1-10 the enemy types, 11 laser, 12 wave cannon, 13 and 14 plasma
    /// cannons left and right), direction (Front, Back, Left, Right), position (Point, Random), x,
    /// count and interval. Stage N takes twelve of them from wave 3(N-1) on.
    /// </summary>
    private static readonly (int Prefab, int Direction, int Position, float X, int Count, float Interval)[] Waves =
    {
        (1, 0, 1, 0f, 5, 0.6f), (2, 0, 0, -3f, 4, 0.5f), (3, 0, 0, 3f, 3, 0.8f), (5, 2, 1, 0f, 3, 1f),
        (5, 3, 1, 0f, 3, 1f), (4, 0, 1, 0f, 3, 1f), (7, 1, 1, 0f, 3, 1f), (6, 0, 0, -2f, 2, 1f),
        (11, 0, 1, 0f, 3, 0.5f), (8, 0, 0, 2f, 2, 1f), (9, 1, 0, -2f, 2, 1f), (13, 2, 1, 0f, 2, 1f),
        (14, 3, 1, 0f, 2, 1f), (10, 0, 1, 0f, 3, 1f), (12, 0, 0, 0f, 2, 0.6f), (1, 1, 1, 0f, 4, 0.5f)
    };

    /// <summary>
    /// Given to every stage's GroundManager as its _speed.
    /// </summary>
    public static readonly float GroundSpeed = 10f;

    /// <summary>
    /// The prefabs of the scene built last, by name.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// Driver.Reset clears the registered builders, and Driver.LoadScene throws for a name it does
    /// not know, so this must run after Reset and before the first scene load.
    /// </summary>
    public static void Register()
    {
        Driver.RegisterScene("TitleScene", Title);
        Driver.RegisterScene("SelectScene", Select);
        Driver.RegisterScene("GameScene", Game);
        Driver.RegisterScene("EndingScene", Ending);
    }

    private static void Title()
    {
        var canvas = Common();
        var logo = Ui<Image>("Logo", canvas, 270f, 700f, 400f, 200f);
        Ui<Text>("StartButton", canvas, 270f, 300f, 200f, 60f, "START");
        var credit = Ui<Image>("CreditPanel", canvas, 270f, 480f, 480f, 640f);
        // Starts inactive; the Driver sends Awake, Start and Update only to objects active in the
        // hierarchy.
        credit.SetActive(false);
        // Add reads its trailing arguments as field name and value pairs; FadePanel builds its
        // panel on the canvas while the arguments are evaluated.
        Add<TitleManager>(Make("TitleManager"), "_fadePanel", FadePanel(canvas), "_logo", logo, "_creditPanel", credit);
        DemoStars();
    }

    private static void Select()
    {
        var canvas = Common();
        // Stage labels 1 to 8 sit at x = 60·i, so Stage1 is at 60 and Stage8 at 480 on the
        // 540-wide canvas; index 0 of the array is stage 1.
        var stages = Enumerable.Range(1, 8)
            .Select(i => Ui<Text>("Stage" + i, canvas, 60f * i, 300f, 50f, 50f, i.ToString()).GetComponent<Text>()).ToArray();
        // Text fields get the Text component, but the item fields get the GameObject that Ui
        // returns; Driver.Set hands each value to FieldInfo.SetValue, which throws if the value
        // does not fit the field's type.
        Add<SelectManager>(Make("SelectManager"),
            "_textHighScore", Ui<Text>("HighScore", canvas, 270f, 850f, 300f, 50f).GetComponent<Text>(),
            "_textEasy", Ui<Text>("Easy", canvas, 270f, 650f, 200f, 50f, "EASY").GetComponent<Text>(),
            "_textNormal", Ui<Text>("Normal", canvas, 270f, 580f, 200f, 50f, "NORMAL").GetComponent<Text>(),
            "_textHard", Ui<Text>("Hard", canvas, 270f, 510f, 200f, 50f, "HARD").GetComponent<Text>(),
            "_itemSlantShotFront", Ui<Image>("ItemSlantShotFront", canvas, 200f, 420f, 40f, 40f),
            "_itemSlantShotBack", Ui<Image>("ItemSlantShotBack", canvas, 340f, 420f, 40f, 40f),
            "_textStages", stages, "_fadePanel", FadePanel(canvas));
        DemoStars();
    }

    private static void Game()
    {
        var canvas = Common();
        // One explosion prefab, shared by both kinds of shot.
        var shotExplosion = Explosion("ShotExplosion", 0.2f);
        // Objects made here stay in the scene until Prefab takes them out; since the builder runs
        // inside Driver.Step before its Awake pass, a template prefabbed before the builder
        // returns is never woken.
        var shot = Add<ShotController>(Make("Shot", radius: 0.15f), "_shotExplosionPrefab", shotExplosion).gameObject;
        var slantShot = Add<SlantShotController>(Make("SlantShot", radius: 0.15f), "_shotExplosionPrefab", shotExplosion).gameObject;
        // The player is not a prefab and stays in the scene, starting at y = -BorderY - 0.5, half
        // a unit below -BorderY.
        Add<PlayerController>(Make("Player", radius: 0.3f, y: -GameManager.BorderY - 0.5f),
            "_shotPrefab", Prefab(shot), "_slantShotPrefab", Prefab(slantShot),
            "_playerNormalSprite", new Sprite { name = "PlayerNormal" }, "_playerRapidSprite", new Sprite { name = "PlayerRapid" });
        Add<SkyManager>(Make("SkyManager", sprite: false));

        // Every cannon except the boss's first one fires this one bullet prefab.
        var bullet = Prefab(Add<BulletController>(Make("Bullet", radius: 0.1f, tag: "Bullet")).gameObject);
        var ringLaser = Prefab(Add<RingLaserController>(Make("RingLaser", radius: 0.15f, tag: "Bullet")).gameObject);
        // Slot 0 stays null so that a Waves entry's Prefab number, 1 to 14, indexes this array
        // directly.
        var spawns = new GameObject[15];
        // Each type number also picks its row of Enemies, so type 1 gets row 0.
        spawns[1] = Enemy<Enemy1Controller>(1, bullet);
        spawns[2] = Enemy<Enemy2Controller>(2, bullet);
        spawns[3] = Enemy<Enemy3Controller>(3, bullet);
        spawns[4] = Enemy<Enemy4Controller>(4, bullet);
        spawns[5] = Enemy<Enemy5Controller>(5, bullet);
        spawns[6] = Enemy<Enemy6Controller>(6, bullet);
        spawns[7] = Enemy<Enemy7Controller>(7, bullet);
        spawns[8] = Enemy<Enemy8Controller>(8, bullet);
        spawns[9] = Enemy<Enemy9Controller>(9, bullet);
        spawns[10] = Enemy<Enemy10Controller>(10, bullet);
        // The laser and the cannon shots share the Bullet tag with ordinary bullets, so anything
        // that checks tags treats them all alike.
        spawns[11] = Prefab(Add<LaserController>(Make("Laser", radius: 0.2f, tag: "Bullet")).gameObject);
        spawns[12] = Prefab(Add<WaveCannonController>(Make("WaveCannon", radius: 0.4f, tag: "Bullet")).gameObject);
        // The field name has no underscore, unlike the others; if it is an enum, Driver.Set turns
        // the 0 or 1 into that enum.
        spawns[13] = Prefab(Add<PlasmaCannonController>(Make("PlasmaCannonLeft", radius: 0.5f, tag: "Bullet"), "directionX", 0).gameObject);
        spawns[14] = Prefab(Add<PlasmaCannonController>(Make("PlasmaCannonRight", radius: 0.5f, tag: "Bullet"), "directionX", 1).gameObject);
        // A single ground enemy type: shield 1, score 200, and a cannon with 1 round, a 1.5 s
        // interval, 2 s cooling and a 0.9 hit rate.
        var groundEnemy = Make("GroundEnemy", radius: 0.4f, tag: "GroundEnemy");
        Add<GroundEnemyController>(groundEnemy, "_enemyData", Data(1, 200));
        Cannon(groundEnemy, bullet, 1, 1.5f, 2f, 0.9f);
        // Prefab takes the ground enemy and its cannon child out of the scene, but the variable
        // still refers to it, so Stage copies it onto each ground.
        Prefab(groundEnemy);
        // An obstacle has only a collider and a tag, with no script.
        var obstacle = Prefab(Make("Obstacle", radius: 0.5f, tag: "Obstacle"));
        var boss = Prefab(Boss(bullet, ringLaser));
        // Each stage is built from its own copies, so changing one stage does not change another.
        var stages = Enumerable.Range(1, 8).Select(n => Stage(n, spawns, groundEnemy, obstacle, boss)).ToArray();

        // BackStars is prefabbed inside the GameManager arguments, as the first of the two
        // backgrounds.
        var stars = Make("BackStars", sprite: false);
        Add<StarManager>(stars, "_starPrefab", Prefab(Make("Star")));
        // The slant shot item's controller needs no fields set, so it is added directly instead of
        // through Add.
        var item = Make("ItemSlantShot", radius: 0.3f, tag: "ItemSlantShot");
        item.AddComponent<ItemSlantShotController>();
        // The score and high score labels start as eight zeros; the stage and fps labels start
        // empty, and the continue panel starts inactive.
        Add<GameManager>(Make("GameManager", sprite: false),
            "_stagePrefabs", stages, "_backPrefabs", new[] { Prefab(stars), Prefab(Make("BackPlain")) },
            "_itemBoosterPrefab", Item("ItemBooster"), "_itemRapidFirePrefab", Item("ItemRapidFire"), "_itemSlantShotPrefab", Prefab(item),
            "_playerLeftPrefab", Prefab(Make("PlayerLeft")), "_explosionPrefab", Explosion("Explosion", 0.5f),
            "_groundExplosionPrefab", Prefab(Add<GroundExplosionController>(Make("GroundExplosion")).gameObject),
            "_scoreText", Ui<Text>("Score", canvas, 100f, 940f, 200f, 40f, "00000000"),
            "_highScoreText", Ui<Text>("HighScore", canvas, 440f, 940f, 200f, 40f, "00000000"),
            "_stageText", Ui<Text>("StageText", canvas, 270f, 480f, 300f, 60f),
            "_fpsText", Ui<Text>("Fps", canvas, 270f, 20f, 100f, 30f),
            "_continuePanel", Inactive(Ui<Image>("ContinuePanel", canvas, 270f, 480f, 400f, 300f)),
            "_fadePanel", FadePanel(canvas));
    }

    /// <summary>
    /// The ending scene only needs a manager and a fade panel on top of Common.
    /// </summary>
    private static void Ending()
    {
        var canvas = Common();
        Add<EndingManager>(Make("EndingManager"), "_fadePanel", FadePanel(canvas));
    }

    /// <summary>
    /// The camera, the audio manager with its Music and SoundEffects sources, and a 540x960 canvas,
    /// which it returns.
    /// </summary>
    private static Transform Common()
    {
        // The camera sits at z = -10, behind the sprites at z = 0.
        var camera = Make("Main Camera", sprite: false, tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // Every scene makes its own AudioManager, but AudioManager.Awake keeps the first one it
        // meets and destroys any later one. The Music and SoundEffects children belong to it, so
        // they are kept or destroyed along with it.
        var audio = Make("AudioManager", sprite: false);
        Add<AudioManager>(audio, "_musicSource", Make("Music", audio.transform, sprite: false).AddComponent<AudioSource>(),
            "_soundEffectSource", Make("SoundEffects", audio.transform, sprite: false).AddComponent<AudioSource>(),
            "_musicClips", Music, "_soundEffectClips", Effects);
        // The canvas is made without Make, so it gets no sprite renderer and no tag argument.
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(540f, 960f);
        canvas.AddComponent<CustomGraphicRaycaster>();
        return canvas.transform;
    }

    private static GameObject FadePanel(Transform canvas)
    {
        // A 540x960 panel centred at (270, 480) covers the whole canvas.
        var panel = Ui<Image>("FadePanel", canvas, 270f, 480f, 540f, 960f);
        panel.AddComponent<FadePanelController>();
        return panel;
    }

    /// <summary>
    /// Title, Select and Game each make a "Star" template, and each one replaces the last under the
    /// same key in Prefabs.
    /// </summary>
    private static void DemoStars() =>
        Add<DemoStarManager>(Make("DemoStarManager", sprite: false), "_starPrefab", Prefab(Make("Star")));

    private static GameObject Enemy<T>(int type, GameObject bullet) where T : EnemyController
    {
        var data = Enemies[type - 1];
        var enemy = Make("Enemy" + type, radius: 0.4f, tag: "Enemy");
        // A child Sprite sits beside the root's own blank sprite.
        Make("Sprite", enemy.transform);
        // Types without a cannon of their own still get one, with 0 rounds and zero intervals.
        Cannon(enemy, bullet, data.Ammunition, data.Interval, data.Cooling, data.HitRate);
        Add<T>(enemy, "_enemyData", Data(data.Shield, data.Score));
        return Prefab(enemy);
    }

    /// <summary>
    /// The core, the shields in front of it and two cannons, one firing ring lasers.
    /// </summary>
    private static GameObject Boss(GameObject bullet, GameObject ringLaser)
    {
        // Made without a radius, the boss root has no collider; only the core and the shield
        // children can be hit.
        var boss = Make("Boss");
        Add<BossController>(boss, "_enemyData", Data(10, 10000));
        // 8 ring lasers at 0.1 s intervals, then 2 s cooling, with a hit rate of 0.
        Cannon(boss, ringLaser, 8, 0.1f, 2f, 0f);
        Make("Core", boss.transform, y: -1f, radius: 0.6f, tag: "BossCore");
        var shields = Make("Shields", boss.transform, sprite: false);
        // The shields have their own shield (6), score (3000) and bullet cannon, separate from the
        // boss's 10 and 10000.
        Add<BossShieldsController>(shields, "_enemyData", Data(6, 3000));
        Cannon(shields, bullet, 3, 0.3f, 1.5f, 0.9f);
        // Two shields, each 0.6 to the side and 2 below the boss, both under the same
        // BossShieldsController.
        Make("Shield", shields.transform, -0.6f, -2f, radius: 0.7f, tag: "BossShield");
        Make("Shield", shields.transform, 0.6f, -2f, radius: 0.7f, tag: "BossShield");
        return boss;
    }

    /// <summary>
    /// Stage N: a ground with twelve spawner waves, twenty ground enemies, three obstacles and the
    /// boss's spawner, which activates when the ground is at -505.
    /// </summary>
    private static GameObject Stage(int n, GameObject[] spawns, GameObject groundEnemy, GameObject obstacle, GameObject boss)
    {
        var stage = Make("Stage" + n, sprite: false);
        var ground = Make("Ground", stage.transform);
        // Stage n plays music clip n (Stage1 to Stage8) and clip 9 (Boss) for the boss.
        Add<GroundManager>(ground, "_speed", GroundSpeed, "_widthRate", 0.1f, "_musicNo", n, "_bossMusicNo", 9);
        for (var i = 0; i < 12; i++)
        {
            // Stage n starts at wave 3(n-1) and wraps modulo 16. Stage 1 takes waves 0 to 11;
            // stage 8 starts at 21 % 16 = 5, runs through 15 and wraps to 0.
            var wave = Waves[(3 * (n - 1) + i) % Waves.Length];
            // Spawners sit on the ground every 37 units, from y = 40 to y = 40 + 37·11 = 447.
            Spawner(ground, 40f + 37f * i, spawns[wave.Prefab], wave.Direction, wave.Position, wave.X, wave.Count, wave.Interval);
        }
        // Ground enemies alternate between x = -2 and x = 2, every 22 units from y = 30 to y =
        // 448.
        for (var i = 0; i < 20; i++) Copy(groundEnemy, ground, i % 2 == 0 ? -2f : 2f, 30f + 22f * i);
        // Obstacles at (3, 100), (0, 250) and (-3, 400).
        for (var i = 0; i < 3; i++) Copy(obstacle, ground, 3f - 3f * i, 100f + 150f * i);
        // Direction 0 and position 0 are Front and Point: a single boss comes out with no
        // interval.
        Spawner(ground, GameManager.BorderY + 505f, boss, 0, 0, 0f, 1, 0f);
        // Prefab recurses into the ground, its spawners and its copies, so none of them run until
        // the stage is instantiated.
        return Prefab(stage);
    }

    /// <summary>
    /// An EnemyManager at (x, y) on the ground; direction is Front, Back, Left or Right, position Point
    /// or Random.
    /// </summary>
    public static GameObject Spawner(GameObject ground, float y, GameObject prefab, int direction, int position, float x, int count, float interval) =>
        Add<EnemyManager>(Make("EnemyManager", ground.transform, x, y), "_enemyPrefab", prefab,
            "_emergeDirection", direction, "_emergePosition", position, "_count", count, "_interval", interval).gameObject;

    private static void Copy(GameObject prefab, GameObject parent, float x, float y)
    {
        // The copy takes the template's own name, and since it is parented before localPosition is
        // set, x and y are measured on the ground.
        var copy = Object.Instantiate(prefab);
        copy.name = prefab.name;
        copy.transform.parent = parent.transform;
        copy.transform.localPosition = new Vector3(x, y);
    }

    private static void Cannon(GameObject owner, GameObject bullet, int ammunition, float interval, float cooling, float hitRate)
    {
        // BulletCannonData is a plain object, so its fields are set one by one through Driver.Set
        // rather than through Add.
        var data = new BulletCannonData();
        Driver.Set(data, "_bulletPrefab", bullet);
        Driver.Set(data, "_maxAmmunition", ammunition);
        Driver.Set(data, "_fireInterval", interval);
        Driver.Set(data, "_coolingInterval", cooling);
        Driver.Set(data, "_hitRate", hitRate);
        // The cannon is a spriteless child named BulletCannon, so it moves with its owner and is
        // copied along with it.
        Add<BulletCannonManager>(Make("BulletCannon", owner.transform, sprite: false), "_bulletCannonData", data);
    }

    private static EnemyData Data(int shield, int score)
    {
        var data = new EnemyData();
        Driver.Set(data, "_shield", shield);
        Driver.Set(data, "_score", score);
        return data;
    }

    /// <summary>
    /// The stub Animator calls OnAnimationEventFinish on the object once clipLength seconds of game
    /// time have passed: 0.2 s for a shot explosion and 0.5 s for the large one.
    /// </summary>
    private static GameObject Explosion(string name, float length) =>
        Prefab(Add<Animator>(Add<ExplosionController>(Make(name)).gameObject,
            "clipLength", length, "eventName", "OnAnimationEventFinish").gameObject);

    /// <summary>
    /// An item's tag is its name, so ItemBooster is tagged "ItemBooster".
    /// </summary>
    private static GameObject Item(string name) =>
        Prefab(Add<ItemController>(Make(name, radius: 0.3f, tag: name)).gameObject);

    private static GameObject Inactive(GameObject gameObject)
    {
        // Returns the same object, so it can be used inline in an argument list.
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// Keyed by name, so a later prefab with the same name replaces an earlier one; the returned
    /// object is the same one, now out of the scene.
    /// </summary>
    private static GameObject Prefab(GameObject gameObject) => Prefabs[gameObject.name] = Driver.MakePrefab(gameObject);

    /// <summary>
    /// An object at (x, y) under parent, with a blank sprite unless told otherwise and a collider
    /// when given a radius.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f,
        float radius = 0f, string tag = "Untagged", bool sprite = true)
    {
        var gameObject = new GameObject(name) { tag = tag };
        // The parent is set before the position, so x and y are local to the parent.
        if (parent != null) gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y);
        if (sprite) gameObject.AddComponent<SpriteRenderer>().sprite = Blank;
        // A radius of 0 or less gives no collider, so such an object can never be hit.
        if (radius > 0f) gameObject.AddComponent<Collider2D>().radius = radius;
        return gameObject;
    }

    /// <summary>
    /// A UI graphic on the canvas, centred at (x, y) in canvas units from its lower left corner.
    /// </summary>
    private static GameObject Ui<T>(string name, Transform canvas, float x, float y, float width, float height,
        string text = "") where T : Graphic
    {
        var gameObject = new GameObject(name);
        // Ui sets the RectTransform size through sizeDelta before the object is placed on the
        // canvas.
        gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        gameObject.transform.parent = canvas;
        gameObject.transform.localPosition = new Vector3(x, y);
        // Only Text takes the text argument; an Image ignores it, and labels given none start
        // empty.
        if (gameObject.AddComponent<T>() is Text label) label.text = text;
        return gameObject;
    }

    private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        var component = gameObject.AddComponent<T>();
        // Names are at even indexes and values at odd ones, so a list of odd length throws
        // IndexOutOfRangeException on its last name. Each name must be a field of T or of one of
        // its bases, or Driver.Set throws ArgumentException.
        for (var i = 0; i < fields.Length; i += 2) Driver.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }
}
