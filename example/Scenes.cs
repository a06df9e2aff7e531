/*
 * Builds each scene as a tree of objects and components under a root that starts inactive. Fields
 * such as the prefab arrays, UI references and debug flags are filled while the root is inactive.
 * Load then activates the root, tells the engine the scene name and runs one frame. BuildGame and
 * BuildLab share the helpers below: Managers for the pools and managers, Body with BuildPlayer and
 * BuildEnemy for bumpers, Box for ground colliders, and AddState, Group, Elem and Ui for the state
 * UI.
 */
using System;
using System.IO;
using TapjoyUnity;
using TapjoyUnity.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine's scene files: builds each scene in code as the scene holds it, with
/// blank placeholders for the art. All is built under an inactive root, so nothing wakes before
/// its fields are filled; prefabs are templates under an inactive holder.
/// </summary>
public static class Scenes
{
    public static GameObject BuildGame(bool debug)
    {
        // The root starts inactive so that no Awake runs while fields are still unset. The Prefabs
        // holder is also inactive, so its templates stay asleep even after the root is activated.
        var r = Child("Game", null, false).transform;
        var prefabs = Child("Prefabs", r, false).transform;

        var gameScene = Child("GameScene", r).AddComponent<GameScene>();
        gameScene.isDebug = debug;
        // The bot setups are listed with ascending minRankPoint: 0, 300, 700 and 1500.
        Child("DataManager", r).AddComponent<DataManager>().botSetups = new[]
        {
            Setup(0, 5, 3f, 4.5f, 2f, 1f),
            Setup(300, 7, 3.5f, 5f, 2.5f, 0.95f),
            Setup(700, 9, 4f, 5.5f, 3f, 0.9f),
            Setup(1500, 12, 4.5f, 6f, 3.5f, 0.85f),
        };
        Child("UserStateManager", r).AddComponent<UserStateManager>();
        Child("GamePlayManager", r).AddComponent<GamePlayManager>();
        Child("AdManager", r).AddComponent<AdManager>();
        var tapjoy = Child("Tapjoy", r);
        tapjoy.AddComponent<TapjoyUnityInit>();
        tapjoy.AddComponent<TapjoyCallbacksSample>();
        MainCam(r).gameObject.AddComponent<CameraDepthTexture>();

        // Grounds: map prefabs of box parts, and ornaments without colliders.
        var groundManager = Child("GroundManager", r).AddComponent<GroundManager>();
        // PreviewGround is a single 30 by 30 part; it is not one of the map prefabs.
        Box(Child("PreviewGround", groundManager.transform), 0f, 0f, 30f, 30f);
        var tree = Child("Tree", prefabs);
        var rock = Child("Rock", prefabs);
        var buoy = Child("Buoy", prefabs);
        // Buoy and Lift carry UpAndDown. Host.Screen reports their height.
        buoy.AddComponent<UpAndDown>();
        var square = Box(Child("Square", prefabs), 0f, 0f, 36f, 36f);
        // Box returns the ground it was given, so chaining adds both parts to the same "Cross". A
        // 44x16 part and a 16x44 part overlap to make a plus shape.
        var cross = Box(Box(Child("Cross", prefabs), 0f, 0f, 44f, 16f), 0f, 0f, 16f, 44f);
        var wide = Box(Child("Wide", prefabs), 0f, 0f, 44f, 28f);
        var floe = Box(Child("Floe", prefabs), 0f, 0f, 34f, 34f);
        var lift = Box(Child("Lift", prefabs), 0f, 0f, 40f, 24f);
        lift.AddComponent<UpAndDown>();
        // Ornaments such as Tree, Rock and Buoy get no Box and so have no collider.
        groundManager.mapSets = new[]
        {
            Maps("default", new[] { square, cross, wide }, new[] { tree, buoy }),
            Maps("iceland", new[] { floe, lift }, new[] { rock, buoy }),
        };

        var bumperManager = Managers(r, prefabs);
        // The player and enemy templates sit under the inactive Prefabs holder at the origin.
        bumperManager.playerPrefab = BuildPlayer("Player", prefabs, Vector3.zero);
        bumperManager.enemyPrefab = BuildEnemy("Enemy", prefabs, Vector3.zero);
        // DebugPlayer lives under BumperManager, not under the holder, so it wakes on load. Its
        // centre is at y 7 with radius 1, so it starts one unit above the y = 5 ground top.
        bumperManager.debugPlayer = BuildPlayer("DebugPlayer", bumperManager.transform, new Vector3(0f, 7f, 0f));

        // The states, each with its UI under the canvas.
        var states = Child("StateManager", r).AddComponent<StateManager>().transform;
        var canvas = Ui("Canvas", r).transform;
        // One joystick group is shared by the countdown and play states, and it is hidden on
        // awake.
        var joystick = Group("Joystick", canvas, true);
        Elem("Stick", joystick.transform);

        // Each AddState call makes a state under StateManager and a UI group under the canvas that
        // hides on awake.
        var menu = AddState<MenuState>(states, canvas, "MenuUI");
        var ui = menu.ui.transform;
        menu.nameField = Elem("NameField", ui).AddComponent<InputField>();
        menu.rankingInfo = Elem("RankingInfo", ui).AddComponent<RankingInfo>();
        menu.rankingInfo.rankText = Ui("Rank", menu.rankingInfo.transform).AddComponent<Text>();
        menu.rankingInfo.progressImage = Ui("Progress", menu.rankingInfo.transform).AddComponent<Image>();
        // The Start button calls GameScene.StartGame directly.
        Elem("Start", ui).AddComponent<Button>().onClick.AddListener(gameScene.StartGame);

        var countdown = AddState<CountdownState>(states, canvas, "CountdownUI");
        countdown.joystickGroup = joystick;
        countdown.ui.AddComponent<Countdown>().text = Elem("Countdown", countdown.ui.transform).AddComponent<TextMeshProUGUI>();

        var play = AddState<PlayState>(states, canvas, "PlayUI");
        ui = play.ui.transform;
        play.joystickGroup = joystick;
        play.killText = Elem("Kill", ui).AddComponent<TextMeshProUGUI>();
        var toast = play.levelUpToast = Ui("LevelUpToast", ui).AddComponent<LevelUpToast>();
        toast.group = Group("Group", toast.transform, true);
        toast.nameText = Ui("ToastName", toast.group.transform).AddComponent<TextMeshProUGUI>();
        toast.levelText = Ui("ToastLevel", toast.group.transform).AddComponent<TextMeshProUGUI>();
        play.rankingStatus = Elem("RankingStatus", ui).AddComponent<RankingStatus>();
        // The RankingItem row is a template: it is filled in, deactivated and handed to
        // rankingStatus.rankingItem. Its Image sits on the row's own object.
        var row = Ui("RankingItem", play.rankingStatus.transform).AddComponent<RankingStatusItem>();
        row.itemText = Ui("ItemText", row.transform).AddComponent<Text>();
        row.backgroundImg = row.gameObject.AddComponent<Image>();
        row.baseColor = new Color(0f, 0f, 0f, 0.5f);
        row.playerColor = new Color(1f, 0.8f, 0f, 0.8f);
        row.gameObject.SetActive(false);
        play.rankingStatus.rankingItem = row.gameObject;
        play.dashButton = Elem("Dash", ui).AddComponent<Button>();

        var result = AddState<ResultState>(states, canvas, "ResultUI");
        ui = result.ui.transform;
        result.rankText = Elem("ResultRank", ui).AddComponent<TextMeshProUGUI>();
        result.killText = Elem("ResultKill", ui).AddComponent<TextMeshProUGUI>();
        // Celebrate is made with Child rather than Ui, so it has a plain Transform and no
        // TransitionElement.
        result.celebrateParticle = Child("Celebrate", ui).AddComponent<ParticleSystem>();
        // A lambda is needed here because ReadyGame takes an argument.
        Elem("Restart", ui).AddComponent<Button>().onClick.AddListener(() => gameScene.ReadyGame(true));

        var toastUi = AddState<ToastState>(states, canvas, "ToastUI").ui.transform;
        Elem("Unlock", toastUi).AddComponent<TextMeshProUGUI>().text = "New map unlocked: iceland";

        return Load(r, "game");
    }

