// Stands in for Unity's player loop. The host calls EngineLoop.Frame() once per frame.
// Frame order: Start (once, before the first Update) → Update → SynchronizationContext posts → coroutines
// → AsyncOperations → end of frame: deferred Destroy, then a pending scene load.
// Messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) are found by reflection, any access modifier;
// `async void` methods work because a SynchronizationContext that posts to this loop is installed.
// Exceptions thrown by game code are written to stderr and kept in EngineLoop.Exceptions (the loop goes on, like Unity).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each Frame advances Time by exactly this fixed step in this stub, unlike Unity, where
        /// deltaTime is the measured length of the previous frame and so varies.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        private static readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
        private static readonly List<Component> deferredAwake = new List<Component>();
        private static int deferDepth;
        private static int asyncOperationsInFlight;
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static readonly EngineSynchronizationContext Context = new EngineSynchronizationContext();

        /// <summary>ゲームのコードが投げた例外 (Unity ならコンソールに出るもの)</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Application.Quit が呼ばれた</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>LoadScene の予約 (フレームの終わりに読み込む)</summary>
        internal static string PendingScene;

        /// <summary>このスレッドをループのスレッドにする (SynchronizationContext を置く)</summary>
        public static void Install()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        /// <summary>シーン、DontDestroyOnLoad のもの、エンジンの静的な状態を全部消す (テストの間で)</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) MarkDestroyedQuietly(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            operations.Clear();
            while (posted.TryDequeue(out _)) { }
            deferredAwake.Clear();
            deferDepth = 0;
            Interlocked.Exchange(ref asyncOperationsInFlight, 0);
            Exceptions.Clear();
            QuitRequested = false;
            PendingScene = null;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.ResetState();
            SceneContent.ResetState();
            UnityEngine.EventSystems.EventSystem.ResetState();
            Install();
        }

        private static void MarkDestroyedQuietly(GameObject go)
        {
            foreach (Transform c in go.transform.children) MarkDestroyedQuietly(c.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        // ---- roots ----

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        internal static int RootIndex(GameObject go) => roots.IndexOf(go);

        /// <summary>シーンのルート (DontDestroyOnLoad のものを含む、テンプレートは含まない)</summary>
        public static GameObject[] Roots() => roots.FindAll(r => !r.destroyed).ToArray();

        // ---- pending work ----

        /// <summary>async void の実行中の数 (SynchronizationContext.OperationStarted/Completed)</summary>
        public static int AsyncVoidInFlight => Volatile.Read(ref asyncOperationsInFlight);

        /// <summary>1 フレームずつ進むコルーチンがこれだけ続けば、時間で動くアニメーション (終わりを待たない)</summary>
        public const int AnimationFrames = 60;

        /// <summary>フレームを回せば進む仕事が残っているか (async void の実行中と、時間を待つだけのコルーチンは含めない)</summary>
        public static bool HasFrameWork
        {
            get
            {
                if (!posted.IsEmpty || PendingScene != null || pendingDestroy.Count > 0 || operations.Count > 0) return true;
                foreach (Coroutine c in coroutines) if (!c.done && !c.IsWaitingOnTime) return true;
                foreach (MonoBehaviour b in behaviours)
                {
                    if (!b.started && b.awoken && b.isActiveAndEnabled && HasMessage(b, "Start")) return true;
                }
                return false;
            }
        }

        // ---- one frame ----

        public static void Frame()
        {
            Install();
            // フレームの外 (ホストのコマンド) で予約された Destroy は、そのフレームの終わりのものとして先に済ませる
            ProcessDestroys();
            Time.Advance(FrameTime);

            // Start: 最初の Update の前に一度
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                object r = Send(b, "Start");
                if (r is IEnumerator e && !b.destroyed && b.gameObject.activeInHierarchy) StartCoroutine(b, e);
            }

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started || !b.isActiveAndEnabled) continue;
                Send(b, "Update");
            }

            RunPosted();
            ResumeCoroutines();
            CompleteOperations();
            RunPosted();
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Post された仕事を実行する (フレームの外でも、ホストのコマンドの直後に呼べる)</summary>
        public static void RunPosted()
        {
            int n = posted.Count;
            for (int i = 0; i < n && posted.TryDequeue(out var item); i++)
            {
                try
                {
                    item.Item1(item.Item2);
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        private static void EndOfFrame()
        {
            ProcessDestroys();
            if (PendingScene != null)
            {
                string scene = PendingScene;
                PendingScene = null;
                foreach (GameObject root in roots.ToArray())
                {
                    if (!root.dontDestroyOnLoad && !root.destroyed) DestroyNow(root);
                }
                roots.RemoveAll(r => r.destroyed);
                SceneManagement.SceneManager.SetActiveSceneName(scene);
                BeginBuild();
                try
                {
                    SceneManagement.SceneManager.SceneBuilder?.Invoke(scene);
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
                finally
                {
                    EndBuild();
                }
                ProcessDestroys();
            }
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        // ---- awakening / enabling ----

        /// <summary>組み立ての間は Awake/OnEnable を遅らせる (シーンの全部がそろってから呼ぶ)</summary>
        public static void BeginBuild() => deferDepth++;

        public static void EndBuild()
        {
            if (--deferDepth > 0) return;
            deferDepth = 0;
            while (deferredAwake.Count > 0)
            {
                Component[] list = deferredAwake.ToArray();
                deferredAwake.Clear();
                foreach (Component c in list) Awaken(c);
            }
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed || c.go == null || !c.go.activeInHierarchy) return;
            if (deferDepth > 0)
            {
                if (!deferredAwake.Contains(c)) deferredAwake.Add(c);
                return;
            }
            c.awoken = true;
            if (c is MonoBehaviour) Send(c, "Awake");
            if (c is Behaviour b && !b.destroyed) CallOnEnable(b);
        }

        /// <summary>enabled で有効な物の上にあり、まだ OnEnable を呼んでいなければ呼ぶ</summary>
        private static void CallOnEnable(Behaviour b)
        {
            if (!b.enabled || b.enableCalled || !b.go.activeInHierarchy) return;
            b.enableCalled = true;
            if (b is MonoBehaviour) Send(b, "OnEnable");
        }

        /// <summary>OnEnable を呼んだあとなら OnDisable を呼ぶ</summary>
        private static void CallOnDisable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour) Send(b, "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive) ActivateTree(go, true);
            else DeactivateTree(go, true);
        }

        internal static void ActivateTree(GameObject go, bool top)
        {
            if (!top && !go.activeSelfFlag) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken) Awaken(c);
                else if (c is Behaviour b) CallOnEnable(b);
            }
            foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject, false);
        }

        private static void DeactivateTree(GameObject go, bool top)
        {
            if (!top && !go.activeSelfFlag) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) StopAllCoroutines(mb);
                if (c is Behaviour b) CallOnDisable(b);
            }
            foreach (Transform child in go.transform.children.ToArray()) DeactivateTree(child.gameObject, false);
        }

        internal static void BehaviourEnabledChanged(Behaviour b)
        {
            if (b.destroyed || b.go == null) return;
            if (b.enabled)
            {
                if (b.awoken) CallOnEnable(b);
            }
            else CallOnDisable(b);
        }

        internal static void Register(MonoBehaviour b) => behaviours.Add(b);

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                Transform p = go.transform.parentTransform;
                if (p != null) p.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) StopAllCoroutines(mb);
            if (c is Behaviour b) CallOnDisable(b);
            if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour m) behaviours.Remove(m);
        }

        // ---- messages ----

        internal static bool HasMessage(Component c, string name) => FindMessage(c.GetType(), name) != null;

        private static MethodInfo FindMessage(Type type, string name)
        {
            lock (messageCache)
            {
                if (messageCache.TryGetValue((type, name), out MethodInfo m)) return m;
                m = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsAbstract) { m = mi; break; }
                    }
                }
                messageCache[(type, name)] = m;
                return m;
            }
        }

        /// <summary>メッセージ (Awake, Start, Update...) を呼ぶ。無ければ何もしない。</summary>
        internal static object Send(Component c, string name)
        {
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
        }

        public static void ReportException(Exception e)
        {
            lock (Exceptions) Exceptions.Add(e);
            Console.Error.WriteLine(e.ToString());
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.done = true;
            if (co.nested != null) StopCoroutine(co.nested);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner) c.done = true;
        }

        private static void Step(Coroutine co)
        {
            co.lastStepFrame = Time.frameCount;
            co.waitSeconds = -1f;
            co.waitUntil = null;
            co.waitFor = null;
            co.nested = null;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                ReportException(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.frameSteps = y is YieldInstruction || y is WaitUntil || y is IEnumerator ? 0 : co.frameSteps + 1;
            switch (y)
            {
                case null:
                    break;
                case WaitForSeconds w:
                    co.waitSeconds = Time.time + w.seconds;
                    break;
                case WaitUntil u:
                    co.waitUntil = u.predicate;
                    break;
                case Coroutine other:
                    co.waitFor = other;
                    break;
                case IEnumerator inner:
                    co.nested = StartCoroutine(co.owner, inner);
                    co.waitFor = co.nested;
                    break;
            }
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.lastStepFrame >= Time.frameCount) continue;
                if (co.waitSeconds >= 0f && Time.time < co.waitSeconds) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.waitUntil != null)
                {
                    bool ok;
                    try { ok = co.waitUntil(); }
                    catch (Exception e) { ReportException(e); co.done = true; continue; }
                    if (!ok) continue;
                }
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- async operations ----

        internal static void AddOperation(AsyncOperation op) => operations.Add(op);

        private static void CompleteOperations()
        {
            foreach (AsyncOperation op in operations.ToArray())
            {
                if (op.startFrame >= Time.frameCount) continue;
                operations.Remove(op);
                op.Complete();
            }
        }

        // ---- synchronization context ----

        internal sealed class EngineSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override void OperationStarted() => Interlocked.Increment(ref asyncOperationsInFlight);

            public override void OperationCompleted() => Interlocked.Decrement(ref asyncOperationsInFlight);

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += dt;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal int lastStepFrame;
        internal float waitSeconds = -1f;
        internal Func<bool> waitUntil;
        internal Coroutine waitFor;
        internal Coroutine nested;

        internal int frameSteps;

        /// <summary>
        /// WaitForSeconds の途中か、AnimationFrames 続けて 1 フレームずつ進んでいる (時間で動くアニメーション)、
        /// またはそうしているコルーチンを待っている
        /// </summary>
        internal bool IsWaitingOnTime => waitSeconds >= 0f && Time.time < waitSeconds || frameSteps >= EngineLoop.AnimationFrames
            || waitFor != null && !waitFor.done && waitFor.IsWaitingOnTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// In this stub WaitUntil is a plain class that EngineLoop.Step recognizes and polls, unlike
    /// Unity, where it derives from CustomYieldInstruction and is itself an IEnumerator.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
