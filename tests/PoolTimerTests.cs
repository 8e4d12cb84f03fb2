/*
 * Tests the object pool and the timer manager. Init fills the pool from inactive prefabs; the pool
 * then hands out objects until its fixed size is used and takes released ones back, and a weighted
 * constructor chooses among several prefabs. Timers are added to the TimerManager of a started
 * MainGame and run as the world steps, either notifying by name or calling a callback, in scaled
 * or unscaled time.
 */
using Alrafen;
using Alrafen.Timer;
using Alrafen.Utils;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PoolTimerTests : WorldTest
    {
        /// <summary>
        /// An inactive prefab keeps its clones inactive until the pool hands them out.
        /// </summary>
        static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab;
        }

        [Fact]
        public void PoolHandsOutItsSizeThenNullAndTakesBackReleasedObjects()
        {
            PoolObjects<GameObject> pool = new PoolObjects<GameObject>(2, Prefab("Boat"), false);
            pool.Init();
            GameObject first = pool.GetObject(true);
            GameObject second = pool.GetObject();
            Assert.True(first.activeSelf && second.activeSelf);
            // The pool does not grow: with size 2, the third request gets null.
            Assert.Null(pool.GetObject());

            pool.ReleaseObject(first);
            Assert.False(first.activeSelf);
            // A released object is deactivated and handed out again, and passing false leaves it
            // inactive.
            Assert.Same(first, pool.GetObject(false));
            Assert.False(first.activeSelf);
        }

        [Fact]
        public void PrefabOfWeightZeroIsNeverMade()
        {
            // Weights 0 and 3 leave the second prefab as the only choice, so every one of the 20
            // clones is a Ghost.
            PoolObjects<GameObject> pool = new PoolObjects<GameObject>(20, new[] { Prefab("Crow"), Prefab("Ghost") }, new float[] { 0, 3 });
            pool.Init();
            // The loop ends at the first null, that is, once the pool's 20 objects are taken.
            for (GameObject go = pool.GetObject(false); go != null; go = pool.GetObject(false))
                Assert.Equal("Ghost(Clone)", go.name);
        }

        [Fact]
        public void TimerNotifiesAfterDelayAndTimeRepeatsAndIsRemoved()
        {
            StartMainGame();
            int heard = 0;
            Notifications.AddListener("PoolTimerTests.Tick", () => heard++);
            // Read as a 1 s delay, a 0.5 s interval and two repeats, the ticks fall at 1.5, 2.0
            // and 2.5 s: none by 1.4 s, one by 1.6 s and three by 3.8 s.
            Timer timer = new Timer(1f, 0.5f, 2, true, true, "PoolTimerTests.Tick");
            Game.GetManager<TimerManager>().AddTimer(timer);

            Run(1.4f);
            Assert.Equal(0, heard);
            Run(0.2f);
            Assert.Equal(1, heard);
            Run(2.2f);
            Assert.Equal(3, heard);
            Assert.False(timer.Enabled);

            // A finished timer has left the manager, so enabling it again does not make it tick.
            timer.Enabled = true;
            Run(2f);
            Assert.Equal(3, heard);
        }

        [Fact]
        public void CallbackTimerCallsItsCallbackAndOnlyUnscaledTimersRunWhileTimeStops()
        {
            StartMainGame();
            int scaled = 0, unscaled = 0, notified = 0;
            Notifications.AddListener("OnTimerTimeOut", () => notified++);
            TimerManager timers = Game.GetManager<TimerManager>();
            int removed = 0;
            Timer selfRemoving = null;
            // The callback removes its own timer while the manager is running it; the empty
            // exception list, and removed staying at 1 despite three repeats, show that this
            // works.
            selfRemoving = new Timer(0.5f, 0, 3, true, true, () => { removed++; timers.RemoveTimer(selfRemoving); });
            timers.AddTimer(selfRemoving);
            timers.AddTimer(new Timer(0.5f, 0, 0, true, true, () => scaled++));
            Timer unscaledTimer = new Timer(0.5f, 0, 0, true, true, () => unscaled++, true);
            timers.AddTimer(unscaledTimer);

            // With the time scale at 0, only the timer built with its last argument true advances,
            // and it fires once in 1 s.
            Time.timeScale = 0;
            Run(1f);
            Assert.Equal(0, scaled);
            Assert.Equal(1, unscaled);
            Time.timeScale = 1;
            Run(1f);
            Assert.Equal(1, scaled);
            Assert.Equal(1, removed);
            Assert.Empty(World.Exceptions);
            // Callback timers send no OnTimerTimeOut notification.
            Assert.Equal(0, notified);

            // A used timer is reset, enabled and added again, and it runs once more.
            unscaledTimer.Reset();
            unscaledTimer.Enabled = true;
            timers.AddTimer(unscaledTimer);
            Time.timeScale = 0;
            Run(1f);
            Assert.Equal(2, unscaled);
            // The parameterless notification table is not cleared between tests, so this listener
            // is removed here.
            Notifications.RemoveAllListeners("OnTimerTimeOut");
        }
    }
}