    public static GameObject BuildLab()
    {
        var r = Child("Lab", null, false).transform;
        var prefabs = Child("Prefabs", r, false).transform;

        Child("PhysicsLabScene", r).AddComponent<PhysicsLabScene>();
        // The lab camera uses a distance of 20.
        MainCam(r).distance = 20f;
        Managers(r, prefabs).debug_searchBumpersOnStart = true;
        // The lab ground is a single 40 by 40 part with its top at y = 5, as with every Box.
        Box(Child("Ground", r), 0f, 0f, 40f, 40f);

        BuildPlayer("Hero", r, new Vector3(0f, 7f, -6f));
        // "Stopped" is a bare Body with neither Hero nor Enemy. Its flags are set while the root
        // is inactive, so they are in place before its Awake runs.
        var stopped = Body("Stopped", r, new Vector3(6f, 7f, 4f)).GetComponent<Bumper>();
        stopped.stopOnAwake = true;
        stopped.debugMode = true;
        // The bot is built in place, not as a template, and debug_autoStart is set before load.
        BuildEnemy("Bot", r, new Vector3(-8f, 7f, 6f)).GetComponent<Enemy>().debug_autoStart = true;

        return Load(r, "lab");
    }

    private static GameObject Load(Transform root, string sceneName)
    {
        // Activating the root wakes every active object in the scene at once. The prefab holder
        // stays inactive.
        root.gameObject.SetActive(true);
        EngineHost.LoadScene(sceneName);
        // As the engine does on a load: the first frame runs, so each Start has run before any input.
        EngineHost.Frame();
        return root.gameObject;
    }

