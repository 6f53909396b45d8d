// Stand-in for the Unity player around the scripts (a stand-in-only API): resets the world, registers and boots scenes,
// makes prefab templates, builds objects with their Awake deferred, and drives the player loop frame by frame on
// simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Every frame advances time by this fixed step, whereas a Unity player's frame time
        /// follows the wall clock.
        /// </summary>
        public static float FrameStep { get; } = 1f / 60f;
        public static bool HasQuit { get; private set; }
        public static event Action TweenUpdate, Resetting;

        internal static readonly List<GameObject> objects = new List<GameObject>(), deferred = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int deferDepth;
        internal static string pendingScene;
        static readonly List<Component> starts = new List<Component>(), updates = new List<Component>(),
            fixeds = new List<Component>(), lates = new List<Component>();
        static List<Action> scheduled = new List<Action>(), running = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static double fixedAccum;
        static bool anyDestroyed, quitting;

        public static void Reset(string dataPath, int screenWidth = 1080, int screenHeight = 1920, float dpi = 400)
        {
            try { Resetting?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            Application.ClearHandlers();
            SceneManager.ClearHandlers();
            deferDepth = 0;
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyGo(go);
            ProcessDestroys();
            foreach (var l in new IList[] { objects, deferred, destroyQueue, coroutines, starts, updates, fixeds, lates, scheduled }) l.Clear();
            pendingScene = null; HasQuit = quitting = false; fixedAccum = 0;
            SceneManager.active = default;
            Time.Reset();
            Application.persistentDataPath = dataPath;
            Screen.width = screenWidth; Screen.height = screenHeight; Screen.dpi = dpi;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads the scene now: builds it, wakes it, makes it active and raises sceneLoaded.</summary>
        public static void Boot(string sceneName) => LoadNow(sceneName);

        /// <summary>A template root outside every scene: never awoken or updated, not found by the Find calls.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name) { templateRoot = true };

        /// <summary>Runs the action with Awake/OnEnable deferred, then wakes every object it created.</summary>
        public static void Build(Action a)
        {
            deferDepth++;
            try { a(); }
            finally { if (--deferDepth == 0) WakeDeferred(); }
        }

        public static void Schedule(Action a) => scheduled.Add(a);

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameStep - 1e-4); n > 0 && !HasQuit; n--) Frame();
        }

        /// <summary>
        /// Only OnApplicationPause(true) and OnApplicationQuit are sent, and no objects are torn
        /// down, so OnDisable and OnDestroy don't follow as they do when a Unity player quits.
        /// </summary>
        public static void Quit()
        {
            if (quitting) return;
            quitting = true;
            var live = LiveComponents();
            foreach (var c in live) Call(c, Msgs.Of(c.GetType()).OnApplicationPause, true);
            foreach (var c in live) Call(c, Msgs.Of(c.GetType()).OnApplicationQuit);
            HasQuit = true;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            if (HasQuit) return;
            (running, scheduled) = (scheduled, running);
            foreach (var a in running) Safe(a, null);
            running.Clear();
            Input.BeginFrame();
            Time.frameCount++;
            // Both delta times come from the fixed step alone, never from elapsed real time as
            // Unity's Time.deltaTime and unscaledDeltaTime do.
            Time.unscaledDelta = FrameStep;
            Time.scaledDelta = FrameStep * Time.timeScale;
            Time.unscaledTime += FrameStep;
            Time.scaledTime += Time.scaledDelta;
            RunStarts();
            float fdt = Time.fixedDeltaTime;
            fixedAccum += Time.scaledDelta;
            while (fdt > 0 && fixedAccum >= fdt - 1e-6)
            {
                fixedAccum -= fdt;
                Time.inFixedStep = true;
                try { Tick(fixeds, c => c.fix); Safe(() => Physics.Simulate(fdt), null); }
                finally { Time.inFixedStep = false; }
            }
            Tick(updates, c => c.upd);
            for (int i = 0, n = coroutines.Count; i < n; i++)
            {
                var co = coroutines[i];
                if (co.owner.destroyed) co.Finish(); else co.Tick();
            }
            coroutines.RemoveAll(co => co.done);
            if (TweenUpdate != null) Safe(TweenUpdate, null);
            Tick(lates, c => c.late);
            ProcessDestroys();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
        }

        // ---- lifecycle ----

        /// <summary>Brings a component's messages in line with its state: Awake once its object is active in the
        /// hierarchy (and not a template or still being built), then OnEnable/OnDisable as it turns on or off.</summary>
        internal static void Sync(Component c)
        {
            var go = c.go;
            if (c.destroyed || go.asleep || go.isTemplate) return;
            bool gone = c.dead || go.dead;
            var m = Msgs.Of(c.GetType());
            if (!c.awoken)
            {
                if (!go.activeH || gone) return;
                c.awoken = true;
                if (m.loop)
                {
                    starts.Add(c);
                    if ((c.upd = m.Delegate(m.Update, c)) != null) updates.Add(c);
                    if ((c.fix = m.Delegate(m.FixedUpdate, c)) != null) fixeds.Add(c);
                    if ((c.late = m.Delegate(m.LateUpdate, c)) != null) lates.Add(c);
                }
                Call(c, m.Awake);
                if (c.destroyed) return;
                gone = c.dead || go.dead;
            }
            if ((gone || !go.activeH) && c is MonoBehaviour mb && mb.routines.Count > 0) mb.StopAllCoroutines();
            bool want = go.activeH && c.isEnabled && !gone;
            if (want == c.on) return;
            c.on = want;
            Call(c, want ? m.OnEnable : m.OnDisable);
        }

        static void WakeDeferred()
        {
            while (deferred.Count > 0)
            {
                var batch = deferred.ToArray();
                deferred.Clear();
                foreach (var go in batch) go.asleep = false;
                foreach (var go in batch) if (!go.destroyed) foreach (var c in go.components.ToArray()) Sync(c);
            }
        }

        static void RunStarts()
        {
            for (int i = 0; i < starts.Count;)
            {
                var c = starts[i];
                if (c.destroyed) { starts.RemoveAt(i); continue; }
                if (!c.on) { i++; continue; }
                starts.RemoveAt(i);
                c.started = true;
                Call(c, Msgs.Of(c.GetType()).Start);
            }
        }

        static void Tick(List<Component> list, Func<Component, Action> pick)
        {
            for (int i = 0, n = list.Count; i < n; i++)
            {
                var c = list[i];
                if (!c.on || !c.started || c.destroyed) continue;
                try { pick(c)(); } catch (Exception e) { Debug.LogException(e, c); }
            }
        }

        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch)
                {
                    if (o is GameObject g) DestroyGo(g);
                    else if (o is Component c) DestroyComponent(c);
                    else o.destroyed = true;
                }
            }
            if (!anyDestroyed) return;
            anyDestroyed = false;
            objects.RemoveAll(g => g.destroyed);
            foreach (var l in new[] { starts, updates, fixeds, lates }) l.RemoveAll(c => c.destroyed);
        }

        static void DestroyGo(GameObject g)
        {
            if (g.destroyed) return;
            var all = new List<GameObject>();
            Collect(g.transform, all);
            foreach (var x in all) x.dead = true;
            foreach (var x in all) foreach (var c in x.components.ToArray()) Sync(c);
            foreach (var x in all) foreach (var c in x.components.ToArray()) if (c.awoken && !c.destroyed) Call(c, Msgs.Of(c.GetType()).OnDestroy);
            g.transform.Detach();
            foreach (var x in all) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
            anyDestroyed = true;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (var ch in t.children) Collect(ch, all);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            c.dead = true;
            Sync(c);
            if (c.awoken) Call(c, Msgs.Of(c.GetType()).OnDestroy);
            c.destroyed = true;
            c.go.components.Remove(c);
            anyDestroyed = true;
        }

        static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep && !go.templateRoot) DestroyGo(go);
            ProcessDestroys();
            var scene = new Scene(name);
            SceneManager.active = scene;
            Safe(() => Build(build), null);
            Safe(() => SceneManager.RaiseLoaded(scene), null);
        }

        static List<Component> LiveComponents()
        {
            var l = new List<Component>();
            foreach (var go in objects) if (!go.destroyed) foreach (var c in go.components) if (c.awoken && !c.destroyed) l.Add(c);
            return l;
        }

        static void Safe(Action a, Object context)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e, context); }
        }

        static void Call(Component c, MethodInfo mi, object arg = null)
        {
            if (mi == null) return;
            try
            {
                var r = mi.Invoke(c, arg == null ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e, c); }
        }

        /// <summary>The message methods of a component type, found by name on it and its bases, any visibility.</summary>
        sealed class Msgs
        {
            static readonly Dictionary<Type, Msgs> cache = new Dictionary<Type, Msgs>();
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause;
            public bool loop;

            public static Msgs Of(Type t)
            {
                if (cache.TryGetValue(t, out var m)) return m;
                m = new Msgs
                {
                    Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                    FixedUpdate = Find(t, "FixedUpdate"), LateUpdate = Find(t, "LateUpdate"), OnDisable = Find(t, "OnDisable"),
                    OnDestroy = Find(t, "OnDestroy"), OnApplicationQuit = Find(t, "OnApplicationQuit"),
                    OnApplicationPause = Find(t, "OnApplicationPause", typeof(bool)),
                };
                m.loop = m.Start != null || m.Update != null || m.FixedUpdate != null || m.LateUpdate != null;
                return cache[t] = m;
            }

            static MethodInfo Find(Type t, string name, params Type[] args)
            {
                for (; t != null && t != typeof(Component); t = t.BaseType)
                {
                    var mi = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
                    if (mi != null) return mi;
                }
                return null;
            }

            public Action Delegate(MethodInfo mi, Component c) =>
                mi == null || mi.ReturnType != typeof(void) ? null : (Action)mi.CreateDelegate(typeof(Action), c);
        }
    }
}
