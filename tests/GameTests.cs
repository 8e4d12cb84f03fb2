/*
 * Plays whole matches through the scene and its command program: click, quit and wait commands,
 * gaze through Look, drags, and time passed with Run. Helpers read the canvas animator's last
 * trigger and the points label, start a match, and steer a boat onto the reef. The tests cover
 * boot state, the ad counter and interstitials, scoring, saved and wrecked boats, burning
 * monsters, rewarded continues, analytics events, the VR start and the camera's pitch limit.
 */
using System.Linq;
using Alrafen;
using Alrafen.I18n;
using Alrafen.Sound;
using Play;
using StandIn;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

namespace Tests
{
    /// <summary>The game's matches, menus and ads, through the scene that play/ builds.</summary>
    public class GameTests : WorldTest
    {
        static Animator Canvas { get { return Scene.UI.GetComponent<Animator>(); } }
        /// <summary>
        /// Null until a trigger fires, which never matches gameOver, so the loss loop keeps
        /// stepping.
        /// </summary>
        static string LastTrigger { get { return Canvas.Triggers.LastOrDefault(); } }
        static int Points { get { return int.Parse(Scene.UI.pointsDisplayGame.text); } }

        static void Click(string item) { Program.Run("click " + item); }

        /// <summary>Starts a match with no monster waves, so that only the test's own monsters play.</summary>
        static void StartCalmMatch()
        {
            Click("start");
            Scene.Enemies.Reset();
        }

        /// <summary>Sails a boat into the reef, which ends the match.</summary>
        static Boat WreckABoat()
        {
            Boat boat = Scene.Boats.GetSmallBoat().GetComponent<Boat>();
            // Both waypoints are the same target 25 units straight ahead at (25, 0, 0), and four
            // seconds are run for the boat to reach the reef.
            boat.transform.position = new Vector3(25, 0, 25);
            Transform target = new GameObject("Target").transform;
            target.position = new Vector3(25, 0, 0);
            boat.SetWaypoints(new[] { target, target });
            Run(4f);
            return boat;
        }

        [Fact]
        public void BootLoadsTheManagersTheLanguageTheLevelAndTheScores()
        {
            PlayerPrefs.SetFloat("HighScore", 40);
            PlayerPrefs.SetFloat("LastScore", 12);
            StartScene();
            Assert.NotNull(Game.GetManager<SoundManager>());
            Assert.Equal("English", Game.GetManager<LocalizationManager>().Language);
            Assert.Equal("0", Game.Blackboard.GetVariable<string>("loadedlevel", true));
            Assert.Equal("40", Scene.UI.highScoreStartPanel.text);
            Assert.Equal("12", Scene.UI.lastScoreStartPanel.text);
        }