    /// <summary>
    /// The managers that bumpers need, with the particle and object prefabs; returns the BumperManager.
    /// </summary>
    private static BumperManager Managers(Transform root, Transform prefabs)
    {
        // The people list is read from Data/people.json next to the running program. If the file
        // is missing, ReadAllText throws and no scene is built.
        var path = Path.Combine(AppContext.BaseDirectory, "Data", "people.json");
        Child("PeopleManager", root).AddComponent<PeopleManager>().peopleJson = new TextAsset(File.ReadAllText(path));

        // These names are the ones the pool is asked for. ObjectPool.Take matches them by prefab
        // name; for example, Truck plays "LevelUp".
        var particles = new[] { "DashFire", "TailFire", "Spark", "Explosion", "LevelUp" };
        Child("ParticlePool", root).AddComponent<ParticlePool>().prefabs = Array.ConvertAll(particles,
            name => Child(name, prefabs).AddComponent<ParticleSystem>().gameObject);

        var nameTag = Child("NameTag", prefabs);
        nameTag.AddComponent<NameTag>().textMeshPro = nameTag.AddComponent<TextMeshPro>();
        nameTag.AddComponent<UIBillboard>();
        var destructive = Child("DestructiveTruck", prefabs);
        destructive.AddComponent<DestructiveTruck>();
        // The pieces form a 2x2 grid with integer division in i / 2. i=0 gives (-0.5, 0.5, -0.5),
        // i=1 gives (0.5, 0.5, -0.5), i=2 gives (-0.5, 0.5, 0.5) and i=3 gives (0.5, 0.5, 0.5).
        for (var i = 0; i < 4; i++)
        {
            var piece = Child("Piece", destructive.transform);
            piece.transform.localPosition = new Vector3(i % 2 - 0.5f, 0.5f, i / 2 - 0.5f);
            piece.AddComponent<Rigidbody>();
        }
        // The prefab names "NameTag" and "DestructiveTruck" are the keys used to pick from this
        // pool.
        Child("ObjectPool", root).AddComponent<ObjectPool>().prefabs = new[] { nameTag, destructive };
        Child("DestructionEffectManager", root).AddComponent<DestructionEffectManager>();

        var bumperManager = Child("BumperManager", root).AddComponent<BumperManager>();
        // BumperFinder shares the BumperManager's object.
        bumperManager.gameObject.AddComponent<BumperFinder>();
        return bumperManager;
    }

    private static MainCamera MainCam(Transform root)
    {
        var go = Child("MainCamera", root);
        go.AddComponent<Camera>();
        return go.AddComponent<MainCamera>();
    }

