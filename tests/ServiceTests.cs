/*
 * Tests services hung on MainGame: saving and loading game data through PlayerPrefs and files, the
 * serialization hooks of the language dictionary, the analytics manager's events, sessions and
 * transactions, and the AdMob and Vungle ad providers. Each test starts the game, reaches a
 * manager through Game or MainGame, drives it, and checks the log lines, notifications or data it
 * leaves behind. The ad providers run against the StandIn AdNetwork, which can make the next load
 * fail or the next rewarded view close early.
 */
using System.Collections.Generic;
using System.IO;
using Alrafen;
using Alrafen.Ads;
using Alrafen.Analytics;
using Alrafen.I18n;
using Data;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServiceTests : WorldTest
    {
        /// <summary>
        /// A bare CustomEvent subclass, so the test can register events of its own.
        /// </summary>
        class Probe : CustomEvent
        {
            public Probe(string name) : base(name) { }
        }

        [Fact]
        public void GameDataSurvivesARestartInPlayerPrefsAndInPlainAndCompressedFiles()
        {
            StartMainGame();
            DataManager data = Game.GetManager<DataManager>();
            data.GameData.LevelNumber = 5;
            // PlayerPrefs.Save flushes the data to the per-test prefs file, so it outlives the
            // Restart that clears the world.
            data.SaveGameData();
            PlayerPrefs.Save();
            Restart();
            StartMainGame();
            data = Game.GetManager<DataManager>();
            Assert.Equal(5, data.GameData.LevelNumber);

            // Each data form gets its own temp file, and the finally block deletes both whatever
            // the asserts do.
            string plain = Path.GetTempFileName(), packed = Path.GetTempFileName();
            try
            {
                data.SaveGameData(plain);
                // The packed copy is written through FileHelper with compression on; only its
                // first byte is checked, which tells it apart from the plain file.
                FileHelper.Save(data.GameData, packed, true);
                Assert.Equal(0x1f, File.ReadAllBytes(packed)[0]);
                // Loading into a fresh GameData shows that the level comes from the file and not
                // from the object left in memory.
                data.GameData = new GameData();
                data.LoadGameData(plain);
                Assert.Equal(5, data.GameData.LevelNumber);
                data.GameData = new GameData();
                data.LoadGameData(packed);
                Assert.Equal(5, data.GameData.LevelNumber);

                File.WriteAllText(plain, "not xml");
                data.LoadGameData(plain);
                // A file that does not parse leaves the data at level 1 rather than the 5 loaded
                // before.
                Assert.Equal(1, data.GameData.LevelNumber);
            }
            finally
            {
                File.Delete(plain);
                File.Delete(packed);
            }
        }

        [Fact]
        public void LanguageDictionaryKeepsEveryEntryThroughSerialization()
        {
            LanguageDictionary dictionary = new LanguageDictionary();
            // ulong.MaxValue has every bit set, so the test shows that keys come through
            // OnBeforeSerialize and OnAfterDeserialize whole, as does a hashed string key.
            dictionary.Dictionary[ulong.MaxValue] = "max";
            dictionary.Dictionary["hello".Hash()] = "hola";
            dictionary.OnBeforeSerialize();
            dictionary.OnAfterDeserialize();
            Assert.Equal("max", dictionary.Dictionary[ulong.MaxValue]);
            Assert.Equal("hola", dictionary.Dictionary["hello".Hash()]);

            // LanguageLong converts to and from ulong and keeps the largest value through the same
            // hooks.
            LanguageLong big = ulong.MaxValue;
            big.OnBeforeSerialize();
            big.OnAfterDeserialize();
            Assert.Equal(ulong.MaxValue, (ulong)big);
        }

        [Fact]
        public void ReadyEventsGoOutAtTheNextFixedStepAndSessionsEndOnPauseAndQuit()
        {
            StartMainGame();
            AnalyticsManager analytics = Game.GetManager<AnalyticsManager>();
            Probe ready = (Probe)analytics.RegisterEvent(new Probe("Probe"));
            // An event with an empty name is registered but never sent.
            Probe nameless = (Probe)analytics.RegisterEvent(new Probe(""));
            ready.SetProperty("a", 1);
            ready.DataReady = true;
            nameless.DataReady = true;
            // The step covers a fixed update, where ready events are logged as the name followed
            // by property=value pairs.
            World.Step(Frame);
            Assert.Contains("Analytics event Probe: a=1", Log);
            // Sending an event clears its ready flag and its properties, while the nameless event
            // stays ready.
            Assert.False(ready.DataReady);
            Assert.Null(ready.GetProperty("a"));
            Assert.True(nameless.DataReady);

            List<string> sessions = new List<string>();
            Notifications<string>.AddListener("SessionEnded", sessions.Add);
            // Pausing ends one session and quitting ends another, giving two SessionEnded
            // notifications.
            World.Pause(true);
            World.Pause(false);
            Application.Quit();
            Assert.Equal(2, sessions.Count);

            // The last two arguments are empty strings; the log shows the item, the amount and the
            // currency.
            analytics.Transaction("coins", 0.99m, "EUR", "", "");
            Assert.Contains("Analytics transaction coins: 0.99 EUR", Log);
        }

        [Fact]
        public void AdMobAdsReportCompletionRewardAndFailure()
        {
            StartMainGame();
            AdMobProvider admob = Comp.MainGame.adsManager.GetAdMobProvider();
            List<string> heard = new List<string>();
            Notifications<bool>.AddListener(AdsManager.Event_AdCompleted, done => heard.Add("ad " + done));
            Notifications<bool>.AddListener(AdsManager.Event_RewardedAdCompleted, done => heard.Add("rewarded " + done));
            Notifications.AddListener(AdsManager.Event_FailedAdLoad, () => heard.Add("failed"));

            // Each step lets the provider deliver its results; the expected order is a completed
            // ad, a watched rewarded ad, a rewarded ad closed early, and then a failed load.
            Comp.MainGame.adsManager.PlayAdProbArray(new float[] { 2 });
            World.Step(Frame);
            admob.LoadRewardedAd();
            admob.PlayRewardedAd();
            World.Step(Frame);
            admob.LoadRewardedAd();
            // The next rewarded view closes early and is reported as a rewarded ad that did not
            // complete.
            AdNetwork.CloseNextRewardedEarly();
            admob.PlayRewardedAd();
            World.Step(Frame);
            // The next load fails, so a failed-load notification goes out and no ad is loaded.
            AdNetwork.FailNextLoad("no fill");
            admob.LoadAd();
            World.Step(Frame);
            Assert.Equal(new[] { "ad True", "rewarded True", "rewarded False", "failed" }, heard);
            Assert.False(admob.IsAdLoaded());
            // The parameterless notification table is not cleared between tests, so this listener
            // is removed by hand.
            Notifications.RemoveAllListeners(AdsManager.Event_FailedAdLoad);
        }

        [Fact]
        public void VunglePreloadsItsRewardedPlacementAndReportsFinishedViews()
        {
            StartMainGame();
            VungleProvider vungle = Game.AddManager<VungleProvider>();
            // The config names an "inter" placement and a "reward" placement; only the rewarded
            // one gets loaded, and only after a frame has passed.
            vungle.InitVungleManager(new VungleProvider.VungleConfig(null, "app", null, 1, "inter", "reward"));
            List<string> heard = new List<string>();
            Notifications<bool>.AddListener(AdsManager.Event_AdCompleted, done => heard.Add("ad " + done));
            Notifications<bool>.AddListener(AdsManager.Event_RewardedAdCompleted, done => heard.Add("rewarded " + done));
            Assert.False(vungle.IsRewardedAdLoaded());
            World.Step(Frame);
            Assert.True(vungle.IsRewardedAdLoaded());
            Assert.False(vungle.IsAdLoaded());

            // The rewarded view reports first, and LoadAd followed at once by PlayAd, with no
            // frame between, still reports a completed ad.
            vungle.PlayRewardedAd();
            vungle.LoadAd();
            vungle.PlayAd();
            Assert.Equal(new[] { "rewarded True", "ad True" }, heard);
        }
    }
}
