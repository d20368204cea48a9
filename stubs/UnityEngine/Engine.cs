// Stand-in for UnityEngine (Unity engine): the host-facing frame loop (Engine), Time, Debug, Application
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // Host-facing: drives frames, input, scenes and tests' resets.
    public static class Engine
    {
        static List<GameObject> s_Objects = new List<GameObject>();
        static List<Component> s_PendingStart = new List<Component>();
        static HashSet<Component> s_Started = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        internal static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static string s_PendingScene;
        internal static HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static Vector2 s_NextScroll;
        static bool s_InFrame;
        internal class Invocation { internal MonoBehaviour m_Owner; internal string m_Method; internal float m_Due; }
        internal static List<Invocation> s_Invokes = new List<Invocation>();

        // One frame: time, Start, Update, coroutines, LateUpdate, end-of-frame coroutines, deferred Destroy.
        public static void Step(float deltaTime)
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Step called inside a frame");
            s_InFrame = true;
            try
            {
                ProcessDestroys();
                ProcessSceneLoad();
                Time.unscaledDeltaTime = deltaTime;
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.smoothDeltaTime = Time.deltaTime;
                Time.time += Time.deltaTime;
                Time.frameCount++;
                s_Keys = s_NextKeys;
                s_NextKeys = new HashSet<KeyCode>();
                Input.mouseScrollDelta = s_NextScroll;
                s_NextScroll = Vector2.zero;

                RunStarts();
                foreach (var c in Snapshot()) if (s_Started.Contains(c) && Runs(c)) SendMessageTo(c, "Update");
                foreach (var inv in s_Invokes.ToArray())
                {
                    if (inv.m_Owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                    if (inv.m_Due > Time.time) continue;
                    s_Invokes.Remove(inv);
                    SendMessageTo(inv.m_Owner, inv.m_Method);
                }
                foreach (var co in s_Coroutines.ToArray()) StepCoroutine(co, false);
                // A routine waiting on one that just ended goes on in the same frame.
                for (bool again = true; again;)
                {
                    again = false;
                    foreach (var co in s_Coroutines.ToArray())
                        if (!co.m_Done && co.m_Wait is Coroutine w && w.m_Done) { StepCoroutine(co, false); again = true; }
                }
                foreach (var c in Snapshot()) if (s_Started.Contains(c) && Runs(c)) SendMessageTo(c, "LateUpdate");
                foreach (var co in s_Coroutines.ToArray()) StepCoroutine(co, true);
                s_Coroutines.RemoveAll(c => c.m_Done);
                ProcessDestroys();
                ProcessSceneLoad();
                s_Keys.Clear();
            }
            finally { s_InFrame = false; }
        }

        public static void PressKey(KeyCode key) { s_NextKeys.Add(key); }

        // The last address the game opened with Application.OpenURL.
        public static string OpenedURL { get; internal set; }

        // Turns the mouse wheel by this much during the next frame (Input.mouseScrollDelta.y).
        public static void Scroll(float amount) { s_NextScroll = new Vector2(0f, amount); }

        // Pointer state read by Input.mousePosition and Input.touchCount (1 while down).
        public static void SetPointer(Vector3 position, bool down)
        {
            Input.mousePosition = position;
            Input.touchCount = down ? 1 : 0;
        }

        // Sends OnApplicationPause / OnApplicationFocus to every active behaviour.
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

        // Destroys everything (DontDestroyOnLoad too) and resets time, scenes, input and caches.
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray())
                if (go.transform.parent == null)
                {
                    try { DestroyNow(go); } catch (Exception e) { Console.Error.WriteLine("Engine.Reset: " + e.Message); }
                }
            s_Objects.Clear();
            s_PendingStart.Clear();
            s_Started.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Scenes.Clear();
            s_PendingScene = null;
            s_NextKeys.Clear();
            s_Keys.Clear();
            Input.mousePosition = Vector3.zero;
            Input.touchCount = 0;
            Input.mouseScrollDelta = s_NextScroll = Vector2.zero;
            OpenedURL = null;
            Input.multiTouchEnabled = true;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.smoothDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
            SceneManagement.SceneManager.ResetState();
            EventSystems.EventSystem.current = null;
        }

        static bool Runs(Component c)
        {
            if (c.m_Destroyed || c.gameObject == null || c.gameObject.m_Destroyed || !c.gameObject.activeInHierarchy) return false;
            return !(c is Behaviour b) || b.enabled;
        }

        static List<Component> Snapshot()
        {
            var list = new List<Component>();
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed) list.AddRange(go.m_Components.Where(c => !(c is Transform)));
            return list;
        }

        static void RunStarts()
        {
            foreach (var c in s_PendingStart.ToArray())
            {
                if (c.m_Destroyed) { s_PendingStart.Remove(c); continue; }
                if (!Runs(c)) continue;
                s_PendingStart.Remove(c);
                s_Started.Add(c);
                var r = SendMessageTo(c, "Start");
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
            }
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }

        // Makes a new tree part of the scene and sends Awake/OnEnable where active.
        internal static void MakeLive(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (var go in all) if (!go.m_Live) { go.m_Live = true; s_Objects.Add(go); }
            foreach (var go in all)
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray()) AwakeAndEnable(c);
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var t in go.transform.m_Children.ToArray()) Collect(t.gameObject, all);
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (!(c is Transform)) s_PendingStart.Add(c);
                SendMessageTo(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy) SendMessageTo(c, "OnEnable");
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            return all.Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
        }

        internal static void ApplyActivationChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var kv in before)
            {
                var go = kv.Key;
                if (!go.m_Live || go.m_Destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (now) AwakeAndEnable(c);
                    else
                    {
                        if (c is Behaviour b && b.enabled && c.m_Awoken) SendMessageTo(c, "OnDisable");
                        if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        internal static object SendMessageTo(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length > args.Length) return null;
            try { return m.Invoke(c, ps.Length == 0 ? null : args.Take(ps.Length).ToArray()); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
        }

        // As GameObject.SendMessage: the message goes to every script on that object.
        internal static void SendMessageToScripts(GameObject go, string name, params object[] args)
        {
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour) SendMessageTo(c, name, args);
        }

        // Sends a message with one argument to every live active behaviour (OnApplicationPause/Focus/Quit).
        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var c in Snapshot()) if (Runs(c)) SendMessageTo(c, name, args);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.m_Live || !owner.gameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            co.Advance();
            if (co.m_Done) return null;
            s_Coroutines.Add(co);
            return co;
        }

        static void StepCoroutine(Coroutine co, bool endOfFrame)
        {
            if (co.m_Done) return;
            if (co.m_Owner.m_Destroyed || co.m_Owner.gameObject.m_Destroyed) { co.Stop(); return; }
            if (co.Ready(endOfFrame)) co.Advance();
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines.ToArray()) if (co.m_Owner == (object)owner && which(co)) co.Stop();
        }

        internal static void ScheduleDestroy(Object obj, float due) { s_Destroys.Add(new KeyValuePair<Object, float>(obj, due)); }

        static void ProcessDestroys()
        {
            var due = s_Destroys.Where(kv => kv.Value <= Time.time).ToList();
            foreach (var kv in due) s_Destroys.Remove(kv);
            foreach (var kv in due) DestroyNow(kv.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all)
                    if (g.m_Live && g.activeInHierarchy)
                        foreach (var c in g.m_Components.ToArray())
                            if (c is Behaviour b && b.enabled && c.m_Awoken && !c.m_Destroyed) SendMessageTo(c, "OnDisable");
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c.m_Awoken && !c.m_Destroyed) SendMessageTo(c, "OnDestroy");
                go.transform.SetParentNoEvents(null);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb, co => true); }
                    g.m_Destroyed = true;
                    s_Objects.RemoveAll(x => ReferenceEquals(x, g));
                    foreach (var c in g.m_Components) Forget(c);
                }
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
                var owner = comp.gameObject;
                if (owner.m_Live && owner.activeInHierarchy && comp is Behaviour b && b.enabled && comp.m_Awoken) SendMessageTo(comp, "OnDisable");
                if (comp.m_Awoken) SendMessageTo(comp, "OnDestroy");
                owner.m_Components.Remove(comp);
                comp.m_Destroyed = true;
                Forget(comp);
                if (comp is MonoBehaviour mb) StopCoroutines(mb, co => true);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            s_Started.Remove(c);
            s_PendingStart.RemoveAll(x => ReferenceEquals(x, c));
        }

        internal static void RequestSceneLoad(string name)
        {
            if (s_InFrame) s_PendingScene = name;
            else LoadSceneNow(name);
        }

        static void ProcessSceneLoad()
        {
            if (s_PendingScene == null) return;
            var n = s_PendingScene;
            s_PendingScene = null;
            LoadSceneNow(n);
        }

        static void LoadSceneNow(string name)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) DestroyNow(go);
            SceneManagement.SceneManager.SetActive(name);
            if (s_Scenes.TryGetValue(name, out var build)) build();
            SceneManagement.SceneManager.RaiseLoaded();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity_persistent");
        // As on a device, the folder is there.
        public static string persistentDataPath { get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; } set { s_PersistentDataPath = value; } }
        // A mobile game: Escape is Android's back key.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        // the game's id in its store, as a new Unity project names it
        public static string identifier { get { return "com.DefaultCompany.Game"; } }
        public static void OpenURL(string url) { Engine.OpenedURL = url; }
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
        }
    }
}
