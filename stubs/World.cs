// The host's controls of the engine stand-in (not an engine name): it runs the player loop as the
// engine does (Awake, OnEnable, Start, FixedUpdate with the trigger and collision messages, Update,
// Invoke and coroutines, LateUpdate, OnGUI, WaitForEndOfFrame, destroys), runs frames for a span of
// time, sets the input, and clears the world between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class World
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        internal static int suspendLifecycle;
        static bool inEndOfFrame;

        /// <summary>Where the engine's log lines go; the console by default.</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>Exceptions that scripts threw inside messages and coroutines, as the engine logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static int FrameCount { get; private set; }
        public static bool HasQuit { get; internal set; }

        /// <summary>Runs one frame of the given length in unscaled seconds.</summary>
        public static void Step(float seconds)
        {
            FrameCount++;
            Time.BeginFrame(seconds);
            Input.BeginFrame();
            RunNextFrameActions();
            CallStarts();
            // Runs as many fixed steps as the frame's time needs, without the
            // Time.maximumDeltaTime cap Unity puts on catching up.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.inFixedStep = true;
                Time.fixedTime += Time.fixedDeltaTime;
                ForEachBehaviour(b => Send(b, "FixedUpdate"));
                Physics.Simulate();
                Time.inFixedStep = false;
            }
            CallStarts();
            ForEachBehaviour(b => Send(b, "Update"));
            RunInvokes();
            ResumeCoroutines(false);
            ForEachBehaviour(b => Send(b, "LateUpdate"));
            // OnGUI is sent once per frame; Unity calls it once for each GUI event, at least for a
            // layout and a repaint.
            ForEachBehaviour(b => Send(b, "OnGUI"));
            inEndOfFrame = true;
            ResumeCoroutines(true);
            inEndOfFrame = false;
            ProcessDestroys();
        }

        /// <summary>Runs equal frames of about frameSeconds each that together span the given unscaled time.</summary>
        public static void Run(float seconds, float frameSeconds = 1f / 30f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameSeconds));
            for (int i = 0; i < frames && !HasQuit; i++) Step(seconds / frames);
        }

        /// <summary>Empties the world: objects, coroutines, time, input, PlayerPrefs and settings.</summary>
        public static void Clear()
        {
            End();
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); nextFrame.Clear();
            Exceptions.Clear();
            Physics.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            AdNetwork.Reset();
            FrameCount = 0;
            HasQuit = false;
        }

        /// <summary>Destroys every object and stops the frames, as a quit does.</summary>
        internal static void End()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.destroyed) DestroyNow(go);
            HasQuit = true;
        }

        /// <summary>Calls the action at the start of the next frame.</summary>
        public static void AtNextFrame(Action action) { nextFrame.Add(action); }

        static void RunNextFrameActions()
        {
            Action[] actions = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in actions) Guard(a);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Log("Exception: " + e);
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy) action(b);
        }

        static void CallStarts()
        {
            ForEachBehaviour(b =>
            {
                if (b.started) return;
                b.started = true;
                Send(b, "Start");
            });
        }

        internal static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            string key = type.FullName + ":" + message;
            if (messageCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == message && m.GetParameters().Length == argCount) { found = m; break; }
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        /// <summary>Sends a message to one behaviour, private methods included.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = FindMessage(c.GetType(), message, args.Length);
            if (m == null) return;
            Guard(() => m.Invoke(c, args));
        }

        /// <summary>Sends a message to every enabled behaviour of an active object.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                if (b.enabled && b.awoken) Send(b, message, args);
        }

        internal static void SendToAll(string message, params object[] args)
        {
            ForEachBehaviour(b => Send(b, message, args));
        }

        internal static void Wake(Component c)
        {
            if (suspendLifecycle > 0 || !(c is Behaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (suspendLifecycle > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (active)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Send(b, "OnEnable");
                }
                else if (b.awoken && b.enabled)
                {
                    Send(b, "OnDisable");
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            if (!owner.gameObject.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            co.endOfFrame = false;
            co.resumeAt = 0;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine other) { if (other.done) continue; co.waitingFor = other; }
                else if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                co.readyFrame = (y is WaitForEndOfFrame && !inEndOfFrame) ? FrameCount : FrameCount + 1;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (co.endOfFrame != endOfFrame || FrameCount < co.readyFrame || Time.time < co.resumeAt - 1e-6f) continue;
                if (co.waitingFor != null && !co.waitingFor.done) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                MethodInfo m = FindMessage(i.owner.GetType(), i.method, 0);
                if (m == null) Log("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Guard(() => m.Invoke(i.owner, null));
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time + 1e-6f);
                if (due.Count == 0) return;
                foreach (KeyValuePair<Object, float> p in due) pendingDestroys.Remove(p);
                foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                go.transform.Detach();
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb); }
        }

        // The host's input: what the keyboard, mouse, touch screen and controllers hold now.
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }
        public static void SetMousePosition(Vector3 position) { Input.mousePositionValue = position; }
        public static void SetButton(string name, bool down) { Input.SetButton(name, down); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
        public static void SetSecondaryTouches(params Touch[] touches) { AndroidInput.touches = touches; }

        /// <summary>Sends OnApplicationPause to every behaviour, as a mobile system does.</summary>
        public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

        /// <summary>Where PlayerPrefs keeps its file.</summary>
        public static string PlayerPrefsPath { get { return PlayerPrefs.path; } set { PlayerPrefs.path = value; PlayerPrefs.Reset(); } }
    }
}
