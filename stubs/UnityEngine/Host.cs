// Stand-in for Unity's player loop: scenes, frames, script messages, coroutines, Invoke and destruction, driven by the host (Unity is not to be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a player loop that the host steps by hand. Frame advances time and input, then runs
    /// queued Start/Main calls, FixedUpdate, trigger checks, Update, coroutine resumes, Invoke
    /// calls, animation events, LateUpdate, end-of-frame coroutines and due destructions. A scene
    /// load asked for during the frame runs only after the frame ends. Script messages are looked
    /// up by reflection once per type and cached. Build and BeginDefer hold back Awake and OnEnable
    /// until a whole scene or prefab is built. Reset destroys the remaining root objects and clears
    /// all shared state between runs.
    /// </summary>
    public static class Host
    {
        // Scene name -> builder; the builder runs with Awake/OnEnable deferred until it returns, as a loaded scene.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool QuitRequested { get; set; }

        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Main, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
        }

        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine }

        struct Invocation { public MonoBehaviour Target; public string Method; public double Due; public int Frame; }
        struct PendingDestroy { public Object Target; public double Due; }

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const double Eps = 1e-5;
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Updaters = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        static List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
        static int s_Defer;
        static bool s_InFrame, s_Loading;
        static string s_Scene = "", s_PendingScene;

        // ---- host-facing ----

        public static void LoadScene(string name)
        {
            if (s_InFrame || s_Loading) s_PendingScene = name;
            else DoLoadScene(name);
        }

        // A load the game asks for (Application.LoadLevel, SceneManager.LoadScene): as in Unity, once the frame is over
        // (the next one, when asked between frames); asked for twice, it loads once.
        internal static void RequestScene(string name) { s_PendingScene = name; }

        // Runs build() with Awake/OnEnable deferred until it returns (fields set first, as a scene or prefab would have them).
        public static void Build(Action build)
        {
            BeginDefer();
            try { build(); }
            finally { EndDefer(); }
        }

        // Takes a GameObject out of the scene as a prefab asset: no messages, not found by Find*, clones come out live.
        public static GameObject Prefab(GameObject go)
        {
            if (go.m_Transform.m_Parent != null) go.m_Transform.SetParent(null, false);
            bool live = go.IsLive;
            Transform.SetAsset(go, true);
            if (live) Deactivated(go);
            return go;
        }

        // Live root objects: the active scene's and the DontDestroyOnLoad ones.
        public static GameObject[] RootObjects { get { return Roots(true); } }

        public static void Frame(float dt = 1f / 60f)
        {
            if (s_InFrame) throw new InvalidOperationException("Host.Frame called inside a frame");
            s_InFrame = true;
            try
            {
                Time.Advance(dt);
                Input.NextFrame();
                RunStarts();
                // FixedUpdate runs exactly once per Frame call, whatever dt is, where Unity runs
                // it zero or more times per frame to keep pace with its fixed timestep.
                RunUpdates(m => m.FixedUpdate);
                Triggers.Step();
                Resume(Wait.FixedUpdate);
                RunUpdates(m => m.Update);
                Resume(Wait.NextFrame);
                RunInvokes();
                Animator.FireEvents();
                RunUpdates(m => m.LateUpdate);
                Resume(Wait.EndOfFrame);
                RunDestroys();
            }
            finally { s_InFrame = false; }
            if (s_PendingScene != null && !s_Loading)
            {
                string next = s_PendingScene;
                s_PendingScene = null;
                DoLoadScene(next);
            }
            Compact();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (double t = 0; t + dt * 0.5 <= seconds && !QuitRequested; t += dt) Frame(dt);
        }

        public static void Reset()
        {
            s_InFrame = s_Loading = false;
            s_PendingScene = null;
            s_Defer = 0;
            s_PendingAwake.Clear();
            // the scene's objects first, then the kept ones (DontDestroyOnLoad), as a player that quits unloads them;
            // again while OnDestroy/OnDisable handlers create new ones
            while (s_Objects.Exists(go => !go.m_Destroyed && go.m_Transform.m_Parent == null))
                foreach (bool kept in new[] { false, true })
                    foreach (GameObject go in s_Objects.ToArray())
                        if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Persistent == kept) DestroyGameObject(go);
            s_Objects.Clear();
            s_Updaters.Clear();
            s_StartQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Scene = "";
            QuitRequested = false;
            Time.Reset();
            Animator.ClearEvents();
            Triggers.Reset();
            Input.Reset();
            Resources.Clear();
            Screen.Reset();
            PlayerPrefs.Reset();
        }

        // ---- scenes ----

        internal static string ActiveSceneName { get { return s_Scene; } }

        internal static int SceneIndex(string name)
        {
            int i = 0;
            foreach (string key in Scenes.Keys) { if (key == name) return i; i++; }
            return -1;
        }

        internal static string SceneName(int index)
        {
            int i = 0;
            foreach (string key in Scenes.Keys) if (i++ == index) return key;
            return null;
        }

        internal static GameObject[] Roots(bool includePersistent)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && !go.m_Asset && go.m_Transform.m_Parent == null && (includePersistent || !go.m_Persistent))
                    list.Add(go);
            return list.ToArray();
        }

        static void DoLoadScene(string name)
        {
            s_Loading = true;
            try
            {
                // again while OnDestroy/OnDisable handlers create new ones: as in Unity, they go with the closing scene
                while (s_Objects.Exists(go => !go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Persistent))
                    foreach (GameObject go in s_Objects.ToArray())
                        if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Persistent) DestroyGameObject(go);
                Compact();
                s_Scene = name;
                Action build;
                if (Scenes.TryGetValue(name, out build) && build != null) Build(build);
                else Debug.Log("Scene '" + name + "' has no builder");
            }
            finally { s_Loading = false; }
        }

        // ---- objects and messages ----

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static IEnumerable<T> LiveObjects<T>() where T : Object
        {
            int n = s_Objects.Count;
            for (int i = 0; i < n; i++)
            {
                GameObject go = s_Objects[i];
                if (go.m_Destroyed || !go.IsLive) continue;
                if (go is T g) { yield return g; continue; }
                if (typeof(T) == typeof(GameObject)) continue;
                for (int k = 0; k < go.m_Components.Count; k++)
                    if (go.m_Components[k] is T t && !t.m_Destroyed) yield return t;
            }
        }

        internal static Messages MessagesOf(Type type)
        {
            Messages m;
            if (s_Messages.TryGetValue(type, out m)) return m;
            m = new Messages
            {
                Awake = Message(type, "Awake"), OnEnable = Message(type, "OnEnable"), Start = Message(type, "Start"),
                Main = Message(type, "Main"), Update = Message(type, "Update"), FixedUpdate = Message(type, "FixedUpdate"),
                LateUpdate = Message(type, "LateUpdate"), OnDisable = Message(type, "OnDisable"), OnDestroy = Message(type, "OnDestroy")
            };
            s_Messages[type] = m;
            return m;
        }

        static MethodInfo Message(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (m != null) return m.IsAbstract ? null : m;
            }
            return null;
        }

        // A method by name for SendMessage/Invoke, non-public too: one parameter taking value, else none.
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            var key = (type, name, value?.GetType());
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) zero = m;
                    else if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
                }
                found = value != null ? one ?? zero : zero ?? one;
            }
            s_Methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            mb.m_Messages = MessagesOf(mb.GetType());
            if (mb.m_Messages.Update != null || mb.m_Messages.FixedUpdate != null || mb.m_Messages.LateUpdate != null)
                s_Updaters.Add(mb);
            Wake(mb);
        }

        internal static void BeginDefer() { s_Defer++; }

        internal static void EndDefer()
        {
            if (--s_Defer > 0) return;
            s_Defer = 0;
            List<MonoBehaviour> list = s_PendingAwake;
            s_PendingAwake = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in list)
            {
                mb.m_PendingAwake = false;
                Wake(mb);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                if (s_Defer > 0)
                {
                    if (!mb.m_PendingAwake) { mb.m_PendingAwake = true; s_PendingAwake.Add(mb); }
                    return;
                }
                if (!mb.m_GameObject.IsLive) return;
                mb.m_Awoken = true;
                if (mb.m_Messages.Awake != null) Call(mb, mb.m_Messages.Awake);
            }
            Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_Awoken || mb.m_EnableCalled || !mb.enabled || !mb.m_GameObject.IsLive) return;
            mb.m_EnableCalled = true;
            if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_StartQueue.Add(mb); }
            if (mb.m_Messages.OnEnable != null) Call(mb, mb.m_Messages.OnEnable);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            if (mb.m_Messages.OnDisable != null) Call(mb, mb.m_Messages.OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Enable(mb);
            else Disable(mb);
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.IsLive) return;
                if (c is MonoBehaviour mb) Wake(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (go.IsLive && child.m_GameObject.IsLive) Activated(child.m_GameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Disable(mb);
                StopAll(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Deactivated(child.m_GameObject);
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 100 && s_StartQueue.Count > 0; guard++)
            {
                List<MonoBehaviour> queue = s_StartQueue;
                s_StartQueue = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in queue)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_EnableCalled) continue;
                    mb.m_Started = true;
                    RunStart(mb, mb.m_Messages.Start);
                    RunStart(mb, mb.m_Messages.Main);
                }
            }
        }

        static void RunStart(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null || mb.m_Destroyed) return;
            if (Call(mb, m) is IEnumerator routine && mb.m_GameObject.IsLive) StartCoroutine(mb, routine);
        }

        static void RunUpdates(Func<Messages, MethodInfo> pick)
        {
            int n = s_Updaters.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = s_Updaters[i];
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnableCalled) continue;
                MethodInfo m = pick(mb.m_Messages);
                if (m != null) Call(mb, m);
            }
        }

        static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Updaters.RemoveAll(m => m.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add(new PendingDestroy { Target = obj, Due = Time.s_Time + t });
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 10 && s_Destroys.Count > 0; guard++)
            {
                var due = new List<Object>();
                s_Destroys.RemoveAll(p =>
                {
                    if (p.Target.m_Destroyed) return true;
                    if (p.Due > Time.s_Time + Eps) return false;
                    due.Add(p.Target);
                    return true;
                });
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed || go.m_Dying) return;
            var all = new List<GameObject>();
            CollectTree(go, all);
            foreach (GameObject g in all) g.m_Dying = true;
            Deactivated(go);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && mb.m_Messages.OnDestroy != null) Call(mb, mb.m_Messages.OnDestroy);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            Transform p = go.m_Transform.m_Parent;
            if (p != null) p.m_Children.Remove(go.m_Transform);
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, into);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                StopAll(mb);
                if (mb.m_Awoken && mb.m_Messages.OnDestroy != null) Call(mb, mb.m_Messages.OnDestroy);
            }
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.Remove(c);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c) { if (!c.m_Done) Finish(c); }

        static void StopAll(MonoBehaviour mb)
        {
            if (mb.m_Coroutines.Count == 0) return;
            foreach (Coroutine c in mb.m_Coroutines.ToArray()) StopCoroutine(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Owner.m_Coroutines.Remove(c);
            if (c.m_Waiters == null) return;
            foreach (Coroutine w in c.m_Waiters.ToArray())
                if (!w.m_Done && w.m_WaitingFor == c) Step(w);
        }

        static void Step(Coroutine c)
        {
            c.m_StepFrame = Time.frameCount;
            c.m_WaitingFor = null;
            while (true)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    if (!c.m_Done) Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = Wait.NextFrame;
                if (y is WaitForSeconds ws) { c.m_Wait = Wait.Seconds; c.m_ResumeAt = Time.s_Time + ws.m_Seconds; }
                else if (y is WaitForEndOfFrame) c.m_Wait = Wait.EndOfFrame;
                else if (y is WaitForFixedUpdate) c.m_Wait = Wait.FixedUpdate;
                else if (y is Coroutine other && !other.m_Done)
                {
                    c.m_Wait = Wait.Coroutine;
                    c.m_WaitingFor = other;
                    (other.m_Waiters ?? (other.m_Waiters = new List<Coroutine>())).Add(c);
                }
                return;
            }
        }

        static void Resume(Wait pass)
        {
            int frame = Time.frameCount, n = s_Coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = s_Coroutines[i];
                if (c.m_Done) continue;
                bool ready = false;
                switch (c.m_Wait)
                {
                    case Wait.NextFrame: ready = pass == Wait.NextFrame && c.m_StepFrame < frame; break;
                    case Wait.Seconds: ready = pass == Wait.NextFrame && c.m_StepFrame < frame && Time.s_Time >= c.m_ResumeAt - Eps; break;
                    case Wait.Coroutine: ready = pass == Wait.NextFrame && c.m_StepFrame < frame && c.m_WaitingFor.m_Done; break;
                    case Wait.FixedUpdate: ready = pass == Wait.FixedUpdate && c.m_StepFrame < frame; break;
                    case Wait.EndOfFrame: ready = pass == Wait.EndOfFrame && c.m_EndOfFrame != frame; break;
                }
                if (!ready) continue;
                if (pass == Wait.EndOfFrame) c.m_EndOfFrame = frame;
                Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            s_Invokes.Add(new Invocation { Target = mb, Method = method, Due = Time.s_Time + time, Frame = Time.frameCount });
        }

        static void RunInvokes()
        {
            if (s_Invokes.Count == 0) return;
            int frame = Time.frameCount;
            var due = new List<Invocation>();
            s_Invokes.RemoveAll(inv =>
            {
                if (inv.Target.m_Destroyed) return true;
                if (inv.Frame >= frame || inv.Due > Time.s_Time + Eps) return false;
                due.Add(inv);
                return true;
            });
            foreach (Invocation inv in due)
            {
                if (inv.Target.m_Destroyed) continue;
                MethodInfo m = FindMethod(inv.Target.GetType(), inv.Method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Call(inv.Target, m, m.GetParameters().Length == 0 ? null : new object[1]);
            }
        }
    }
}