    /// <summary>
    /// The body all bumpers share: a driving sphere, a truck with a hidden crown, the rear button.
    /// </summary>
    private static GameObject Body(string name, Transform parent, Vector3 position)
    {
        var go = Child(name, parent);
        go.transform.position = position;
        // The Rigidbody sits with the SphereCollider, Vehicle and Bumper on the root of the
        // bumper.
        go.AddComponent<Rigidbody>().drag = 3f;
        go.AddComponent<SphereCollider>().radius = 1f;
        go.AddComponent<Vehicle>();
        go.AddComponent<Bumper>();

        var truck = Child("Truck", go.transform).AddComponent<Truck>();
        // The crown starts inactive, and Truck.ShowCrown turns it on.
        truck.crown = Child("Crown", truck.transform, false);

        var button = Child("Button", go.transform);
        // The button sits one unit along local -x from the body's centre.
        button.transform.localPosition = new Vector3(-1f, 0f, 0f);
        button.AddComponent<BumperButton>().springAnimator = button.AddComponent<Animator>();
        return go;
    }

    private static GameObject BuildPlayer(string name, Transform parent, Vector3 position)
    {
        var go = Body(name, parent, position);
        go.AddComponent<Hero>();
        return go;
    }

    private static GameObject BuildEnemy(string name, Transform parent, Vector3 position)
    {
        var go = Body(name, parent, position);
        // The steering parts sit on the enemy's root object, where SteeringController's
        // GetComponentsInChildren finds them. The four bot states are child objects.
        go.AddComponent<SteeringController>();
        go.AddComponent<SteeringSeek>();
        go.AddComponent<SteeringWander>();
        go.AddComponent<SteeringFlee>();
        go.AddComponent<Bot>();
        go.AddComponent<Enemy>();
        Child("DefaultState", go.transform).AddComponent<BotDefaultState>();
        Child("AttackState", go.transform).AddComponent<BotAttackState>();
        Child("FleeState", go.transform).AddComponent<BotFleeState>();
        Child("DashState", go.transform).AddComponent<BotDashState>();
        return go;
    }

    /// <summary>
    /// Adds to a ground a flat part centred at (x, z) whose top is at y = 5; returns the ground.
    /// </summary>
    private static GameObject Box(GameObject ground, float x, float z, float width, float depth)
    {
        var part = Child("Box", ground.transform);
        // The part is 2 high and centred at local y 4, so its top is at 4 + 1 = 5 and its bottom
        // at 3.
        part.transform.localPosition = new Vector3(x, 4f, z);
        part.AddComponent<BoxCollider>().size = new Vector3(width, 2f, depth);
        return ground;
    }

    private static MapSet Maps(string name, GameObject[] maps, GameObject[] ornaments)
    {
        var mapSet = ScriptableObject.CreateInstance<MapSet>();
        mapSet.name = name;
        mapSet.maps = maps;
        mapSet.ornaments = ornaments;
        return mapSet;
    }

    private static BotSetup Setup(int minRankPoint, int botCount, float minForce, float maxForce, float angleVelocity, float powerScale)
    {
        return new BotSetup
        {
            minRankPoint = minRankPoint, botCount = botCount, minSteeringForce = minForce,
            maxSteeringForce = maxForce, angleVelocity = angleVelocity, playerPowerScale = powerScale,
        };
    }

    private static T AddState<T>(Transform stateManager, Transform canvas, string uiName) where T : State
    {
        // The state's object is named after its type, for example "MenuState".
        var state = Child(typeof(T).Name, stateManager).AddComponent<T>();
        state.ui = Group(uiName, canvas, true).gameObject;
        return state;
    }

    private static TransitionGroup Group(string name, Transform parent, bool hideOnAwake = false)
    {
        var group = Ui(name, parent).AddComponent<TransitionGroup>();
        group.hideOnAwake = hideOnAwake;
        return group;
    }

    private static GameObject Elem(string name, Transform parent)
    {
        var element = Ui(name, parent).AddComponent<TransitionElement>();
        element.from = element.to = new Vector2(0f, -80f);
        return element.gameObject;
    }

    private static GameObject Ui(string name, Transform parent)
    {
        // UI objects get a RectTransform from the start.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Parents the new object before any component is added, so nothing wakes outside the root.
    /// </summary>
    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, local values are kept. A null parent puts the object at
        // the top level.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }
}
