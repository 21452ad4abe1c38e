// Stand-in for the Unity player itself: the object registry, the frame loop (Start, physics,
// Update, coroutines, LateUpdate, end of frame, deferred destroys, scene loads) and the entry
// points the host program drives it through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        enum Phase { Idle, Start, Physics, Update, Coroutines, Late, EndOfFrame, Destroy }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Component> tickers = new List<Component>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static List<Camera> cameras = new List<Camera>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static Phase phase;
        internal static int deferDepth;
        internal static bool assetMode;

        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static string pendingLoad;
        static AsyncOperation pendingOperation;

        /// <summary>Seconds of real time that one frame lasts.</summary>
        public static float FrameStep = 1f / 30f;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Every line that Debug.Log* and the stand-ins printed.</summary>
        public static readonly List<string> Log = new List<string>();

        public static bool EchoLog = true;

        /// <summary>Exceptions thrown by scripts and logged, as Unity does, instead of stopping the loop.</summary>
        public static int ExceptionCount { get; private set; }

        /// <summary>Forgets every object, scene and setting: a fresh player with in-memory PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            tickers = new List<Component>();
            colliders = new List<Collider>();
            cameras = new List<Camera>();
            coroutines = new List<Coroutine>();
            pendingDestroy = new List<Object>();
            Physics.Reset();
            sceneNames.Clear();
            sceneBuilders.Clear();
            pendingLoad = null;
            pendingOperation = null;
            deferDepth = 0;
            assetMode = false;
            phase = Phase.Idle;
            QuitRequested = false;
            ExceptionCount = 0;
            Log.Clear();
            Time.Reset();
            Input.Reset();
            Application.loadedLevel = -1;
            Application.loadedLevelName = "";
            PlayerPrefs.UseMemory();
            Random.InitState(1);
        }

        public static void WriteLog(string line)
        {
            Log.Add(line);
            if (EchoLog)
                Console.WriteLine(line);
        }

        // ---- scenes -----------------------------------------------------------------------

        internal static void RegisterScene(string name, Action builder)
        {
            if (!sceneBuilders.ContainsKey(name))
                sceneNames.Add(name);
            sceneBuilders[name] = builder;
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return new AsyncOperation();
            }
            pendingLoad = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        static void DoLoad()
        {
            string name = pendingLoad;
            AsyncOperation op = pendingOperation;
            pendingLoad = null;
            pendingOperation = null;

            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_Kind == GameObject.Kind.Scene)
                    DestroyNow(go);
            Purge();

            Application.loadedLevel = sceneNames.IndexOf(name);
            Application.loadedLevelName = name;
            int first = objects.Count;
            deferDepth++;
            try
            {
                sceneBuilders[name]();
            }
            finally
            {
                deferDepth--;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                AwakenObject(go);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Destroyed)
                    continue;
                MethodInfo m = FindMethod(mb.GetType(), "OnLevelWasLoaded");
                if (m != null)
                    Call(mb, m, Application.loadedLevel);
            }
            op.m_Done = true;
        }

        /// <summary>Everything created inside build becomes a prefab asset: never awoken, never found.</summary>
        public static void BuildAssets(Action build)
        {
            bool was = assetMode;
            assetMode = true;
            try
            {
                build();
            }
            finally
            {
                assetMode = was;
            }
        }

        // ---- lifecycle --------------------------------------------------------------------

        internal static void Register(Component c)
        {
            if (c is Animation || c is AudioSource || c is ParticleEmitter)
                tickers.Add(c);
            if (c is Collider)
                colliders.Add((Collider)c);
            if (c is Camera)
                cameras.Add((Camera)c);
        }

        internal static void AwakenObject(GameObject go)
        {
            if (go.m_Destroyed || !go.IsLive || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
                Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.m_Awoken || mb.m_Destroyed)
                return;
            mb.m_Awoken = true;
            behaviours.Add(mb);
            Invoke(mb, "Awake");
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy && !mb.m_EnableCalled)
            {
                mb.m_EnableCalled = true;
                Invoke(mb, "OnEnable");
            }
        }

        internal static List<KeyValuePair<GameObject, bool>> CaptureActive(GameObject go)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            Capture(go, list);
            return list;
        }

        static void Capture(GameObject go, List<KeyValuePair<GameObject, bool>> list)
        {
            list.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
            foreach (Transform child in go.transform.m_Children)
                Capture(child.gameObject, list);
        }

        internal static void ApplyActive(List<KeyValuePair<GameObject, bool>> before)
        {
            if (deferDepth > 0)
                return;
            foreach (var pair in before)
            {
                GameObject go = pair.Key;
                if (go.m_Destroyed || !go.IsLive)
                    continue;
                bool now = go.activeInHierarchy;
                if (now == pair.Value)
                    continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed)
                        continue;
                    if (now)
                    {
                        if (!mb.m_Awoken)
                            Awaken(mb);
                        else if (mb.m_Enabled && !mb.m_EnableCalled)
                        {
                            mb.m_EnableCalled = true;
                            Invoke(mb, "OnEnable");
                        }
                    }
                    else
                    {
                        StopCoroutines(mb, co => true);
                        if (mb.m_EnableCalled)
                        {
                            mb.m_EnableCalled = false;
                            Invoke(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.m_Enabled && !mb.m_EnableCalled)
            {
                mb.m_EnableCalled = true;
                Invoke(mb, "OnEnable");
            }
            else if (!mb.m_Enabled && mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Invoke(mb, "OnDisable");
            }
        }

        internal static void RequestDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                // Destroying a prefab asset outside BuildAssets is silently ignored here, whereas
                // Unity logs an error that destroying assets is not permitted.
                if (go.IsAsset && !assetMode)
                    return;
                DestroyTree(go);
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                return;
            }
            var c = obj as Component;
            // A Transform passed on its own is silently skipped here, whereas Unity logs an error
            // that the Transform component can't be destroyed. It goes away only with its
            // GameObject.
            if (c == null || c is Transform)
                return;
            DestroyComponent(c);
            c.gameObject.m_Components.Remove(c);
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed)
                return;
            foreach (Component c in go.m_Components.ToArray())
                if (!(c is Transform))
                    DestroyComponent(c);
            foreach (Transform child in go.transform.m_Children.ToArray())
                DestroyTree(child.gameObject);
            go.transform.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
                return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, co => true);
                if (mb.m_EnableCalled)
                {
                    mb.m_EnableCalled = false;
                    Invoke(mb, "OnDisable");
                }
                if (mb.m_Awoken)
                    Invoke(mb, "OnDestroy");
                StopCoroutines(mb, co => true);
            }
            c.m_Destroyed = true;
        }

        static void Purge()
        {
            objects.RemoveAll(o => o.m_Destroyed);
            behaviours.RemoveAll(o => o.m_Destroyed);
            tickers.RemoveAll(o => o.m_Destroyed);
            colliders.RemoveAll(o => o.m_Destroyed);
            cameras.RemoveAll(o => o.m_Destroyed);
            coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- messages ---------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            methodCache[key] = found;
            return found;
        }

        static void Invoke(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null)
                Call(mb, m, null);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            object result = null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
            var routine = result as IEnumerator;
            if (routine != null)
                StartCoroutine(mb, routine, m.Name);
            return result;
        }

        internal static void Report(Exception e)
        {
            ExceptionCount++;
            WriteLog("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- coroutines -------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_MethodName = methodName, m_Routine = routine };
            co.m_Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.m_Done && co.m_Owner == (object)owner && match(co))
                    co.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                var child = current as Coroutine;
                if (child != null && !child.m_Done)
                {
                    co.m_Wait = child;
                    child.m_Waiters.Add(co);
                    return;
                }
                co.m_Wait = current;
                co.m_ResumeFrame = Time.frameCount + 1;
                if (current is WaitForEndOfFrame && phase < Phase.EndOfFrame)
                    co.m_ResumeFrame = Time.frameCount;
                if (current is WaitForFixedUpdate && phase < Phase.Physics)
                    co.m_ResumeFrame = Time.frameCount;
                var wait = current as WaitForSeconds;
                if (wait != null)
                    co.m_ResumeTime = Time.m_Time + wait.m_Seconds;
                if (child != null)
                    co.m_ResumeFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (Coroutine waiter in co.m_Waiters.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == co && Alive(waiter))
                {
                    waiter.m_Wait = null;
                    Advance(waiter);
                }
            }
        }

        static bool Alive(Coroutine co)
        {
            return !co.m_Owner.m_Destroyed && co.m_Owner.gameObject.activeInHierarchy;
        }

        static void RunCoroutines(Phase which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Done)
                    continue;
                if (!Alive(co))
                {
                    co.m_Done = true;
                    continue;
                }
                object w = co.m_Wait;
                bool ready;
                if (w is WaitForEndOfFrame)
                    ready = which == Phase.EndOfFrame && Time.frameCount >= co.m_ResumeFrame;
                else if (w is WaitForFixedUpdate)
                    ready = which == Phase.Physics && Time.frameCount >= co.m_ResumeFrame;
                else if (which != Phase.Coroutines)
                    ready = false;
                else if (w is WaitForSeconds)
                    ready = Time.m_Time >= co.m_ResumeTime;
                else if (w is Coroutine)
                    ready = ((Coroutine)w).m_Done;
                else if (w is AsyncOperation)
                    ready = ((AsyncOperation)w).isDone;
                else
                    ready = Time.frameCount >= co.m_ResumeFrame;
                if (ready)
                {
                    co.m_Wait = null;
                    Advance(co);
                }
            }
        }

        // ---- the frame --------------------------------------------------------------------

        public static void Frame()
        {
            Time.Advance(FrameStep);
            Input.BeginFrame();

            phase = Phase.Start;
            StartPending();

            // There is exactly one physics step per frame here, and FixedUpdate is never sent to
            // scripts. Unity instead runs as many fixed steps as the elapsed time needs, which can
            // be zero or several, and it calls FixedUpdate on each of them.
            phase = Phase.Physics;
            Physics.Step();
            RunCoroutines(Phase.Physics);

            phase = Phase.Update;
            CallAll("Update");
            foreach (Component c in tickers.ToArray())
                if (!c.m_Destroyed && c.gameObject.IsLive && c.gameObject.activeInHierarchy)
                    c.Tick(Time.deltaTime);

            phase = Phase.Coroutines;
            RunCoroutines(Phase.Coroutines);
            // What Update and coroutines instantiated starts before the end of the frame, as in Unity.
            StartPending();

            phase = Phase.Late;
            CallAll("LateUpdate");

            phase = Phase.EndOfFrame;
            RunCoroutines(Phase.EndOfFrame);

            phase = Phase.Destroy;
            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in doomed)
                DestroyNow(o);
            if (pendingLoad != null)
                DoLoad();
            Purge();
            phase = Phase.Idle;
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_Enabled || !mb.gameObject.activeInHierarchy)
                    continue;
                mb.m_Started = true;
                Invoke(mb, "Start");
            }
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_Enabled || !mb.gameObject.activeInHierarchy)
                    continue;
                Invoke(mb, name);
            }
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        /// <summary>
        /// Quitting here only sends OnApplicationQuit, saves PlayerPrefs and stops Run at the next
        /// frame. Unlike Unity, no OnDisable or OnDestroy follows for the remaining scripts.
        /// </summary>
        internal static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.m_Destroyed)
                    Invoke(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // ---- the device -------------------------------------------------------------------

        public static void SetMouse(Vector2 position, bool left, bool right)
        {
            Input.SetMouse(position, left, right);
        }

        public static void SetTouches(Touch[] touches)
        {
            Input.SetTouches(touches);
        }
    }
}
