using System;
using System.Collections.Generic;
using System.IO;
using Alrafen;
using Comp;
using StandIn;
using UnityEngine;

namespace Tests
{
    /// <summary>A game with no managers of its own, for a manager tested alone.</summary>
    public class BareGame : Game
    {
        protected override void Initialize() { }
        protected override void DeInitialize() { }
    }

    /// <summary>Each test starts on an empty world with its own PlayerPrefs file, and records the engine's log.</summary>
    public abstract class WorldTest : IDisposable
    {
        protected const float Frame = 1f / 30f;
        protected readonly List<string> Log = new List<string>();
        readonly string prefs = Path.Combine(Path.GetTempPath(), "alrafen-test-" + Guid.NewGuid().ToString("N") + ".txt");

        protected WorldTest()
        {
            Restart();
            World.PlayerPrefsPath = prefs;
            UnityEngine.Random.InitState(7);
        }

        /// <summary>Ends the world as a quit does and clears what the game left in the static notification tables.</summary>
        protected void Restart()
        {
            World.Clear();
            Log.Clear();
            World.Log = Log.Add;
            Notifications<bool>.Clear();
            Notifications<int>.Clear();
            Notifications<string>.Clear();
        }

        public void Dispose()
        {
            World.Clear();
            World.Log = Console.WriteLine;
            File.Delete(prefs);
        }

        /// <summary>A GameObject with MainGame, run for one frame, as the game starts.</summary>
        protected static MainGame StartMainGame()
        {
            MainGame game = new GameObject("Game").AddComponent<MainGame>();
            World.Step(Frame);
            return game;
        }

        /// <summary>The game's scene as play/ builds it, run for one frame.</summary>
        protected static void StartScene()
        {
            Play.Scene.Build();
            World.Step(Frame);
        }

        protected static void Run(float seconds) { World.Run(seconds, Frame); }

        protected static AudioClipWrapper Clip(string name, float seconds, bool loop = false)
        {
            AudioClipWrapper clip = ScriptableObject.CreateInstance<AudioClipWrapper>();
            clip.audio = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
            clip.loop = loop;
            return clip;
        }
    }
}
