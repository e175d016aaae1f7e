/*
 * Creates the whole game scene in code: inactive level, challenge and item prefabs first, then the
 * camera, the canvas with its masks, the background and a Scripts object whose manager components
 * get their fields wired to all of these. The public Root and Canvas properties keep the last
 * scene built, and Host uses them for its path lookups. Every field is set while the root is still
 * inactive, so no component reads an unset field. Small helpers (Make, Sprites, Collider, Ball,
 * Target) build the repeated parts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene as the Unity scene file would hold it: everything is made under one root
/// that stays inactive while it is filled, then the root is activated, so Awake runs in hierarchy
/// order (on "Scripts": LevelManager, AudioManager, AdsManager, GameFacade). Level prefabs are blank
/// placeholders under the inactive "Prefabs" holder, so they never wake; their clones do.
/// </summary>
public static class MainScene
{
    /// <summary>The root of the last scene built.</summary>
    public static GameObject Root { get; private set; }

    /// <summary>The "Canvas" object of the last scene built.</summary>
    public static GameObject Canvas { get; private set; }

    /// <summary>
    /// Each call makes a new root and replaces Root and Canvas; an earlier scene is left as it is.
    /// isOpenAd goes to AdsManager and isTestPackage to GameFacade.
    /// </summary>
    public static GameObject Build(bool isOpenAd = false, bool isTestPackage = false)
    {
        GameObject root = new GameObject("MainScene");
        // Components added under an inactive root do not wake, so the managers only start after
        // all their references are assigned below.
        root.SetActive(false);
        Root = root;

        // Prefabs first (kept inactive), so the scene fields can point at them.
        GameObject prefabs = Make("Prefabs", root.transform);
        // This holder stays inactive after the root is activated, so the level templates under it
        // never run; only clones made from them do.
        prefabs.SetActive(false);
        // Twelve normal levels named "Level (1)" to "Level (12)" from i + 1. Only i == 2, the
        // level named "Level (3)", gets the drawing limit.
        GameObject[] levels = new GameObject[12];
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = NormalLevel("Level (" + (i + 1) + ")", prefabs.transform, i == 2);
        }
        // The item template is built before the hit-head level because that level's Spawner keeps
        // a reference to it.
        ChallengeItem item = ItemPrefab(prefabs.transform);
        GameObject falldown = FalldownLevel(prefabs.transform);
        GameObject hithead = HitHeadLevel(prefabs.transform, item);

        // Main Camera
        GameObject camObj = Make("Main Camera", root.transform);
        camObj.tag = "MainCamera";
        Camera cam = camObj.AddComponent<Camera>();
        cam.orthographicSize = 5f;
        // With the default rotation the camera looks along +z, so objects placed at z 0 are 20
        // units in front of it.
        camObj.transform.position = new Vector3(0f, 0f, -20f);

        // Canvas
        GameObject canvasObj = Make("Canvas", root.transform);
        Canvas canvas = canvasObj.AddComponent<Canvas>();
        CanvasScaler scaler = canvasObj.AddComponent<CanvasScaler>();
        // Portrait reference size of 1080 by 1920 for UI scaling.
        scaler.referenceResolution = new Vector2(1080f, 1920f);
        Canvas = canvasObj;

        Image screenMask = Make("ScreenMask", canvasObj.transform).AddComponent<Image>();
        // Alpha 0, so the mask is present but fully transparent.
        screenMask.color = new Color(0f, 0f, 0f, 0f);
        Image screenButtonMask = Make("ScreenButtonMask", canvasObj.transform).AddComponent<Image>();
        screenButtonMask.enabled = false;
        GameObject spriteMask = Make("SpriteMask", canvasObj.transform);
        spriteMask.SetActive(false);
        GameObject hutui = Make("HuTui", canvasObj.transform);
        GameObject icon = Make("Icon", hutui.transform);
        Image hutuiImg = icon.AddComponent<Image>();
        // The icon is hidden after its Image is taken, and that Image is handed to AdsManager as
        // hutuiImg.
        icon.SetActive(false);

        // Background
        SpriteRenderer background = Make("Background", root.transform).AddComponent<SpriteRenderer>();

        // Scripts: the components in the scene's order, then their children.
        GameObject scripts = Make("Scripts", root.transform);
        LevelManager levelMng = scripts.AddComponent<LevelManager>();
        AudioManager audioMng = scripts.AddComponent<AudioManager>();
        AdsManager adsMng = scripts.AddComponent<AdsManager>();
        GameFacade facade = scripts.AddComponent<GameFacade>();

        levelMng.levelObjs = levels;
        levelMng.falldownLevelObjs = new GameObject[] { falldown };
        levelMng.hitheadLevelObjs = new GameObject[] { hithead };
        // Sprites appends indexes from 0, so this loads "Theme/theme0" to "Theme/theme3"; the
        // balls use 0 to 19 and the challenges 0 and 1.
        levelMng.themeSprites = Sprites("Theme/theme", 4);
        levelMng.ballSprites = Sprites("Ball/ball", 20);
        levelMng.challengeSprites = Sprites("Challenge/challenge", 2);
        // Four ink colours, the first opaque black.
        levelMng.inkSkinObjs = new Color[]
        {
            new Color(0f, 0f, 0f, 1f), new Color(0.9f, 0.2f, 0.2f, 1f),
            new Color(0.2f, 0.4f, 0.9f, 1f), new Color(0.2f, 0.7f, 0.3f, 1f),
        };
        levelMng.themeRenderer = background;

        // Three separate AudioSource children, so background music and effects play on different
        // sources.
        audioMng.bgAudio = Make("BgAudio", scripts.transform).AddComponent<AudioSource>();
        audioMng.normalAudio = Make("NormalAudio", scripts.transform).AddComponent<AudioSource>();
        audioMng.otherAudio = Make("OtherAudio", scripts.transform).AddComponent<AudioSource>();
        // The background clip is loaded by the path held in AudioManager.clip_bgm.
        audioMng.bgAudio.clip = Resources.Load<AudioClip>(AudioManager.clip_bgm);

        adsMng.isOpenAd = isOpenAd;
        adsMng.hutuiImg = hutuiImg;

        facade.isTestPackage = isTestPackage;
        facade.screenMask = screenMask;
        facade.screenButtonMask = screenButtonMask;
        facade.spriteMask = spriteMask;
        facade.canvas = canvas;
        facade.mainCamera = cam;

        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// worldPositionStays is false, so the new object keeps a zero local offset from its parent
    /// instead of keeping its world place.
    /// </summary>
    static GameObject Make(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The position is set in world space after parenting. In this builder the parents sit at the
    /// origin, so world and local positions are the same.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position)
    {
        GameObject go = Make(name, parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Resources.Load returns null for a missing asset, so a missing sprite leaves a null entry and
    /// the array length is still count.
    /// </summary>
    static Sprite[] Sprites(string path, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Resources.Load<Sprite>(path + i);
        }
        return sprites;
    }

    static CircleCollider2D Collider(GameObject go, float radius)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        return c;
    }

    /// <summary>A ball child: kinematic body, sprite, collider and NormalBall.</summary>
    static Rigidbody2D Ball(Transform parent, Vector3 position)
    {
        GameObject ball = Make("Ball", parent, position);
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        // Kinematic, so the ball stays put until game code turns on its physics.
        body.isKinematic = true;
        ball.AddComponent<SpriteRenderer>();
        Collider(ball, 0.25f);
        ball.AddComponent<NormalBall>();
        return body;
    }

    static GameObject Target(Transform parent, Vector3 position)
    {
        GameObject target = Make("Target", parent, position);
        // The tag marks this collider as the goal for code that checks it.
        target.tag = "Target";
        Collider(target, 0.5f);
        return target;
    }

    static GameObject NormalLevel(string name, Transform holder, bool drawLimit)
    {
        GameObject level = Make(name, holder);
        Level script = level.AddComponent<Level>();
        level.AddComponent<PhysicsLine>();
        script.ball = Ball(level.transform, new Vector3(-1.5f, 2f, 0f));
        // An empty array, not null, so level code can loop over it without a null check.
        script.initRigidbodys = new Rigidbody2D[0];
        if (drawLimit)
        {
            script.isDrawLimit = true;
            script.drawTimes = 3;
        }
        Target(level.transform, new Vector3(1.5f, -3f, 0f));
        // One hint line; its point children give the positions that Level.Awake reads.
        GameObject line = Make("Line", Make("Hint", level.transform).transform);
        line.AddComponent<LineRenderer>();
        // The hint runs from (-1.5, 1) to (1.5, -2), between the ball start (-1.5, 2) and the
        // target (1.5, -3).
        Make("P0", line.transform, new Vector3(-1.5f, 1f, 0f));
        Make("P1", line.transform, new Vector3(1.5f, -2f, 0f));
        return level;
    }

    static GameObject FalldownLevel(Transform holder)
    {
        GameObject level = Make("Falldown", holder);
        ChallengeLevel script = level.AddComponent<ChallengeLevel>();
        script.challengeType = ChallengeType.FallDownALittle;
        // Line drawing is off in the template, so a clone does not accept lines until game code
        // enables it.
        level.AddComponent<ChallengePhysicsLine>().enabled = false;

        Rigidbody2D ball = Ball(level.transform, new Vector3(0f, 2f, 0f));
        // Both ball scripts start disabled, so the ball does not act and the camera does not
        // follow it until they are switched on.
        ball.GetComponent<NormalBall>().enabled = false;
        ball.gameObject.AddComponent<CameraFollow>().enabled = false;
        script.ball = ball;

        // The box sits 12 units under the ball and the target sits 20 units under it, so the ball
        // has to travel well below the starting view.
        GameObject box = Make("Box", level.transform, new Vector3(0f, -12f, 0f));
        Rigidbody2D boxBody = box.AddComponent<Rigidbody2D>();
        boxBody.isKinematic = true;
        box.AddComponent<ScreenActiveObj>().enabled = false;
        // The box is the only body listed for reset. The continue point list is empty, not null.
        script.initRigidbodys = new Rigidbody2D[] { boxBody };
        script.continuePoints = new Transform[0];

        Target(level.transform, new Vector3(0f, -20f, 0f));
        return level;
    }

    static GameObject HitHeadLevel(Transform holder, ChallengeItem item)
    {
        GameObject level = Make("HitHead", holder);
        ChallengeLevel script = level.AddComponent<ChallengeLevel>();
        script.challengeType = ChallengeType.HitHead;
        script.initRigidbodys = new Rigidbody2D[0];
        script.continuePoints = new Transform[0];
        ChallengeHitHead hitHead = level.AddComponent<ChallengeHitHead>();
        hitHead.roundTime = 20f;
        Spawner spawner = level.AddComponent<Spawner>();
        // The spawner's original is the level's own transform.
        spawner.original = level.transform;
        spawner.spawners = new ChallengeItem[] { item };

        // This ball has a smaller collider (0.2), a trail and HitHeadBall instead of NormalBall.
        GameObject ball = Make("Ball", level.transform, new Vector3(0f, 0f, 0f));
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        Collider(ball, 0.2f);
        TrailRenderer trail = ball.AddComponent<TrailRenderer>();
        ball.AddComponent<SpriteRenderer>();
        HitHeadBall hitBall = ball.AddComponent<HitHeadBall>();
        hitBall.ballTrail = trail;
        hitBall.spawner = spawner;
        script.ball = body;

        GameObject floor = Make("Floor", level.transform, new Vector3(0f, -4.5f, 0f));
        // Floor at y -4.5 with the "Floor" tag and RedBox at y 5.5, one below and one above the
        // ball's start at the origin.
        floor.tag = "Floor";
        Collider(floor, 0.5f);
        Collider(Make("RedBox", level.transform, new Vector3(0f, 5.5f, 0f)), 0.5f);
        return level;
    }

    /// <summary>
    /// Item, then Man, then "point": the point's Obstacle is linked to the Man's ChallengeMan as
    /// the head part. The "hit" command looks up this "point" name.
    /// </summary>
    static ChallengeItem ItemPrefab(Transform holder)
    {
        GameObject itemObj = Make("Item", holder);
        ChallengeItem item = itemObj.AddComponent<ChallengeItem>();
        GameObject man = Make("Man", itemObj.transform);
        ChallengeMan challengeMan = man.AddComponent<ChallengeMan>();
        GameObject point = Make("point", man.transform);
        Obstacle obstacle = point.AddComponent<Obstacle>();
        obstacle.challengeMan = challengeMan;
        obstacle.part = Part.head;
        Collider(point, 0.3f);
        return item;
    }
}
