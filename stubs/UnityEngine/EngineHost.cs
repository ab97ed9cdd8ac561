// Stand-in for the Unity player loop: the host (the start example or a test) boots it, registers scenes,
// and steps frames. Each frame: Start for new behaviours, Update, due Invokes, coroutines, LateUpdate,
// end-of-frame coroutines, then the destroys of the frame take effect. Time and Input follow the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Queue<(SendOrPostCallback cb, object state)> posted = new Queue<(SendOrPostCallback, object)>();
        static int deferDepth;
        static bool booted;
        internal static bool Building => deferDepth > 0;
        internal static Scene activeScene = new Scene(-1, "Host");
        internal static readonly Scene keptScene = new Scene(-2, "DontDestroyOnLoad");
        internal static AsyncOperation pendingLoad;
        internal static int pendingLoadIndex;

        /// <summary>Exceptions the engine caught and logged (from messages, coroutines and callbacks).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool IsQuitting { get; internal set; }

        /// <summary>Once per run: the main-thread context and the RuntimeInitializeOnLoadMethod(BeforeSceneLoad) methods.</summary>
        public static void Boot(params Assembly[] assemblies)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            if (booted) return;
            booted = true;
            foreach (var m in assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                // Only BeforeSceneLoad methods run; Unity runs the other load types too, among
                // them AfterSceneLoad, the attribute's default.
                if (a != null && a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad) m.Invoke(null, null);
            }
        }

        internal static readonly SynchronizationContext Context = new MainThreadContext();
        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { lock (posted) posted.Enqueue((d, state)); }
            /// <summary>
            /// Runs the callback at once on the calling thread; Unity's context does so only on the
            /// main thread, and from other threads it queues the callback and waits.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        /// <summary>Loads a registered scene at once: its objects exist first, its SceneContext installs and
        /// injects, then Awake/OnEnable run; Start comes with the next frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            var (name, build) = scenes[buildIndex];
            foreach (var g in objects.Where(g => g.transform.parent == null && g.ownerScene.handle != keptScene.handle).ToList()) DestroyNow(g);
            activeScene = new Scene(buildIndex, name);
            var roots = new List<GameObject>();
            using (Defer())
            {
                int before = objects.Count;
                build();
                roots.AddRange(objects.Skip(before).Where(g => g.transform.parent == null && g.ownerScene.handle == activeScene.handle));
            }
            foreach (var ctx in roots.SelectMany(r => r.GetComponentsInChildren<Zenject.SceneContext>(true))) ctx.Run();
            foreach (var r in roots) RefreshActivation(r);
        }

        /// <summary>Builds objects the way a scene holds them: no message is sent until the block ends.</summary>
        public static IDisposable Defer() { deferDepth++; return new Deferral(); }
        sealed class Deferral : IDisposable { public void Dispose() => deferDepth--; }

        public static void Step(float deltaTime = 1f / 60f)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            Time.frameCount++;
            // deltaTime is set unscaled; Unity multiplies it by Time.timeScale.
            Time.deltaTime = deltaTime;
            Time.unscaledDeltaTime = deltaTime;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            // realtimeSinceStartup follows the frame clock here; Unity's reads the wall clock.
            Time.realtimeSinceStartup += deltaTime;
            RunPosted();
            RunPlayerLoop();
            foreach (var b in Behaviours().Where(b => !b.started && b.isActiveAndEnabled).ToList())
            {
                if (!b.isActiveAndEnabled || b.started) continue;
                b.started = true;
                var r = Send(b, "Start");
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)b, e);
            }
            // No FixedUpdate, physics step or physics message runs in the frame; Unity's loop runs
            // them before Update.
            foreach (var b in Behaviours().Where(b => b.started).ToList()) if (b.isActiveAndEnabled) Send(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in Behaviours().Where(b => b.started).ToList()) if (b.isActiveAndEnabled) Send(b, "LateUpdate");
            RunCoroutines(true);
            RunPosted();
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            if (pendingLoad != null && pendingLoad.allowSceneActivation && pendingLoad.progress >= 0.9f)
            {
                var op = pendingLoad; pendingLoad = null;
                LoadScene(pendingLoadIndex);
                op.Finish();
            }
            Input.EndFrame();
        }

        public static void Steps(int frames, float deltaTime = 1f / 60f) { for (int i = 0; i < frames; i++) Step(deltaTime); }

        /// <summary>Steps frames, each as long on the wall clock as on the frame clock, until the condition holds.</summary>
        public static bool StepUntil(Func<bool> condition, float maxSeconds = 10, float deltaTime = 1f / 60f)
        {
            var end = DateTime.UtcNow.AddSeconds(maxSeconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                Step(deltaTime);
                Thread.Sleep((int)(deltaTime * 1000));
            }
            return true;
        }

        /// <summary>Ends every object, coroutine and timer and sets the clocks back, as a new run of the player.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); Exceptions.Clear();
            lock (posted) posted.Clear();
            pendingLoad = null;
            activeScene = new Scene(-1, "Host");
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0; Time.frameCount = 0;
            Resources.Clear();
            Input.Reset();
            IsQuitting = false;
            MainActivity.Current = new MainActivity();
            Application.ClearQuitting();
            booted = false;
        }

        static void RunPosted()
        {
            while (true)
            {
                (SendOrPostCallback cb, object state) item;
                lock (posted) { if (posted.Count == 0) return; item = posted.Dequeue(); }
                Guard(() => item.cb(item.state));
            }
        }

        static void RunPlayerLoop()
        {
            void Run(LowLevel.PlayerLoopSystem s)
            {
                if (s.updateDelegate != null) Guard(() => s.updateDelegate());
                if (s.subSystemList != null) foreach (var c in s.subSystemList) Run(c);
            }
            Run(LowLevel.PlayerLoop.current);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();
        internal static IEnumerable<GameObject> AllObjectsInScene(Scene? scene) => AllObjects().Where(g => scene == null || g.ownerScene.handle == scene.Value.handle);
        static IEnumerable<Behaviour> Behaviours() => AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed);

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            g.ownerScene = activeScene;
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target is GameObject go ? go : ((Component)target).gameObject;
            g.transform.root.gameObject.ownerScene = keptScene;
        }

        internal static void OnReparented(GameObject g)
        {
            if (g.transform.parent != null) g.ownerScene = g.transform.parent.gameObject.ownerScene;
        }

        // Messages by name, private included, as the engine finds them.
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            int argc = arg == null ? -1 : 1;
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name);
                m = all.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? all.FirstOrDefault(x => x.GetParameters().Length <= 1);
            }
            return methods[(type, name, argc)] = m;
        }

        static object Send(Behaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message, null);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { null }));
            return result;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (Building || !(c is Behaviour b) || !c.gameObject.notifiedActive) return;
            Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        static void Disable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Send(b, "OnDisable");
        }

        internal static void RefreshActivation(GameObject g)
        {
            if (Building) return;
            bool now = g.activeInHierarchy;
            if (now != g.notifiedActive)
            {
                g.notifiedActive = now;
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                {
                    if (now) Wake(b);
                    else
                    {
                        Disable(b);
                        if (b is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
            }
            foreach (var c in g.transform.children.ToList()) RefreshActivation(c.gameObject);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (Building || !b.gameObject.notifiedActive) return;
            if (b.enabled) Wake(b); else Disable(b);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            obj.pendingDestroy = true;
            destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// A Transform takes its whole GameObject with it; Unity refuses to destroy a Transform and
        /// logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var c in g.components.ToList()) DestroyComponent(c);
                g.transform.DetachFromParent();
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            c.pendingDestroy = true;
            if (c is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb) { StopCoroutines(mb); CancelInvoke(mb, null); }
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // Coroutines: run at once to their first yield, then resumed by the frame loop.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                co.waitFor = y;
                co.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; return;
                    case IEnumerator nested when !(y is CustomYieldInstruction): co.stack.Push(nested); co.waitFor = null; continue;
                    default: return;
                }
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.waitUntil;
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount >= co.resumeFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) Finish(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) => invokes.Add((owner, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));

        // Due invokes run in time order; a repeating one faster than the frame runs as often as its rate says.
        static void RunInvokes()
        {
            while (true)
            {
                var due = invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).Take(1).ToList();
                if (due.Count == 0) return;
                var inv = due[0];
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                if (inv.repeat >= 0) invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.repeat, 1e-4f), inv.repeat));
                var m = FindMethod(inv.owner.GetType(), inv.method, null);
                if (m != null) Guard(() => m.Invoke(inv.owner, null));
            }
        }
    }
}