        [Fact]
        public void StartPlayStartsAMatchAfterAnInterstitialWhenTheAdCounterRunsOut()
        {
            StartScene();
            Click("start");
            Assert.True(Scene.Game.gameStarted);
            Assert.Equal("gameStart", LastTrigger);
            Assert.Same(Scene.Game.music.audio, Game.GetManager<SoundManager>().GetComponent<AudioSource>().clip);
            // The first start only takes one from the ad counter; with the counter forced to 0,
            // the next start shows one interstitial and play resumes at timeScale 1.
            Assert.Equal(GameManager.AdsFirstRateFactor - 1, PlayerPrefs.GetInt("AdsCounter", -1));
            Assert.Empty(AdNetwork.Shown);

            PlayerPrefs.SetInt("AdsCounter", 0);
            PlayerPrefs.Save();
            Restart();
            StartScene();
            Click("start");
            Run(1f);
            Assert.Single(AdNetwork.Shown);
            Assert.True(Scene.Game.gameStarted);
            Assert.Equal(1f, Time.timeScale);

            PlayerPrefs.SetInt("AdsCounter", 0);
            PlayerPrefs.Save();
            Restart();
            // After a failed load nothing is shown; a manual LoadAd then shows the interstitial,
            // and the match runs at timeScale 1.
            AdNetwork.FailNextLoad("no fill");
            StartScene();
            Click("start");
            Run(2f);
            Assert.Empty(AdNetwork.Shown);
            Comp.MainGame.adsManager.GetAdMobProvider().LoadAd();
            Run(1f);
            Assert.Single(AdNetwork.Shown);
            Assert.True(Scene.Game.gameStarted);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TimePlayedEarnsAPointPerTimeEarn1Point()
        {
            StartScene();
            StartCalmMatch();
            // 5.5 seconds give 5 points, one per whole second.
            Run(5.5f);
            Assert.Equal(5, Points);
        }

        [Fact]
        public void BoatSailsIntoTheSafeZoneAndIsSaved()
        {
            StartScene();
            StartCalmMatch();
            // Steps one second at a time, at most 90, until a round is recorded; points minus 5
            // must equal the whole seconds played or one less.
            for (int i = 0; i < 90 && Scene.UI.roundsGame.text == "0"; i++) Run(1f);
            Assert.Equal("1", Scene.UI.roundsGame.text);
            float played = Scene.Game.TimePlayed();
            Assert.InRange(Points - 5, (int)played - 1, (int)played);
            Assert.Empty(World.Exceptions);
        }

        [Fact]
        public void MonstersSinkABoatAndTheMatchIsLost()
        {
            StartScene();
            Click("start");
            for (int i = 0; i < 300 && LastTrigger != "gameOver"; i++) Run(1f);
            Assert.Equal("gameOver", LastTrigger);
            Assert.True(Canvas.GetBool("tryAgain"));
            Assert.Contains(Log, line => line.Contains("HandleRewardBasedVideoLoaded"));
            float score = PlayerPrefs.GetFloat("LastScore", -1);
            Assert.True(score > 0);
            // A first loss stores the same value as LastScore and HighScore, and PrevScore as 0.
            Assert.Equal(score, PlayerPrefs.GetFloat("HighScore", -1));
            Assert.Equal(0f, PlayerPrefs.GetFloat("PrevScore", -1));
            Assert.Equal(score.ToString(), Scene.UI.score.text);
            Assert.Equal(Scene.Game.GetBoatsSaved().ToString(), Scene.UI.ships.text);
            Assert.Equal(Scene.Game.Ghosts.ToString(), Scene.UI.ghosts.text);
            Assert.False(Scene.Game.gameStarted);
        }

        [Fact]
        public void MonsterUnderTheBeamBurnsAndDiesAndRecoversOutOfIt()
        {
            StartScene();
            StartCalmMatch();
            GameObject monster = Scene.Enemies.GetEnemy();
            monster.transform.position = new Vector3(0, 0, 30);
            // Its own position as the only waypoint keeps the monster standing at (0, 0, 30).
            monster.GetComponent<MonsterController>().SetWaypoints(new[] { monster.transform });
            LifeComponent life = monster.GetComponentInChildren<LifeComponent>();
            Run(0.5f);
            int before = Points;

            // One second under the beam leaves health between 0.5 and 1.5; three seconds looking
            // away at (0, 10) bring it back to 2.
            Program.Look(0, 30);
            Run(1f);
            Assert.InRange(life.Health, 0.5f, 1.5f);
            Program.Look(0, 10);
            Run(3f);
            Assert.Equal(2f, life.Health);

            Program.Look(0, 30);
            Run(4f);
            Assert.Equal(1, Scene.Game.Ghosts + Scene.Game.Crows);
            // 1 + 3 + 4 = 8 seconds pass after before is read, so the points gain is scorePoints
            // plus 7 or 8 time points.
            Assert.InRange(Points - before - life.scorePoints, 7, 8);
            Assert.Empty(Scene.Enemies.activeEnemies);
            Assert.False(monster.activeSelf);
        }

        [Fact]
        public void ReefPullsABoatInAndWrecksIt()
        {
            StartScene();
            StartCalmMatch();
            Boat boat = WreckABoat();
            // Either health ran out or the boat was already deactivated; one more second removes
            // it from the active list.
            Assert.True(boat.Health <= 0 || !boat.gameObject.activeSelf);
            Assert.Equal("gameOver", LastTrigger);
            Run(1f);
            Assert.DoesNotContain(boat.gameObject, Scene.Boats.activeSmallBoats);
        }

        [Fact]
        public void RewardedAdContinuesTheMatchAndOneClosedEarlyStartsAfresh()
        {
            StartScene();
            StartCalmMatch();
            Run(6f);
            WreckABoat();
            // First retry: the rewarded ad continues with points kept, give or take one, and lifes
            // down to 2.
            int points = Points;
            Click("retry");
            Run(1f);
            Assert.True(Scene.Game.gameStarted);
            Assert.InRange(Points, points, points + 1);
            Assert.Equal("2", Scene.UI.lifesCount.text);

            Scene.Enemies.Reset();
            WreckABoat();
            // Second retry: the ad is closed early and the next load fails, so the match starts
            // again from 0 points.
            AdNetwork.CloseNextRewardedEarly();
            AdNetwork.FailNextLoad("no fill");
            Click("retry");
            Run(1f);
            Assert.True(Scene.Game.gameStarted);
            Assert.InRange(Points, 0, 1);

            Scene.Enemies.Reset();
            WreckABoat();
            // Third retry: after the failed load the match does not resume until a rewarded ad is
            // loaded by hand, then points are kept.
            points = Points;
            Click("retry");
            Run(2f);
            Assert.False(Scene.Game.gameStarted);
            Comp.MainGame.adsManager.GetAdMobProvider().LoadRewardedAd();
            Run(1f);
            Assert.True(Scene.Game.gameStarted);
            Assert.InRange(Points, points, points + 1);
        }

        [Fact]
        public void ClosingTheOffersSendsTheMatchLoadsAnAdAndGoesBackToTheMenu()
        {
            StartScene();
            StartCalmMatch();
            WreckABoat();
            Click("close");
            Run(0.1f);
            // A tenth of a second is enough for the Match event to be logged and an interstitial
            // loaded.
            Assert.Contains(Log, line => line.StartsWith("Analytics event Match:"));
            Assert.True(Comp.MainGame.adsManager.GetAdMobProvider().IsAdLoaded());
            Click("menu");
            Assert.Equal("mainMenu", LastTrigger);
        }

        [Fact]
        public void StartPlayVRCountsDownWithTimeStoppedThenEnablesXR()
        {
            StartScene();
            Click("startvr");
            // Time stops at once; XR is still off after 2 seconds and on by 6, when timeScale
            // returns to 1.
            Assert.Equal(0f, Time.timeScale);
            Run(2f);
            Assert.False(XRSettings.enabled);
            Assert.Equal(0f, Time.timeScale);
            Run(4f);
            Assert.True(XRSettings.enabled);
            Assert.Equal("cardboard", XRSettings.loadedDeviceName);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void QuittingSendsTheSessionAndTheFirstSessionOnlyOnce()
        {
            StartScene();
            StartCalmMatch();
            WreckABoat();
            Program.Run("quit");
            // Session carries the match count and total time; after Restart a second quit sends
            // Session only, so the first-session mark outlives the restart.
            Assert.Contains(Log, line => line.StartsWith("Analytics event Session:") && line.Contains("Matches=1") && line.Contains("TotalTime="));
            Assert.Contains(Log, line => line.StartsWith("Analytics event FirstSession:"));

            Restart();
            StartScene();
            Program.Run("quit");
            Assert.Contains(Log, line => line.StartsWith("Analytics event Session:"));
            Assert.DoesNotContain(Log, line => line.StartsWith("Analytics event FirstSession:"));
        }

        [Fact]
        public void LookingAtStartForItsGazeTimeStartsAMatch()
        {
            StartScene();
            // Start sits at (-12, -20); 2.2 seconds of gaze clicks it.
            Program.Look(-12, -20);
            Run(2.2f);
            Assert.True(Scene.Game.gameStarted);
        }

        [Fact]
        public void DraggingTurnsTheCameraOutsideTheForbiddenPitchBand()
        {
            StartScene();
            Program.Look(0, 20);
            Quaternion before = Scene.CameraObject.transform.rotation;
            // A 300-pixel horizontal drag turns the camera; then a press at the origin followed by
            // a jump to y = -1000 pushes the pitch toward its limit.
            Program.Drag(300, 0);
            Assert.NotEqual(before, Scene.CameraObject.transform.rotation);
            World.SetMousePosition(Vector3.zero);
            World.SetMouseButton(0, true);
            World.Step(Frame);
            World.SetMousePosition(new Vector3(0, -1000, 0));
            for (int i = 0; i < 30; i++)
            {
                World.Step(Frame);
                float pitch = Scene.CameraObject.transform.eulerAngles.x;
                // Euler x is reported in 0..360, so each of the 30 frames must stay out of the
                // band between 80° and 340°, that is -20°, with 0.01° of slack.
                Assert.False(pitch > 80.01f && pitch < 339.99f, pitch.ToString());
            }
        }

        [Fact]
        public void UnknownCommandsAnswerTheUsage()
        {
            StartScene();
            // Unknown words and wait with no duration return the usage text; wait with a duration
            // replies with a line starting points.
            Assert.Equal(Program.Usage, Program.Run("fly"));
            Assert.Equal(Program.Usage, Program.Run("wait"));
            Assert.StartsWith("points", Program.Run("wait 0.1"));
        }
    }
}
