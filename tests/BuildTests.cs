/*
 * Boots the main game in the test world and checks what it leaves behind: the managers it
 * registers, the level variable and notification after a scene load, and the unregistering once
 * its object is destroyed.
 */
using Alrafen;
using Alrafen.Ads;
using Alrafen.Analytics;
using Alrafen.I18n;
using Alrafen.Sound;
using Data;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BuildTests : WorldTest
    {
        [Fact]
        public void MainGameMakesItsManagersRecordsTheLevelAndRemovesThemOnDestroy()
        {
            // Starts at -1 so the check against 0 proves the listener ran.
            int heard = -1;
            Notifications<int>.AddListener("OnLevelLoaded", level => heard = level);
            Comp.MainGame game = StartMainGame();

            Assert.NotNull(Game.GetManager<SoundManager>());
            Assert.NotNull(Game.GetManager<AnalyticsManager>());
            Assert.NotNull(Game.GetManager<AdsManager>().GetAdMobProvider());
            Assert.NotNull(Game.GetManager<DataManager>());
            Assert.NotNull(Game.GetManager<LocalizationManager>());
            Assert.IsType<AI.AIManager>(Game.GetManager<BehaviourTreeManager>());
            Assert.Same(Game.GetManager<SoundManager>(), Game.AddManager<SoundManager>());

            SceneManager.LoadScene(0);
            Assert.Equal("0", Game.Blackboard.GetVariable<string>("loadedlevel", true));
            Assert.Equal(0, heard);

            Object.Destroy(game.gameObject);
            // Destroy takes effect at the end of the frame, so a step must pass before the
            // teardown checks.
            World.Step(Frame);
            Assert.Contains("DataManager::DeInitialize()", Log);
            Assert.Null(Game.GetManager<LocalizationManager>());
            Assert.Null(Game.GetManager<AI.AIManager>());
            Assert.Empty(World.Exceptions);
        }
    }
}
