// Part of the Unity engine stand-in: the host's frame loop (Awake, OnEnable, Start, FixedUpdate, Update,
// Invoke, coroutines, the animation events, LateUpdate, end of frame, then the destroyed objects' OnDisable and OnDestroy).
// Not a Unity type: the player and the tests drive the engine through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        class InvokeEntry { public MonoBehaviour Target; public string Method; public float Due; public float Repeat; }

        public static bool QuitRequested { get; internal set; }
        /// <summary>Work that other threads hand to the main thread, run at the start of each frame.</summary>
        static readonly List<Action> mainThreadQueue = new List<Action>();
        public static void Post(Action action) { lock (mainThreadQueue) mainThreadQueue.Add(action); }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g.destroyed).ToList();

        /// <summary>Drops every object and all scheduled work, and sets the clock to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); timers.Clear(); toDestroy.Clear(); endOfFrame.Clear();
            lock (mainThreadQueue) mainThreadQueue.Clear();
            Time.Reset();
            Physics2D.Reset();
            Physics.Reset();
            Input.Reset();
            QuitRequested = false;
        }

        /// <summary>Runs frames until the count is reached or Application.Quit is called; returns the frames run.</summary>
        public static int Run(int frames)
        {
            int n = 0;
            while (n < frames && !QuitRequested) { RunFrame(); n++; }
            return n;
        }

        /// <summary>Runs frames until the condition holds or the frame limit is reached; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) RunFrame();
            return condition();
        }

        public static void RunFrame()
        {
            // Every frame advances the clock by the fixed FrameTime of one sixtieth of a second;
            // Unity measures the real time each frame took.
            Time.Advance(FrameTime);
            Input.NextFrame();
            List<Action> posted;
            lock (mainThreadQueue) { posted = mainThreadQueue.ToList(); mainThreadQueue.Clear(); }
            foreach (Action a in posted) Safe(a);
            objects.RemoveAll(g => g.destroyed);
            var components = new List<Component>(objects.Count * 4);
            var live = new List<MonoBehaviour>(objects.Count * 2);
            foreach (GameObject g in objects)
                foreach (Component c in g.components)
                    if (!c.destroyed) { components.Add(c); if (c is MonoBehaviour mb) live.Add(mb); }
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
                }
            // FixedUpdate runs exactly once per frame here, followed by one physics step each for
            // 2D and 3D; Unity runs FixedUpdate and physics zero or more times a frame to keep
            // pace with its fixed timestep.
            CallEach(live, 0);
            Physics2D.Step(Time.deltaTime, components);
            Physics.Step(components);
            CallEach(live, 1);
            RunTimers();
            RunCoroutines(false);
            foreach (Component c in components) if (c is Behaviour b && (b is Animator || b is Animation) && b.isActiveAndEnabled) { (b as Animator)?.RaiseEvents(); (b as Animation)?.RaiseEvents(); }
            CallEach(live, 2);
            RunCoroutines(true);
            foreach (Action a in endOfFrame.ToList()) Safe(a);
            endOfFrame.Clear();
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        internal static void AtEndOfFrame(Action a) => endOfFrame.Add(a);

        static readonly string[] frameMethodNames = { "FixedUpdate", "Update", "LateUpdate" };

        /// <summary>Calls FixedUpdate (0), Update (1) or LateUpdate (2) on each started, active and enabled behaviour whose class has it.</summary>
        static void CallEach(List<MonoBehaviour> live, int which)
        {
            foreach (MonoBehaviour mb in live)
            {
                MethodInfo m = (mb.frameMethods ??= frameMethodNames.Select(n => FindMethod(mb.GetType(), n)).ToArray())[which];
                if (m != null && mb.started && mb.isActiveAndEnabled) Invoke(m, mb, null);
            }
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy) { mb.enableCalled = true; Call(mb, "OnEnable"); }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed) continue;
                    if (active && g.activeInHierarchy) Wake(mb);
                    else if (!active && !g.activeInHierarchy)
                    {
                        if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                        StopCoroutines(mb, c => true);
                    }
                }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (enabled) Wake(mb);
            else if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void ScheduleDestroy(Object obj) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }
        internal static void AddTimer(float due, Action action) => timers.Add(new KeyValuePair<float, Action>(due, action));

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (MonoBehaviour mb in go.SelfAndDescendants(true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) // the whole hierarchy is disabled before any of it is destroyed
                    if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parentValue?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject?.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.Target == mb);
            }
            c.destroyed = true;
        }

        // ---- messages by name ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount = 0)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            methods[(type, name, argCount)] = m;
            return m;
        }

        static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            return m == null ? null : Invoke(m, mb, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg != null ? FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name) : FindMethod(mb.GetType(), name) ?? FindMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }

        internal static object InvokeByName(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg != null ? FindMethod(mb.GetType(), name, 1) : FindMethod(mb.GetType(), name) ?? FindMethod(mb.GetType(), name, 1);
            if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
            return Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { Target = mb, Method = method, Due = Time.time + Math.Max(0f, time), Repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.Target == mb && (method == null || i.Method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.Target == mb && (method == null || i.Method == method));

        static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.Key <= Time.time).ToList()) { timers.Remove(t); Safe(t.Value); }
            foreach (InvokeEntry e in invokes.Where(i => i.Due <= Time.time).ToList())
            {
                if (!invokes.Contains(e)) continue;
                if (e.Target.destroyed) { invokes.Remove(e); continue; }
                if (e.Repeat > 0f) e.Due += e.Repeat; else invokes.Remove(e);
                if (e.Target.gameObject.activeInHierarchy && !CallByName(e.Target, e.Method, null))
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return new Coroutine(owner, routine, methodName) { Done = true };
            }
            var c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Owner == owner && which(c)).ToList()) { c.Done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.Done) { coroutines.Remove(c); continue; }
                if (c.Owner.destroyed || !c.Owner.gameObject.activeInHierarchy) { c.Done = true; coroutines.Remove(c); continue; }
                if (c.Ready(endOfFrame)) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            c.Wait = null; c.ResumeAt = 0; c.NextFrame = 0; c.AtEndOfFrame = false;
            while (true)
            {
                IEnumerator top = c.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w: c.ResumeAt = Time.time + w.seconds; c.ScaledTime = true; return;
                    // Real-time waits are timed on Time.unscaledTime here, and this case comes
                    // before the CustomYieldInstruction one, so the instruction's own keepWaiting
                    // is never asked; Unity times WaitForSecondsRealtime with
                    // Time.realtimeSinceStartup.
                    case WaitForSecondsRealtime w: c.ResumeAt = Time.unscaledTime + w.waitTime; c.ScaledTime = false; return;
                    case WaitForEndOfFrame _: c.AtEndOfFrame = true; return;
                    case CustomYieldInstruction w: if (!w.keepWaiting) { c.NextFrame = Time.frameCount + 1; return; } c.Wait = () => !w.keepWaiting; return;
                    case Coroutine other: c.Wait = () => other.Done; return;
                    case AsyncOperation op: c.Wait = () => op.isDone; return;
                    case IEnumerator nested: c.Stack.Push(nested); continue;
                    default: c.NextFrame = Time.frameCount + 1; return;
                }
            }
        }

        static void Finish(Coroutine c) { c.Done = true; coroutines.Remove(c); }
    }
}
