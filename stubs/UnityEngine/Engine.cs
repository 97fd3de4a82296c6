// Stand-in for the Unity engine's own player loop and Time: frames, lifecycle messages, coroutines, invokes, scenes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        const double Epsilon = 1e-6;
        const int AwakeCall = 0, StartCall = 1, FixedUpdateCall = 2, UpdateCall = 3, OnGUICall = 4, OnMouseDownCall = 5;
        /// <summary>
        /// Only these six messages are ever sent, so OnEnable, OnDisable, OnDestroy, LateUpdate and
        /// the physics callbacks never reach a script here, although Unity sends them.
        /// </summary>
        static readonly string[] messages = { "Awake", "Start", "FixedUpdate", "Update", "OnGUI", "OnMouseDown" };
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), fixedUpdates = new List<MonoBehaviour>(),
            updates = new List<MonoBehaviour>(), guis = new List<MonoBehaviour>();
        static List<MonoBehaviour> starting = new List<MonoBehaviour>(), pendingAwake = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invoker> invokes = new List<Invoker>();
        static List<Action> later = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string pendingScene;
        static int building;
        static bool dirty;

        class Invoker
        {
            public MonoBehaviour owner;
            public Action call;
            public double next;
            public float rate;
        }

        static int frame;
        public static int ExceptionCount { get; private set; }
        internal static event Action<float> OnTick;
        internal static event Action OnReset;

        internal static void Later(Action action) => later.Add(action);

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string path, Func<GameObject> build) =>
            prefabs[path] = new GameObject(path.Substring(path.LastIndexOf('/') + 1), build);

        public static List<GameObject> Roots => objects.FindAll(go => !go.destroyed && go.tr.parentT == null);

        // Runs a script callback; an exception is printed and counted, and the loop goes on.
        internal static void Call(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                ExceptionCount++;
                Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message}");
                string[] lines = (e.StackTrace ?? "").Split('\n');
                for (int i = 0; i < lines.Length && i < 4; i++)
                {
                    Console.WriteLine(lines[i].TrimEnd());
                }
            }
        }

        public static void Reset()
        {
            objects.ForEach(Kill);
            objects.Clear();
            behaviours.Clear();
            fixedUpdates.Clear();
            updates.Clear();
            guis.Clear();
            starting.Clear();
            pendingAwake.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            later.Clear();
            pendingScene = null;
            building = 0;
            dirty = false;
            frame = 0;
            ExceptionCount = 0;
            Time.Reset();
            PlayerPrefs.Forget();
            Resources.Forget();
            OnReset?.Invoke();
        }

        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - Epsilon; t += Time.deltaTime > 0 ? Time.deltaTime : FixedStep)
            {
                Step();
            }
        }

        public static void Step()
        {
            frame++;
            // Every frame is one fixed 0.02 s step with exactly one FixedUpdate pass, even at
            // timeScale 0; Unity varies the frame time, runs FixedUpdate zero or more times a
            // frame, and runs none while time is stopped.
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.unscaledDeltaTime = FixedStep;
            Time.now += Time.deltaTime;
            if (later.Count > 0)
            {
                List<Action> run = later;
                later = new List<Action>();
                run.ForEach(Call);
            }
            StartPass();
            Pass(fixedUpdates, FixedUpdateCall);
            MouseDown();
            Pass(updates, UpdateCall);
            ResumePass(false);
            InvokePass();
            Call(() => OnTick?.Invoke(Time.deltaTime));
            GUI.Labels.Clear();
            // OnGUI runs once a frame here; Unity calls it once per GUI event, so at least twice a
            // frame.
            Pass(guis, OnGUICall);
            ResumePass(true);
            ApplyDestroy();
            LoadPendingScene();
            Cleanup();
            Input.EndFrame();
        }

        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awakened && !b.destroyed && b.enabled && b.go.activeInHierarchy && FindMethod(b.GetType(), message, args.Length) is MethodInfo m)
                {
                    Call(() => m.Invoke(b, args));
                }
            }
        }

        // A message is found by name on the most-derived type first, public or private.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            return methods[(type, name, argCount)] = found;
        }

        static Action Bind(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            // A message that returns a value is left unbound, so an IEnumerator Start never runs;
            // Unity runs such a Start as a coroutine.
            return m != null && m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), b) : null;
        }

        internal static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                if (--building == 0)
                {
                    List<MonoBehaviour> list = pendingAwake;
                    pendingAwake = new List<MonoBehaviour>();
                    foreach (MonoBehaviour b in list)
                    {
                        if (!b.awakened && !b.destroyed && b.go.activeInHierarchy)
                        {
                            Awake(b);
                        }
                    }
                }
            }
        }

        internal static void Added(MonoBehaviour b)
        {
            b.calls = Array.ConvertAll(messages, name => Bind(b, name));
            behaviours.Add(b);
            if (b.calls[FixedUpdateCall] != null)
            {
                fixedUpdates.Add(b);
            }
            if (b.calls[UpdateCall] != null)
            {
                updates.Add(b);
            }
            if (b.calls[OnGUICall] != null)
            {
                guis.Add(b);
            }
            if (building > 0)
            {
                pendingAwake.Add(b);
            }
            else if (b.go.activeInHierarchy)
            {
                Awake(b);
            }
        }

        static void Awake(MonoBehaviour b)
        {
            b.awakened = true;
            starting.Add(b);
            Call(b.calls[AwakeCall]);
        }

        internal static void Activated(GameObject go)
        {
            if (building == 0 && go.activeInHierarchy)
            {
                AwakeTree(go);
            }
        }

        static void AwakeTree(GameObject go)
        {
            for (int i = 0; i < go.components.Count; i++)
            {
                if (go.components[i] is MonoBehaviour b && !b.awakened && !b.destroyed)
                {
                    Awake(b);
                }
            }
            for (int i = 0; i < go.tr.children.Count; i++)
            {
                if (go.tr.children[i].go.activeSelf)
                {
                    AwakeTree(go.tr.children[i].go);
                }
            }
        }

        // Deactivating an object stops the coroutines running on it and below it.
        internal static void Deactivated()
        {
            foreach (Coroutine c in routines)
            {
                if (!c.done && !c.owner.go.activeInHierarchy)
                {
                    c.done = true;
                }
            }
        }

        static void StartPass()
        {
            List<MonoBehaviour> list = starting;
            starting = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in list)
            {
                if (b.destroyed)
                {
                    continue;
                }
                if (!b.enabled || !b.go.activeInHierarchy)
                {
                    starting.Add(b);
                    continue;
                }
                b.started = true;
                Call(b.calls[StartCall]);
            }
        }

        static void Pass(List<MonoBehaviour> list, int call)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = list[i];
                if (b.started && !b.destroyed && b.enabled && b.go.activeInHierarchy)
                {
                    Call(b.calls[call]);
                }
            }
        }

        static void MouseDown()
        {
            Camera camera = Input.GetMouseButtonDown(0) ? Camera.main : null;
            if (camera == null)
            {
                return;
            }
            Collider2D hit = Physics2D.Raycast(camera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).collider;
            if (hit != null)
            {
                foreach (Component c in hit.go.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.awakened && b.enabled)
                    {
                        Call(b.calls[OnMouseDownCall]);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            // Unity reports this as an error; here it is a plain log line, and no exception is
            // counted.
            if (!owner.go.activeInHierarchy)
            {
                Debug.Log($"'{owner.name}' is switched off, so its coroutine does not run.");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in routines)
            {
                if (match(c))
                {
                    c.done = true;
                }
            }
        }

        static void Advance(Coroutine c)
        {
            c.frame = frame;
            bool more = false;
            Call(() => more = c.routine.MoveNext());
            if (c.done || !more)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w)
            {
                c.until = Time.now + w.seconds;
            }
        }

        // After Update: everything but end-of-frame waits, not twice in a frame. At the end of the frame: WaitForEndOfFrame.
        static void ResumePass(bool endOfFrame)
        {
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = routines[i];
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && c.frame == frame))
                {
                    continue;
                }
                // Any other yielded value, including a nested Coroutine or IEnumerator, resumes in
                // the next frame's pass; Unity waits until the nested coroutine ends.
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.now + Epsilon >= c.until,
                    CustomYieldInstruction y => !y.keepWaiting,
                    _ => true
                };
                if (ready)
                {
                    Advance(c);
                }
            }
        }

        /// <summary>
        /// A name with no parameterless void method gives a null call that Call skips silently;
        /// Unity logs an error for a method it cannot invoke.
        /// </summary>
        internal static void InvokeRepeating(MonoBehaviour owner, string name, float time, float rate) =>
            invokes.Add(new Invoker { owner = owner, call = Bind(owner, name), next = Time.now + time, rate = rate });

        static void InvokePass()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                Invoker v = invokes[i];
                while (!v.owner.destroyed && Time.now + Epsilon >= v.next)
                {
                    v.next += v.rate;
                    if (v.owner.enabled && v.owner.go.activeInHierarchy)
                    {
                        Call(v.call);
                    }
                }
            }
        }

        static void ApplyDestroy()
        {
            destroyQueue.ForEach(Kill);
            destroyQueue.Clear();
        }

        /// <summary>
        /// Destroyed objects and components get no OnDisable or OnDestroy here, unlike in Unity.
        /// </summary>
        static void Kill(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            for (int i = go.tr.children.Count - 1; i >= 0; i--)
            {
                Kill(go.tr.children[i].go);
            }
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.tr.parentT?.children.Remove(go.tr);
            go.tr.parentT = null;
            dirty = true;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            if (name == null)
            {
                return;
            }
            pendingScene = null;
            // Roots are destroyed before the name is checked, so an unknown name leaves an empty
            // scene; Unity logs an error and keeps the loaded scene.
            Roots.FindAll(go => !go.keep).ForEach(Kill);
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.Log($"No scene is registered as '{name}'; nothing loaded.");
                return;
            }
            Call(() => Build(build));
        }

        static void Cleanup()
        {
            if (dirty)
            {
                dirty = false;
                Predicate<MonoBehaviour> gone = b => b.destroyed;
                objects.RemoveAll(go => go.destroyed);
                behaviours.RemoveAll(gone);
                fixedUpdates.RemoveAll(gone);
                updates.RemoveAll(gone);
                guis.RemoveAll(gone);
                starting.RemoveAll(gone);
                routines.ForEach(c => c.done |= c.owner.destroyed);
            }
            routines.RemoveAll(c => c.done);
            invokes.RemoveAll(v => v.owner.destroyed);
        }
    }

    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            now = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
        }
    }
}
