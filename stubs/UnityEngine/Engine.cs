// Stand-in for Unity's player loop, with Application, Time and AsyncOperation: the host registers levels and advances frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// What the host calls in place of Unity's player: RegisterLevel for each scene, then Step for each frame.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        private static bool building;
        private static string pendingLevel;
        private static List<Routine> routines = new List<Routine>();
        private static List<Routine> invokes = new List<Routine>();
        private static List<AsyncOperation> operations = new List<AsyncOperation>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public object waiting;
            public string method;
            public float time;
        }

        /// <summary>
        /// builder makes the level's objects and sets their inspector fields; they wake after it returns.
        /// </summary>
        public static void RegisterLevel(string name, Action builder)
        {
            levels[name] = builder;
        }

        /// <summary>
        /// True while a coroutine, an Invoke or a level load is still pending.
        /// </summary>
        public static bool busy
        {
            get { return routines.Count > 0 || invokes.Count > 0 || operations.Count > 0 || pendingLevel != null; }
        }

        /// <summary>
        /// One frame: time, Starts, Updates, Invokes, coroutines, level loads.
        /// </summary>
        public static void Step(float seconds)
        {
            Input.BeginFrame();
            Time.Advance(seconds);
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (!ReferenceEquals(b, null) && (Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteInEditMode), true)))
                        {
                            behaviours.Add(b);
                        }
                    }
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Alive(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // Unlike Unity, no LateUpdate, FixedUpdate or OnGUI is ever called. Only Start, Update
            // and, outside play, OnDrawGizmos run each Step.
            foreach (MonoBehaviour b in behaviours)
            {
                if (Alive(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Routine r in invokes.ToArray())
            {
                if (r.owner.destroyed)
                {
                    invokes.Remove(r);
                }
                else if (Time.time >= r.time)
                {
                    invokes.Remove(r);
                    Call(r.owner, r.method);
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                // Only a WWW holds a coroutine back. Any other yielded value, such as
                // WaitForSeconds or a nested coroutine, resumes on the next Step instead of
                // waiting as in Unity.
                WWW www = r.waiting as WWW;
                if (!Alive(r.owner))
                {
                    routines.Remove(r);
                }
                else if (www == null || www.isDone)
                {
                    Resume(r);
                }
            }
            if (!Application.isPlaying)
            {
                Gizmos.drawn.Clear();
                foreach (MonoBehaviour b in behaviours)
                {
                    Call(b, "OnDrawGizmos");
                }
            }
            foreach (AsyncOperation op in operations.ToArray())
            {
                // Progress rises a fixed 0.3 per Step: 0.3, then 0.6, then about 0.9. So every
                // async load finishes on its third Step, unlike Unity, where progress follows the
                // real load.
                op.progress += 0.3f;
                if (op.progress >= 0.9f)
                {
                    operations.Remove(op);
                    Load(op.level);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Components of the type, in the order their objects were made.
        /// </summary>
        internal static Object[] Find(Type type, bool activeOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (!activeOnly || go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        private static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        internal static void LoadLevel(string name)
        {
            pendingLevel = name;
        }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            op.level = name;
            operations.Add(op);
            return op;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the level, then wakes its objects in the order they were made.
        /// </summary>
        private static void Load(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && ReferenceEquals(go.transform.parent, null) && !go.kept)
                {
                    go.DestroyNow();
                }
            }
            int first = objects.Count;
            Application.loadedLevelName = name;
            building = true;
            try
            {
                levels[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                Wake(go, false);
            }
        }

        internal static void Wake(GameObject go, bool children)
        {
            if (building || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                WakeComponent(c);
            }
            if (children)
            {
                foreach (Transform child in go.transform)
                {
                    Wake(child.gameObject, true);
                }
            }
        }

        internal static void WakeComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (building || ReferenceEquals(b, null) || b.destroyed || b.enabledNow)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!b.destroyed && b.gameObject.activeInHierarchy && !b.enabledNow)
            {
                b.enabledNow = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Disable(child.gameObject);
                }
            }
        }

        internal static void Disable(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (!ReferenceEquals(b, null) && b.enabledNow)
            {
                b.enabledNow = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>
        /// Runs to the first yield at once; then one step a frame, after the Updates.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.steps = steps;
            routines.Add(r);
            Resume(r);
        }

        private static void Resume(Routine r)
        {
            bool more;
            try
            {
                // An exception drops the coroutine and propagates out to Step or StartCoroutine,
                // whereas Unity logs it and carries on with the frame.
                more = r.steps.MoveNext();
            }
            catch
            {
                routines.Remove(r);
                throw;
            }
            if (more)
            {
                r.waiting = r.steps.Current;
            }
            else
            {
                routines.Remove(r);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.method = method;
            r.time = Time.time + delay;
            invokes.Add(r);
        }

        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Calls a behaviour's own (often private) method by name, as Unity does.
        /// </summary>
        private static void Call(MonoBehaviour b, string method)
        {
            string key = b.GetType().FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m != null)
            {
                try
                {
                    // A Start declared as IEnumerator only builds its enumerator here, and none of
                    // its body runs, whereas Unity runs it as a coroutine.
                    m.Invoke(b, null);
                }
                catch (TargetInvocationException e)
                {
                    // This rethrows the message's own exception with its stack, so it stops the
                    // calling Step or load partway. Unity instead logs it and calls the remaining
                    // behaviours.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class AsyncOperation
    {
        internal string level;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        private static bool playing = true;

        /// <summary>
        /// True; the host sets it false for edit mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return playing; }
            set { playing = value; }
        }

        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; internal set; }
        public static SystemLanguage systemLanguage { get; set; }

        /// <summary>
        /// Set by Quit; the host ends when it sees it.
        /// </summary>
        public static bool quitRequested { get; set; }

        public static void Quit()
        {
            quitRequested = true;
        }

        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.LoadLevelAsync(name);
        }
    }

    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * _timeScale;
            time += deltaTime;
        }
    }
}
