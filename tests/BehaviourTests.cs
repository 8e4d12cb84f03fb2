/*
 * Drives the game's behaviours through World's frames and checks what they leave behind. Each test
 * creates GameObjects and components and sets their fields. It feeds time and input through
 * World.Step, World.SetKey, World.SetMousePosition and the base class's Run and Frame. It then
 * asserts on transforms, texts, lights, animator parameters, spawned boats, or private fields read
 * by reflection. Objects whose fields must be in place before their scripts wake are built
 * inactive and activated once set up, and the boat tests first build the scene with StartScene and
 * start a game through Program.Run.
 */
using System.Reflection;
using Alrafen;
using BlendModes;
using Play;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The game's small behaviours, each on a GameObject run by the stand-in's frames.</summary>
    public class BehaviourTests : WorldTest
    {
        /// <summary>
        /// Each call makes a new GameObject, so every component added this way sits alone on its
        /// own object.
        /// </summary>
        static T Add<T>(string name = "Object") where T : Component { return new GameObject(name).AddComponent<T>(); }

        /// <summary>
        /// Input reports a key as down only in the first frame after it changes, so a hold of any
        /// length counts as one press, and the extra frame after release gives the key-up.
        /// </summary>
        static void PressSpace(int frames)
        {
            World.SetKey(KeyCode.Space, true);
            for (int i = 0; i < frames; i++) World.Step(Frame);
            World.SetKey(KeyCode.Space, false);
            World.Step(Frame);
        }

        [Fact]
        public void TaskDebugTogglesOncePerSpacePressInDebugModeOnly()
        {
            BehaviourTreeTaskDebug debug = Add<BehaviourTreeTaskDebug>();
            // The toggle state is a private field, so it is read by reflection.
            FieldInfo show = typeof(BehaviourTreeTaskDebug).GetField("show", BindingFlags.Instance | BindingFlags.NonPublic);
            PressSpace(1);
            Assert.False((bool)show.GetValue(debug));
            // Game.DebugMode is static, so the finally block turns it off even when an assertion
            // fails.
            Game.DebugMode = true;
            try
            {
                // A three-frame hold must toggle only once, giving true, and the next single press
                // turns it back off.
                PressSpace(3);
                Assert.True((bool)show.GetValue(debug));
                PressSpace(1);
                Assert.False((bool)show.GetValue(debug));
            }
            finally { Game.DebugMode = false; }
        }

        [Fact]
        public void DemoRotatorAndTiltWindowTurnTheirObjects()
        {
            DemoRotator rotator = Add<DemoRotator>();
            rotator.Axis = Vector3.up;
            rotator.Speed = 90;
            DemoTiltWindow tilt = Add<DemoTiltWindow>();
            // The mouse sits at the right edge of the screen, halfway up.
            World.SetMousePosition(new Vector3(Screen.width, Screen.height / 2f, 0));
            Run(1f);
            // Precision 0 compares whole degrees: 90 degrees a second about the up axis for one
            // second gives a yaw of 90.
            Assert.Equal(90f, rotator.transform.eulerAngles.y, 0);
            Run(2f);
            // Three seconds have run in all by now; with the mouse held at the right edge, the
            // tilt is expected at a yaw of 5 and a pitch of 0, to one decimal.
            Assert.Equal(5f, tilt.transform.localRotation.eulerAngles.y, 1);
            Assert.Equal(0f, tilt.transform.localRotation.eulerAngles.x, 1);
        }

        [Fact]
        public void LanternKeepsItsYawWithinMaxAngleOf180()
        {
            // The camera is tagged MainCamera, is given a Camera component, and sits 10 units
            // along +x and 5 up from the lantern at the origin.
            GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(10, 5, 0);
            LanternLookAt lantern = Add<LanternLookAt>();
            lantern.maxAngle = 45;
            World.Step(Frame);
            Vector3 angles = lantern.transform.eulerAngles;
            // Facing the camera flat would be a yaw of 90, which is 90 degrees from 180; with
            // maxAngle 45 the expected yaw is the limit 180 - 45 = 135, and the pitch stays 0
            // although the camera is higher.
            Assert.Equal(135f, angles.y, 2);
            Assert.Equal(0f, angles.x, 2);

            camera.transform.position = new Vector3(-10, 5, 0);
            World.Step(Frame);
            // From -x the flat direction is a yaw of 270, so the other limit, 180 + 45 = 225, is
            // expected.
            Assert.Equal(225f, lantern.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void ObjectTurnsToItsMovementOnlyPastATinyStep()
        {
            LookAtMovementDirection mover = Add<LookAtMovementDirection>();
            World.Step(Frame);
            mover.transform.position += new Vector3(0.005f, 0, 0);
            World.Step(Frame);
            // A 0.005-unit step must leave the rotation at the identity.
            Assert.Equal(Quaternion.identity, mover.transform.rotation);
            for (int i = 0; i < 120; i++)
            {
                mover.transform.position += new Vector3(0.1f, 0, 0);
                World.Step(Frame);
            }
            // After 120 steps of 0.1 along +x, the object must face +x, a yaw of 90.
            Assert.Equal(90f, mover.transform.eulerAngles.y, 0);
        }

        [Fact]
        public void BalancingAndIntensityFollowTheirFormulas()
        {
            YBalancing balance = Add<YBalancing>();
            balance.maxMovement = 0.5f;
            balance.frequencyFactor = 2;
            balance.offset = 1;
            SpotLightIntensityCorrector corrector = Add<SpotLightIntensityCorrector>();
            corrector.spotlight = corrector.gameObject.AddComponent<Light>();
            corrector.cameraRef = new GameObject("Camera").transform;
            corrector.cameraRef.rotation = Quaternion.Euler(30, 0, 0);
            Run(1f);
            // Expected y is offset + maxMovement * sin(Time.time * frequencyFactor), using the
            // same Time.time the last frame used; the vectors are compared exactly.
            Assert.Equal(new Vector3(0, 1 + 0.5f * Mathf.Sin(Time.time * 2), 0), balance.transform.localPosition);
            // With the camera pitched 30 degrees, the expected intensity is (0.6 - sin 15°) * 10,
            // about 3.412, checked to three decimals.
            Assert.Equal((0.6f - Mathf.Sin(15 * Mathf.Deg2Rad)) * 10f, corrector.spotlight.intensity, 3);
        }

        [Fact]
        public void FPSDisplayShowsTheSmoothedFrameRate()
        {
            FPSDisplay fps = Add<FPSDisplay>();
            fps.text = fps.gameObject.AddComponent<Text>();
            Run(5f);
            // After five seconds of frames, the shown text must parse as a rate between 29.5 and
            // 30.5.
            Assert.InRange(float.Parse(fps.text.text), 29.5f, 30.5f);
        }

        [Fact]
        public void WreckDriftsToTheNearestReefAndStopsBesideIt()
        {
            // The reefs lie 10 and 30 units from the wreck at the origin, so the one at x = 10 is
            // the nearest.
            foreach (Vector3 at in new[] { new Vector3(10, 0, 0), new Vector3(-30, 0, 0) })
                new GameObject("Reef") { tag = "Reef" }.transform.position = at;
            GameObject wreck = new GameObject("Wreck");
            // The wreck stays inactive while its Sinking Ship child gets a ParticleSystem and
            // boatSpeed is set, so its script first runs on activation with all of that in place.
            wreck.SetActive(false);
            new GameObject("Sinking Ship").transform.SetParent(wreck.transform);
            wreck.transform.GetChild(0).gameObject.AddComponent<ParticleSystem>();
            wreck.AddComponent<BoatCrashed>().boatSpeed = 5;
            wreck.SetActive(true);
            Run(4f);
            float distance = Vector3.Distance(new Vector3(10, 0, 0), wreck.transform.position);
            // At speed 5, four seconds would carry it 20 units, past the reef 10 away, so it must
            // have stopped between 0.8 and 1 unit from that reef.
            Assert.InRange(distance, 0.8f, 1f);
        }

        [Fact]
        public void BoatManagerSpawnsBigBoatsAtAnIntervalThatShrinksWithTimePlayed()
        {
            StartScene();
            Program.Run("click start");
            Scene.Enemies.Reset();
            Scene.Boats.Reset();
            GameObject go = new GameObject("BoatManager");
            go.SetActive(false);
            BoatManager manager = go.AddComponent<BoatManager>();
            manager.spawnsBoats = Scene.Boats.spawnsBoats;
            // Every spawn point and the one big-boat prefab get probability 1; the big-boat times
            // go from 4–8 at the start to 1–2 after 60 seconds of play.
            manager.spawnsProbs = new float[] { 1, 1, 1 };
            manager.maxBigBoats = 1;
            manager.prefabBigBoats = new[] { Scene.Boats.prefabBigBoats };
            manager.probsBig = new float[] { 1 };
            manager.initMinTimeBig = 4; manager.initMaxTimeBig = 8;
            manager.finalMinTimeBig = 1; manager.finalMaxTimeBig = 2;
            manager.evolutionTimeBigBoats = 60;
            go.SetActive(true);
            World.Step(Frame);

            manager.SpawnBigBoats();
            Assert.Single(Scene.Boats.activeBigBoats);
            // 3.9 seconds is below the shortest starting time of 4, so no second big boat may
            // appear yet.
            Run(3.9f);
            Assert.Single(Scene.Boats.activeBigBoats);

            manager.Reset();
            Scene.Boats.Reset();
            // The private time played is set to 100, past the 60-second evolution, so the times
            // are 1–2 seconds and a second boat must appear within 2.1.
            typeof(GameManager).GetField("_timePlayed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Scene.Game, 100f);
            manager.SpawnBigBoats();
            Run(2.1f);
            Assert.Equal(2, Scene.Boats.activeBigBoats.Count);
        }

        [Fact]
        public void ASecondBoatOrEnemiesManagerLeavesTheFirstOneInPlace()
        {
            StartScene();
            GameObject first = new GameObject("BoatManager");
            first.SetActive(false);
            BoatManager manager = first.AddComponent<BoatManager>();
            manager.prefabBigBoats = new[] { Scene.Boats.prefabBigBoats };
            manager.probsBig = new float[] { 1 };
            manager.spawnsBoats = Scene.Boats.spawnsBoats;
            manager.spawnsProbs = Scene.Boats.spawnsProbs;
            first.SetActive(true);

            GameObject second = new GameObject("Second");
            second.SetActive(false);
            BoatManager secondManager = second.AddComponent<BoatManager>();
            secondManager.spawnsBoats = Scene.Boats.spawnsBoats;
            secondManager.spawnsProbs = Scene.Boats.spawnsProbs;
            BoatSpawner secondSpawner = second.AddComponent<BoatSpawner>();
            secondSpawner.spawnsBoats = Scene.Boats.spawnsBoats;
            secondSpawner.spawnsProbs = Scene.Boats.spawnsProbs;
            EnemiesManager secondEnemies = second.AddComponent<EnemiesManager>();
            secondEnemies.waypoint = Scene.Enemies.waypoint;
            secondEnemies.spawnsEnemies = Scene.Enemies.spawnsEnemies;
            secondEnemies.spawnsProbs = Scene.Enemies.spawnsProbs;
            second.SetActive(true);
            World.Step(Frame);
            // After a frame, the singletons must still be the first manager and the scene's
            // spawner and enemies manager, and no script may have thrown.
            Assert.Same(manager, BoatManager.Instance);
            Assert.Same(Scene.Boats, BoatSpawner.Instance);
            Assert.Same(Scene.Enemies, EnemiesManager.Instance);
            Assert.Empty(World.Exceptions);
        }

        [Fact]
        public void SetBoolAtStartSetsItsParameterOnStateEntry()
        {
            Animator animator = Add<Animator>();
            SetBoolAtStart behaviour = ScriptableObject.CreateInstance<SetBoolAtStart>();
            behaviour.parameterName = "Run";
            behaviour.parameterValue = true;
            behaviour.OnStateEnter(animator, new AnimatorStateInfo(), 0);
            Assert.True(animator.GetBool("Run"));
        }

        [Fact]
        public void GazeHeldFiveSecondsRaisesTheTestObjectAndLeavingCancelsIt()
        {
            global::Test target = Add<global::Test>();
            target.OnGazeEnter();
            Run(2f);
            target.OnGazeExit();
            Run(4f);
            // Two seconds of gaze, then four away: six seconds in all but never five in a row, so
            // the object stays at height 0.
            Assert.Equal(0f, target.transform.position.y);
            target.OnGazeEnter();
            Run(5.1f);
            // Five unbroken seconds, with 0.1 to spare, raise the object to height 1.
            Assert.Equal(1f, target.transform.position.y);
        }

        [Fact]
        public void MenuControllerRestartOnlyLogs()
        {
            Add<MenuController>().Restart();
            // The test checks only that this line reached the log.
            Assert.Contains("(iii) Clicccck", Log);
        }
    }
}
