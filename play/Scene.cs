// The game's scene, built in code as the engine would load it: the smallest object graph that the
// scripts' inspector fields and look-ups need, with plain values and blank placeholder art.
using System.Collections.Generic;
using System.Reflection;
using BlendModes;
using Comp;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Build fills the static fields that Program reads to drive input and show the UI, so they are
    /// null until Build has run.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Fifteen units up, so BeaconController finds a sea point for any downward look; Program's
        /// look at (0, 0, 40) turns the view 15 units down over 40 ahead.
        /// </summary>
        public static readonly Vector3 CameraPosition = new Vector3(0, 15, 0);
        public static GameObject CameraObject, SafeZoneObject, AttackZoneObject, ReefObject;
        public static GameManager Game;
        public static UIManager UI;
        public static BoatSpawner Boats;
        public static EnemiesManager Enemies;
        /// <summary>
        /// Keyed by the words the click command takes, e.g. "retry", each value a gaze-button
        /// object.
        /// </summary>
        public static Dictionary<string, GameObject> MenuItems;

        /// <summary>Builds the scene, wakes it in the order the scripts need, and loads level 0.</summary>
        public static void Build()
        {
            // A fresh dictionary, so building again does not keep the items of an earlier build.
            MenuItems = new Dictionary<string, GameObject>();
            // GameManager comes first, so that it hears OnApplicationQuit before the analytics
            // manager sends the session that it fills in.
            GameObject gameManager = Make("GameManager", null);
            // Make leaves root objects inactive, so components added below do not wake until the
            // activation loop, by which time every inspector field is set.
            GameObject canvas = Make("Canvas", null);
            GameObject game = Make("Game", null);
            game.AddComponent<MainGame>();

            // The MainCamera tag is what Camera.main looks for.
            CameraObject = Make("Main Camera", null, "MainCamera");
            CameraObject.transform.position = CameraPosition;
            CameraObject.AddComponent<Camera>();
            CameraSwipe swipe = CameraObject.AddComponent<CameraSwipe>();
            swipe.minRotation = 80;
            swipe.maxRotation = 340;
            CameraObject.AddComponent<BeaconController>();
            // A child of the camera, so it turns with the view; the box is 80 long and centred 40
            // ahead, so it reaches from the camera to 80 units out along the line of sight.
            GameObject beam = Make("LightBeam", CameraObject.transform);
            BoxCollider beamBox = beam.AddComponent<BoxCollider>();
            beamBox.isTrigger = true;
            beamBox.center = new Vector3(0, 0, 40);
            beamBox.size = new Vector3(4, 4, 80);
            beam.AddComponent<RayOfLightTrigger>();
            // Also a child of the camera, with a 30-degree cone.
            GameObject spot = Make("Spotlight", CameraObject.transform);
            spot.AddComponent<Light>().spotAngle = 30;
            Spotlight spotlight = spot.AddComponent<Spotlight>();
            spotlight.happyConstant = 1;
            spotlight.elipse_length = 4;

            // Its fields are set while its object is still inactive, so its Awake sees them all.
            Game = gameManager.AddComponent<GameManager>();
            UI = BuildUI(canvas);
            Game.ui = UI;
            Game.maxLives = 3;
            Game.minsToWin = 5;
            Game.timeEarn1Point = 1;
            Game.reticle = UI.reticleGame;
            Game.oculusVRMenu = Make("OculusVRMenu", null);
            Game.music = Clip("Music", 60, true);
            Game.seaLoop = Clip("SeaLoop", 20, true);
            Game.endSound = Clip("EndSound", 2, false);
            Game.timeToWearGlasses = 3;
            Game.defaultAdsFirstRate = 3;
            Game.defaultAdsNextRate = 3;
            Game.wearVR = Make("WearVR", canvas.transform).AddComponent<CanvasGroup>();
            Game.dontWearVR = Make("DontWearVR", canvas.transform).AddComponent<CanvasGroup>();
            Game.blackPanel = Make("BlackPanel", canvas.transform).AddComponent<CanvasGroup>();
            // The black panel starts fully transparent.
            Game.blackPanel.alpha = 0;
            Game.countdownText = Text("Countdown", canvas.transform);
            Game.camSwipe = swipe;
            Game.circleBar = Make("CircleBar", canvas.transform);
            Game.circleBar.SetActive(false);

            // Names and actions pair by index: the i-th item's button calls the i-th action, e.g.
            // "retry" calls ShowAd(true).
            string[] items = { "start", "startvr", "retry", "close", "menu" };
            UnityEngine.Events.UnityAction[] clicks = { Game.StartPlay, Game.StartPlayVR, () => Game.ShowAd(true), Game.CloseTryAgain, Game.CloseGameOver };
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Make(items[i], null, "Menu");
                // A row on the sea at z −20, 6 apart from x −12: start −12, startvr −6, retry 0,
                // close 6, menu 12; with radius 1.5 the spheres do not touch.
                item.transform.position = new Vector3(-12 + 6 * i, 0, -20);
                item.AddComponent<SphereCollider>().radius = 1.5f;
                item.AddComponent<GazeButton>();
                item.AddComponent<Button>().onClick.AddListener(clicks[i]);
                MenuItems[items[i]] = item;
            }

            // The safe zone sits where every boat path ends, (0, 0, 8), with a trigger radius of
            // 4.
            SafeZoneObject = Make("SafeZone", null, "SafeZone");
            SafeZoneObject.transform.position = new Vector3(0, 0, 8);
            SafeZoneObject.AddComponent<SafeZone>();
            Sphere(SafeZoneObject, 4, true);

            AttackZoneObject = Make("AttackZone", null, "AttackZone");
            // Centred 40 ahead with radius 28, it spans z 12 to 68 along its axis and meets the
            // safe zone's far edge at z 12; each boat start lies outside it, e.g. (0, 0, 70) is 30
            // from its centre.
            AttackZoneObject.transform.position = new Vector3(0, 0, 40);
            Sphere(AttackZoneObject, 28, true);

            ReefObject = Make("Reef", null, "Reef");
            ReefObject.transform.position = new Vector3(25, 0, 20);
            // The Reef's radiusMax equals its trigger's radius, 6.
            Reef reef = ReefObject.AddComponent<Reef>();
            reef.radiusMax = 6;
            reef.radiusMin = 1.5f;
            reef.accelerationMax = 6;
            reef.accelerationMin = 1;
            Sphere(ReefObject, 6, true);

            Boats = BuildBoats();
            Enemies = BuildEnemies();

            // Woken in this order: GameManager and its UI first, then the game and its managers.
            foreach (GameObject root in new[] { gameManager, canvas, game, CameraObject, SafeZoneObject, AttackZoneObject, ReefObject, Boats.gameObject, Enemies.gameObject })
                root.SetActive(true);
            // Menu items are roots too and wake after the listed objects, so the game's managers
            // are awake before them.
            foreach (GameObject item in MenuItems.Values) item.SetActive(true);
            // Ends the wake with the VR menu hidden, whatever the scripts did while waking.
            Game.oculusVRMenu.SetActive(false);
            // Level 0 loads only once every root is awake.
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }

        static UIManager BuildUI(GameObject canvas)
        {
            // The canvas Animator is added first; Program reads its last trigger and its tryAgain
            // flag as the screen shown.
            canvas.AddComponent<Animator>();
            UIManager ui = canvas.AddComponent<UIManager>();
            Transform c = canvas.transform;
            ui.startPanel = Make("StartPanel", c);
            ui.highScoreStartPanel = Text("HighScoreStart", ui.startPanel.transform);
            ui.lastScoreStartPanel = Text("LastScoreStart", ui.startPanel.transform);
            ui.losePanel = Make("LosePanel", c);
            ui.ships = Text("Ships", ui.losePanel.transform);
            ui.ghosts = Text("Ghosts", ui.losePanel.transform);
            ui.crows = Text("Crows", ui.losePanel.transform);
            ui.score = Text("Score", ui.losePanel.transform);
            ui.highScoreEndPanel = Text("HighScoreEnd", ui.losePanel.transform);
            ui.lastScoreEndPanel = Text("LastScoreEnd", ui.losePanel.transform);
            ui.timeToMainMenu = 3;
            ui.tryAgainPanel = Make("TryAgainPanel", c);
            ui.lifesCount = Text("LifesCount", ui.tryAgainPanel.transform);
            // Texts made with animated true also carry an Animator: points, X and rounds.
            ui.pointsGame = Text("Points", c, true);
            ui.pointsDisplayGame = Text("PointsDisplay", c);
            ui.xGame = Text("X", c, true);
            ui.roundsGame = Text("Rounds", c, true);
            ui.lifesGame = Make("Lifes", c);
            // Three life icons, each with its own Animator, as many as Game.maxLives.
            for (int i = 0; i < 3; i++) Make("Life" + i, ui.lifesGame.transform).AddComponent<Animator>();
            ui.reticleGame = Make("Reticle", c);
            // The reticle starts empty.
            Make("ReticleFill", ui.reticleGame.transform).AddComponent<Image>().fillAmount = 0;
            ui.pirateLaugh = Clip("PirateLaugh", 2, false);
            return ui;
        }

        static BoatSpawner BuildBoats()
        {
            GameObject root = Make("BoatSpawner", null);
            BoatSpawner spawner = root.AddComponent<BoatSpawner>();
            // Each spawn point gets two waypoints: a middle one at 0.4 of its x and z 35, then (0,
            // 0, 8), the safe zone's centre; e.g. the start (−30, 0, 60) passes (−12, 0, 35).
            Vector3[] starts = { new Vector3(-30, 0, 60), new Vector3(0, 0, 70), new Vector3(30, 0, 60) };
            spawner.spawnsBoats = new Spawner[starts.Length];
            for (int i = 0; i < starts.Length; i++)
            {
                GameObject point = Make("Spawner" + i, root.transform);
                point.transform.position = starts[i];
                Spawner s = point.AddComponent<Spawner>();
                Transform middle = Make("Waypoint0", point.transform).transform;
                middle.position = new Vector3(starts[i].x * 0.4f, 0, 35);
                Transform harbour = Make("Waypoint1", point.transform).transform;
                harbour.position = new Vector3(0, 0, 8);
                s.transformWayPoints = new[] { middle, harbour };
                spawner.spawnsBoats[i] = s;
            }
            // Equal weights for the three spawn points.
            spawner.spawnsProbs = new float[] { 1, 1, 1 };
            // Per type, how many at once and the score, from pirate 2 and 5 up to huge 1 and 50.
            spawner.maxPirateBoats = 2; spawner.prefabPirateBoats = BoatPrefab("BoatPirate", Boat.BoatType.PIRATE, 5);
            spawner.maxSmallBoats = 3; spawner.prefabSmallBoats = BoatPrefab("BoatSmall", Boat.BoatType.SMALL, 10);
            spawner.maxMediumBoats = 2; spawner.prefabMediumBoats = BoatPrefab("BoatMedium", Boat.BoatType.MEDIUM, 20);
            spawner.maxBigBoats = 2; spawner.prefabBigBoats = BoatPrefab("BoatBig", Boat.BoatType.BIG, 30);
            spawner.maxHugeBoats = 1; spawner.prefabHugeBoats = BoatPrefab("BoatHuge", Boat.BoatType.HUGE, 50);
            // The five max probabilities sum to 1: 0.3 + 0.3 + 0.2 + 0.1 + 0.1.
            spawner.pirateMaxProb = 0.3f; spawner.pirateMaxProbTime = 20;
            spawner.smallMaxProb = 0.3f; spawner.smallMaxProbTime = 20;
            spawner.mediumMaxProb = 0.2f; spawner.mediumMaxProbTime = 30;
            spawner.bigMaxProb = 0.1f; spawner.bigMaxProbTime = 40;
            spawner.hugeMaxProb = 0.1f; spawner.hugeMaxProbTime = 60;
            spawner.initMinTimeBig = 4; spawner.initMaxTimeBig = 8;
            spawner.finalMinTimeBig = 2; spawner.finalMaxTimeBig = 4;
            spawner.evolutionTimeBigBoats = 120;
            return spawner;
        }

        static GameObject BoatPrefab(string name, Boat.BoatType type, int score)
        {
            // Tagged Ship, so Program finds live boats by tag; the prefab is a root left out of
            // the activation loop, so it stays inactive here and copies are made from it.
            GameObject prefab = Make(name, null, "Ship");
            Boat boat = prefab.AddComponent<Boat>();
            // A solid sphere of radius 1, not a trigger.
            Sphere(prefab, 1, false);
            prefab.AddComponent<Animator>();
            boat.boatModel = Make("Model", prefab.transform);
            boat.boatModel.AddComponent<Renderer>();
            boat.lanternModel = Make("Lantern", prefab.transform);
            // The boat's UI is a child of the prefab, so each copy gets its own.
            boat.ui = UIBoatFor(prefab.transform);
            boat.boatType = type;
            boat.maxHealth = 0.3f;
            boat.regularSpeed = 2;
            boat.scorePoints = score;
            boat.isBigBoat = true;
            boat.speedRotation = 2;
            boat.savedSound = Clip("Saved", 1, false);
            boat.destroyedSound = Clip("Destroyed", 1, false);
            boat.lanternSound = Clip("Lantern", 1, false);
            return prefab;
        }

        /// <summary>
        /// Used for boats and monsters alike: a points text, a charge image inside a frame, and a
        /// health bar inside its own object.
        /// </summary>
        static UIBoat UIBoatFor(Transform parent)
        {
            GameObject canvas = Make("UI", parent);
            canvas.AddComponent<Canvas>();
            UIBoat ui = canvas.AddComponent<UIBoat>();
            ui.points = Text("Points", canvas.transform);
            ui.charge = Make("Charge", Make("ChargeFrame", canvas.transform).transform).AddComponent<Image>();
            ui.healthObject = Make("Health", canvas.transform);
            ui.healthBar = Make("HealthBar", ui.healthObject.transform).AddComponent<Image>();
            ui.timeHealthActive = 1;
            return ui;
        }

        static EnemiesManager BuildEnemies()
        {
            GameObject root = Make("EnemiesManager", null);
            EnemiesManager enemies = root.AddComponent<EnemiesManager>();
            // Three spawn points and four wander points, the latter under one parent object that
            // the manager gets instead of a list.
            Vector3[] spawns = { new Vector3(-15, 0, 35), new Vector3(15, 0, 35), new Vector3(0, 0, 50) };
            enemies.spawnsEnemies = new Transform[spawns.Length];
            for (int i = 0; i < spawns.Length; i++)
            {
                enemies.spawnsEnemies[i] = Make("EnemySpawn" + i, root.transform).transform;
                enemies.spawnsEnemies[i].position = spawns[i];
            }
            enemies.spawnsProbs = new float[] { 1, 1, 1 };
            enemies.waypoint = Make("Waypoints", root.transform);
            Vector3[] wander = { new Vector3(-10, 0, 30), new Vector3(10, 0, 30), new Vector3(0, 0, 45), new Vector3(0, 0, 25) };
            for (int i = 0; i < wander.Length; i++) Make("Waypoint" + i, enemies.waypoint.transform).transform.position = wander[i];
            enemies.soundSpawn = Clip("Spawn", 1, false);
            enemies.loopSound = Clip("EnemiesLoop", 10, true);
            enemies.minLowRateTime = 4; enemies.maxLowRateTime = 6;
            enemies.initialLowRateDuration = 20; enemies.finalLowRateDuration = 10;
            enemies.minHighRateTime = 1.5f; enemies.maxHighRateTime = 3;
            enemies.initialHighRateDuration = 8; enemies.finalHighRateDuration = 15;
            // Starts empty; Program counts and places the monsters from this list.
            enemies.activeEnemies = new List<GameObject>();
            enemies.maxEnemies = 4;
            // One prefab per kind, each with weight 1, and a monster balance of 0.5 at both ends.
            enemies.prefabsCrow = new[] { MonsterPrefab("Crow", LifeComponent.EnemyType.CROW) };
            enemies.probsCrow = new float[] { 1 };
            enemies.prefabsGhost = new[] { MonsterPrefab("GhostOrange", LifeComponent.EnemyType.GHOST) };
            enemies.probsGhost = new float[] { 1 };
            enemies.initialMonsterBalance = 0.5f;
            enemies.finalMonsterBalance = 0.5f;
            enemies.evolutionTime = 120;
            return enemies;
        }

        static GameObject MonsterPrefab(string name, LifeComponent.EnemyType type)
        {
            // The root holds the controller and the damage component; the Body child holds the
            // Monster tag, the Animator, the life component and a trigger sphere.
            GameObject prefab = Make(name, null);
            MonsterController monster = prefab.AddComponent<MonsterController>();
            DamageComponent damage = prefab.AddComponent<DamageComponent>();
            GameObject body = Make("Body", prefab.transform, "Monster");
            Animator animator = body.AddComponent<Animator>();
            LifeComponent life = body.AddComponent<LifeComponent>();
            Sphere(body, 1, true);
            life.type = type;
            // Ghosts score 5 and crows 3.
            life.scorePoints = type == LifeComponent.EnemyType.GHOST ? 5 : 3;
            life.ui = UIBoatFor(body.transform);
            life.uiAnimator = life.ui.gameObject.AddComponent<Animator>();
            life.maxHealth = 2;
            life.healthRecovery = 0.5f;
            life.unlitTransparent = Shader.Find("Unlit/Transparent");
            life.ghostModel = Make("Model", body.transform);
            life.ghostModel.AddComponent<Renderer>();
            // Private fields are set by name through Set; a name that does not match leaves
            // GetField with null, and SetValue then throws.
            Set(life, "_deadParticles", Make("DeadParticles", body.transform).AddComponent<ParticleSystem>());
            Set(life, "_walkParticles", Make("WalkParticles", body.transform).AddComponent<ParticleSystem>());
            life.soundLight = Clip("Light", 1, false);
            life.soundDead = Clip("Dead", 1, false);
            life.soundBurn = Clip("Burn", 2, false);
            monster.wanderTimeMin = 3;
            monster.wanderTimeMax = 6;
            monster.detectionRadius = 8;
            monster.attackRadius = 2;
            // The controller and the damage component share the body's life component and
            // Animator.
            Set(monster, "_myLifeComponent", life);
            Set(monster, "_myAnimator", animator);
            Set(damage, "_myLifeComponent", life);
            Set(damage, "_myAnimator", animator);
            damage.isCrow = type == LifeComponent.EnemyType.CROW;
            damage.soundAttack = Clip("Attack", 1, false);
            return prefab;
        }

        /// <summary>A new object, inactive at the root until the scene wakes it.</summary>
        static GameObject Make(string name, Transform parent, string tag = "Untagged")
        {
            // Roots start inactive and wake only when activated; children are left active and take
            // their parent's state. With worldPositionStays false a child keeps its zero local
            // position, so it sits at its parent's origin until placed.
            GameObject go = new GameObject(name) { tag = tag };
            if (parent == null) go.SetActive(false);
            else go.transform.SetParent(parent, false);
            return go;
        }

        static Text Text(string name, Transform parent, bool animated = false)
        {
            GameObject go = Make(name, parent);
            if (animated) go.AddComponent<Animator>();
            return go.AddComponent<Text>();
        }

        static void Sphere(GameObject go, float radius, bool trigger)
        {
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.radius = radius;
            sphere.isTrigger = trigger;
        }

        /// <summary>A blank placeholder clip of the given length.</summary>
        static AudioClipWrapper Clip(string name, float seconds, bool loop)
        {
            AudioClipWrapper clip = ScriptableObject.CreateInstance<AudioClipWrapper>();
            clip.name = name;
            // Mono at 44100 samples a second, so the sample count is seconds × 44100, e.g. 2 s
            // gives 88200; the cast drops any fraction.
            clip.audio = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
            clip.loop = loop;
            return clip;
        }

        /// <summary>Sets a field the inspector would set, private serialized ones included.</summary>
        static void Set(object target, string field, object value)
        {
            // Only fields declared on the runtime type are searched; GetField does not return
            // private fields declared on a base class.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
