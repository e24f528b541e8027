// Stand-in for Unity's player loop: the host calls PlayerLoop.Step(seconds) to run one frame
// (pending Starts, FixedUpdate, Update, coroutines, tweens, LateUpdate, OnGUI, destroys).
// Unity's messages are found by name at any visibility along the class chain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static bool buildingAsset;
        internal static bool suspendLifecycle;
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> SceneObjects() => scene.Where(g => !g.destroyed).ToList();

        internal static void Register(GameObject go) => scene.Add(go);

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a Unity message on a component when it declares one; an exception is logged.</summary>
        internal static object Send(object c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Brings the hierarchy under go up to date: Awake, OnEnable and OnDisable as needed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.isAsset || suspendLifecycle) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed) continue;
                if (active && !c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                bool shouldEnable = active && !c.destroyed && (!(c is Behaviour b) || b.enabled);
                if (shouldEnable && !c.enabledState)
                {
                    c.enabledState = true;
                    Send(c, "OnEnable");
                }
                else if (!shouldEnable && c.enabledState)
                {
                    c.enabledState = false;
                    Send(c, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                Refresh(child.gameObject);
        }

        static IEnumerable<Component> Live() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList())
                .Where(c => !c.destroyed && c.enabledState).ToList();

        static void RunStarts()
        {
            for (List<Component> pending; (pending = Live().Where(c => !c.started).ToList()).Count > 0;)
            {
                foreach (Component c in pending)
                {
                    if (c.destroyed || !c.enabledState || c.started) continue;
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
                }
            }
        }

        static void SendAll(string message, params object[] args)
        {
            foreach (Component c in Live())
                if (!c.destroyed && c.enabledState) Send(c, message, args);
        }

        /// <summary>Runs one frame that lasts the given seconds of unscaled time.</summary>
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            SceneManagement.SceneManager.ApplyPending();
            RunStarts();
            // FixedUpdate runs exactly once per Step whatever its length, unlike Unity, which runs
            // it zero or more times per frame to keep a fixed timestep.
            SendAll("FixedUpdate");
            RunStarts();
            SendAll("Update");
            StepCoroutines();
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            SendAll("LateUpdate");
            GUI.BeginFrame();
            SendAll("OnGUI");
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Quits the game as Unity does: OnApplicationQuit on every live behaviour.</summary>
        public static void Quit()
        {
            if (Application.quitting) return;
            Application.quitting = true;
            SendAll("OnApplicationQuit");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (co.Waiting()) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs a coroutine until it yields something to wait on; a yielded IEnumerator runs nested at once.</summary>
        static void Advance(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                co.resumeFrame = Time.frameCount + 1;
                return;
            }
            Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.stack.Clear();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!obj || obj.destroyScheduled) return;
            // Throws, unlike Unity, which logs an error and leaves the Transform in place.
            if (obj is Transform) throw new InvalidOperationException("Can't destroy Transform component.");
            obj.destroyScheduled = delay <= 0;
            pendingDestroys.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.time <= Time.time).ToList();
            pendingDestroys.RemoveAll(due.Contains);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.Skip(1).Append(go.transform).ToList()) Teardown(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = true;
                scene.Remove(go);
            }
            else if (obj is Component c)
            {
                // A Transform passed to DestroyImmediate is torn down and removed here, unlike
                // Unity, which refuses to destroy a Transform.
                Teardown(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Teardown(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Destroys every scene object that DontDestroyOnLoad does not keep.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
                DestroyNow(go);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int resumeFrame;
        internal bool done;

        internal bool Waiting()
        {
            if (Time.frameCount < resumeFrame) return true;
            switch (wait)
            {
                case WaitForSeconds w: return Time.time < w.until;
                case Coroutine c: return !c.done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly int created = Time.frameCount;
        internal int readyFrame = Time.frameCount + 1;
        internal Action complete;
        bool completed;

        public bool isDone
        {
            get
            {
                // The completion callback runs only when isDone or progress is read on or after
                // readyFrame, unlike Unity, where an operation completes without being polled.
                if (!completed && Time.frameCount >= readyFrame)
                {
                    completed = true;
                    complete?.Invoke();
                }
                return completed;
            }
        }

        public float progress => isDone ? 1f : 0.9f * (Time.frameCount - created) / (readyFrame - created);
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Equals unscaledTime, so it advances only by the seconds passed to Step, unlike Unity,
        /// which reads a real clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0 = 323 }

    /// <summary>Input that the host sets for one frame; it is cleared when the frame ends.</summary>
    public static class Input
    {
        static readonly HashSet<int> mouseDown = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// An unknown button name gives false here, unlike Unity, which throws ArgumentException
        /// for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name) || name == "Fire1" && mouseDown.Contains(0);

        /// <summary>A tap at a screen point (pixels, origin bottom-left) for this frame.</summary>
        public static void Tap(Vector2 position)
        {
            mousePosition = position;
            mouseDown.Add(0);
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void PressButton(string name) => buttonsDown.Add(name);

        internal static void EndFrame()
        {
            mouseDown.Clear();
            keysDown.Clear();
            buttonsDown.Clear();
        }
    }
}
