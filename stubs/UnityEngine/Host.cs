// Stand-in for the engine's player loop (UnityEngine): the host side that runs frames, messages, coroutines, timers, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Unscaled length of one frame, in seconds.</summary>
        public static float frameDeltaTime = 1f / 60f;
        /// <summary>Exceptions thrown by messages, coroutines and invokes (logged and swallowed, as the engine does).</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        internal static event Action<float> PhysicsStep;
        internal static event Action AfterUpdate, AfterLateUpdate, OnReset;

        internal static readonly List<GameObject> objects = new List<GameObject>(), prefabs = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<(AsyncOperation op, string name, LoadSceneMode mode, int frame)> loads = new List<(AsyncOperation, string, LoadSceneMode, int)>();
        internal static Scene activeScene = new Scene("");
        static int stamp;
        static double fixedAccum;

        internal class Inv { public MonoBehaviour b; public string name; public float at, rate; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Turns a built hierarchy into an asset: no messages, not found in the scene; Instantiate copies it.
        /// Build it under an inactive root to keep Awake/OnEnable from running; the root's activeSelf becomes `active`.</summary>
        public static void MakePrefab(GameObject go, bool active = true)
        {
            go.transform.Link(null);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isPrefab = true;
                objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            go.activeSelf = active;
            prefabs.Add(go);
        }

        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / frameDeltaTime - 1e-4)); }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

        static void Frame()
        {
            Time.frameCount++;
            stamp = 2 * Time.frameCount;
            Time.unscaledDeltaTime = frameDeltaTime;
            Time.unscaledTime += frameDeltaTime;
            Time._dt = frameDeltaTime * Time.timeScale;
            Time._time += Time._dt;
            Starts();
            fixedAccum += Time._dt;
            // No cap like Unity's Time.maximumDeltaTime limits this loop, so a long frame or a
            // large timeScale runs every fixed step it has accumulated.
            while (fixedAccum >= Time.fixedDeltaTime - 1e-5)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time._fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    Each("FixedUpdate");
                    PhysicsStep?.Invoke(Time.fixedDeltaTime);
                }
                finally { Time.inFixed = false; }
                Starts();
            }
            Each("Update");
            foreach (Inv i in invokes.ToArray())
            {
                if (!i.b) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
                Call(i.b, i.name);
            }
            StepRoutines(false);
            AfterUpdate?.Invoke();
            Each("LateUpdate");
            AfterLateUpdate?.Invoke();
            stamp++;
            StepRoutines(true);
            for (int k = 0; k < destroyQueue.Count; k++)
                if (destroyQueue[k].at <= Time.time) { Object o = destroyQueue[k].obj; destroyQueue.RemoveAt(k--); DoDestroy(o); }
            foreach (var l in loads.ToArray())
                if (l.frame < Time.frameCount) { loads.Remove(l); LoadNow(l.op, l.name, l.mode); }
        }

        static void Starts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, message);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name, hasArg), out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && best == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != name || n > (hasArg ? 1 : 0)) continue;
                    if (best == null || n == 1) best = m;
                }
            return methods[(type, name, hasArg)] = best;
        }

        /// <summary>Calls a message on a behaviour if it has it; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(b.GetType(), name, hasArg);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
            foreach (Transform ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf && go.activeInHierarchy) Activate(ch.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled) Call(mb, "OnDisable");
                    StopRoutines(r => r.owner == mb);
                }
            foreach (Transform ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        // ---- destroy ----
        internal static void DoDestroy(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform ch in go.transform.children.ToArray()) DoDestroy(ch.gameObject);
                foreach (Component c in go.components.ToArray()) Kill(c, active);
                go.transform.Link(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the Transform component is not permitted."); return; }
                Kill(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                {
                    if (active && mb.enabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                StopRoutines(r => r.owner == mb);
                invokes.RemoveAll(i => i.b == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = e, method = method };
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopRoutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in routines.ToArray()) if (match(c)) { c.done = true; routines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            c.stamp = stamp;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { Report(ex); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                routines.Remove(c);
                foreach (Coroutine k in routines.ToArray()) if (k.wait == c && !k.done) Step(k);
                return;
            }
            object y = c.routine.Current;
            if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) y = StartRoutine(c.owner, e, null);
            c.wait = y;
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || c.stamp >= stamp) continue;
                object y = c.wait;
                bool ready = y is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (y is WaitForSeconds ? Time.time >= c.until
                    : y is Coroutine k ? k.done
                    : y is CustomYieldInstruction cy ? !cy.keepWaiting
                    : y is AsyncOperation a ? a.isDone : true);
                if (ready) Step(c);
            }
        }

        // ---- scenes ----
        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            loads.Add((op, name, mode, Time.frameCount));
            return op;
        }

        static void LoadNow(AsyncOperation op, string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.dontDestroy) DoDestroy(go);
                activeScene = new Scene(name);
            }
            scenes[name]();
            op.isDone = true;
            SceneManager.RaiseLoaded(new Scene(name), mode);
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run) and prefab, and resets time, scenes and pending work.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DoDestroy(go);
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (GameObject p in prefabs)
                foreach (Transform t in p.GetComponentsInChildren<Transform>(true))
                    foreach (Component c in t.gameObject.components) c.destroyed = t.gameObject.destroyed = true;
            objects.Clear();
            prefabs.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            routines.Clear();
            scenes.Clear();
            loads.Clear();
            errors.Clear();
            activeScene = new Scene("");
            SceneManager.ClearLoaded();
            frameDeltaTime = 1f / 60f;
            fixedAccum = 0;
            stamp = 0;
            Time.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
            OnReset?.Invoke();
        }
    }
}
