// Stand-in for the Unity engine's player loop: the host (stubs/Player) and the tests build the
// scenes' root objects through it and step the frames. Each frame runs Start, Update, the
// coroutines and invokes, LateUpdate, the end-of-frame coroutines, the destroys that are due and a
// level load that was asked for, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> sRoots = new List<GameObject>();
        static List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
        static List<Coroutine> sCoroutines = new List<Coroutine>();
        static List<Invocation> sInvokes = new List<Invocation>();
        static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
        // The level loads asked for in this frame, in order (a level and the stages added to it).
        static List<KeyValuePair<string, bool>> sLevelsToLoad = new List<KeyValuePair<string, bool>>();

        // The host builds the named scene's root objects (AddSceneObject) when a level loads.
        public static Action<string> SceneLoader;

        // The host adds to a prefab (Resources path, blank asset) what the game needs there before it
        // asks for it by name: a character's script and the pelvis bone found among its children.
        public static Action<string, GameObject> PrefabLoader;

        // What the game's code threw; Unity logs it and goes on with the frame.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        // Makes the object that a scene holds at the path (a placeholder) and adds the scripts.
        public static GameObject AddSceneObject(string path, params Type[] scripts)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject root = sRoots.Find(go => go.name == parts[0]) ?? GameObject.Placeholder(parts[0], null);
            Transform t = parts.Length > 1 ? root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)) : root.transform;
            foreach (Type script in scripts)
                t.gameObject.AddComponent(script);
            return t.gameObject;
        }

        // The scene's root objects, for the host's plain renderer.
        public static GameObject[] Roots() { return sRoots.ToArray(); }

        // The object at "/Root/Child/..." if it exists; no placeholder is made. "Name#N" is the
        // Nth (from 1) root or child of that name, as objects made from one prefab share their name.
        public static GameObject FindExisting(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject go = null;
            for (int i = 0; (go != null || i == 0) && i < parts.Length; i++)
            {
                string name = parts[i];
                int hash = name.LastIndexOf('#');
                int n;
                if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0)
                    name = name.Substring(0, hash);
                else
                    n = 1;
                List<GameObject> found = i == 0 ? sRoots.FindAll(root => root.name == name) : go.transform.mChildren.FindAll(t => t.name == name).ConvertAll(t => t.gameObject);
                go = found.Count >= n ? found[n - 1] : null;
            }
            return go;
        }

        /// <summary>
        /// Unlike Unity's player loop, a step sends no FixedUpdate, OnGUI or rendering messages and
        /// runs no physics, and time moves only by the deltaSeconds given.
        /// </summary>
        public static void Step(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.mbStarted || !IsRunning(mb))
                    continue;
                mb.mbStarted = true;
                Call(mb, "Start", null);
            }
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.mbStarted && IsRunning(mb))
                    Call(mb, "Update", null);
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.mbStarted && IsRunning(mb))
                    Call(mb, "LateUpdate", null);
            RunCoroutines(true);
            // Destroys fall due here, after LateUpdate and the end-of-frame coroutines. Unity
            // carries them out before rendering, so its end-of-frame coroutines no longer see an
            // object destroyed that frame, while here they still do.
            foreach (KeyValuePair<Object, float> entry in sDestroyQueue.ToArray())
            {
                if (entry.Value > Time.time)
                    continue;
                sDestroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            while (sLevelsToLoad.Count > 0)
                LoadLevelNow();
            Input.EndFrame();
            Time.frameCount++;
        }

        // The application gains or loses focus (the phone's home key, a call).
        public static void Focus(bool bFocus)
        {
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                Call(mb, "OnApplicationFocus", bFocus);
                Call(mb, "OnApplicationPause", !bFocus);
            }
        }

        // Drops every object (as destroyed, so that the game's singletons make new ones) and every
        // queue, for a fresh start in the tests.
        public static void Reset()
        {
            foreach (GameObject go in AllSceneObjects())
            {
                go.mbDestroyed = true;
                foreach (Component c in go.mComponents)
                    c.mbDestroyed = true;
            }
            sRoots.Clear();
            sDestroyQueue.Clear();
            sCoroutines.Clear();
            sInvokes.Clear();
            sLevelsToLoad.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            Time.Reset();
            Application.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }

        internal static void RequestQuit()
        {
            if (QuitRequested)
                return;
            // Unity shuts the player down after OnApplicationQuit. Here Quit only sets this flag
            // and sends that message, and frames keep stepping until the host stops calling Step.
            QuitRequested = true;
            foreach (MonoBehaviour mb in ActiveBehaviours())
                Call(mb, "OnApplicationQuit", null);
        }

        internal static void RequestLevel(string name, bool bAdditive)
        {
            sLevelsToLoad.Add(new KeyValuePair<string, bool>(name, bAdditive));
        }

        static void LoadLevelNow()
        {
            string name = sLevelsToLoad[0].Key;
            bool bAdditive = sLevelsToLoad[0].Value;
            sLevelsToLoad.RemoveAt(0);
            if (!bAdditive)
            {
                foreach (GameObject root in sRoots.ToArray())
                    if (!root.mbKeepOnLoad)
                        DestroyNow(root);
                Application.loadedLevelName = name;
            }
            if (SceneLoader != null)
                SceneLoader(name);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.mbAsset && !sRoots.Contains(go))
                sRoots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { sRoots.Remove(go); }

        internal static List<GameObject> AllSceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in sRoots.ToArray())
                AddTree(root, all);
            return all;
        }

        static void AddTree(GameObject go, List<GameObject> all)
        {
            if (go.mbDestroyed)
                return;
            all.Add(go);
            foreach (Transform child in go.transform.mChildren.ToArray())
                AddTree(child.gameObject, all);
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllSceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.mComponents)
                        if (c is MonoBehaviour mb)
                            list.Add(mb);
            return list;
        }

        static bool IsRunning(MonoBehaviour mb) { return !mb.mbDestroyed && mb.mbEnabled && mb.gameObject.activeInHierarchy; }

        // Brings the scripts of the object and its children in line with their active and enabled
        // state: Awake once when first active, then OnEnable and OnDisable as the state changes.
        internal static void Refresh(GameObject go)
        {
            if (go.mbDestroyed)
                return;
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.mbDestroyed)
                    continue;
                if (go.activeInHierarchy && !mb.mbAwoken)
                {
                    mb.mbAwoken = true;
                    Call(mb, "Awake", null);
                }
                bool bWant = go.activeInHierarchy && mb.mbEnabled && mb.mbAwoken && !mb.mbDestroyed;
                if (bWant && !mb.mbOnEnabled)
                {
                    mb.mbOnEnabled = true;
                    Call(mb, "OnEnable", null);
                }
                else if (!bWant && mb.mbOnEnabled)
                {
                    mb.mbOnEnabled = false;
                    Call(mb, "OnDisable", null);
                }
                if (!go.activeInHierarchy)
                    StopCoroutines(mb, co => true);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
                Refresh(child.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj)
                sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            // A Transform passed here is left as it is, with no message. Unity also refuses to
            // destroy a Transform, but it logs an error for it.
            if (obj is GameObject go)
            {
                DestroyTree(go);
                if (go.transform.mParent != null)
                    go.transform.mParent.mChildren.Remove(go.transform);
                sRoots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.mComponents.Remove(c);
            }
            else if (!(obj is Transform))
            {
                obj.mbDestroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.mChildren.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.mComponents.ToArray())
                DestroyComponent(c);
            go.mbDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.mbOnEnabled)
                {
                    mb.mbOnEnabled = false;
                    Call(mb, "OnDisable", null);
                }
                if (mb.mbAwoken)
                    Call(mb, "OnDestroy", null);
            }
            c.mbDestroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (sMethods.TryGetValue(key, out MethodInfo method))
                return method;
            for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && (method == null || m.GetParameters().Length > 0))
                        method = m;
            sMethods[key] = method;
            return method;
        }

        // Calls a script's message (Update, Awake, a SendMessage, a button's handler); a message
        // that returns IEnumerator runs as a coroutine. Returns whether the script has it.
        public static bool Call(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo method = FindMethod(mb.GetType(), methodName);
            if (method == null)
                return false;
            object result = null;
            try
            {
                result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            if (result is IEnumerator routine && mb)
                StartCoroutine(mb, routine);
            return true;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.mOwner = owner;
            co.mRoutine = routine;
            co.mMethodName = routine.GetType().Name.TrimStart('<').Split('>')[0];
            co.mStack.Push(routine);
            sCoroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.mStack.Count > 0 && !co.mbDone)
            {
                IEnumerator top = co.mStack.Peek();
                bool bMore;
                try
                {
                    bMore = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    break;
                }
                if (!bMore)
                {
                    co.mStack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.mStack.Push(nested);
                    continue;
                }
                co.mWait = top.Current;
                co.mWaitUntil = co.mWait is WaitForSeconds w ? Time.time + w.mSeconds : Time.frameCount;
                return;
            }
            co.mbDone = true;
            sCoroutines.Remove(co);
        }

        static void RunCoroutines(bool bEndOfFrame)
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mbDone)
                    continue;
                if (!co.mOwner || !co.mOwner.gameObject.activeInHierarchy)
                {
                    co.mbDone = true;
                    sCoroutines.Remove(co);
                    continue;
                }
                // Any other yielded value, such as an AsyncOperation or WaitForFixedUpdate,
                // resumes on the next frame's pass as a null yield does. Unity waits for the
                // operation to finish or for the next FixedUpdate.
                bool bReady;
                if (co.mWait is WaitForEndOfFrame)
                    bReady = bEndOfFrame;
                else if (bEndOfFrame)
                    bReady = false;
                else if (co.mWait is WaitForSeconds)
                    bReady = Time.time >= co.mWaitUntil;
                else if (co.mWait is Coroutine other)
                    bReady = other.mbDone;
                else
                    bReady = Time.frameCount > co.mWaitUntil;
                if (bReady)
                    Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mOwner == owner && match(co))
                {
                    co.mbDone = true;
                    sCoroutines.Remove(co);
                }
            }
        }

        class Invocation
        {
            public MonoBehaviour mOwner;
            public string mMethodName;
            public float mTime;
            public float mRepeatRate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            sInvokes.Add(new Invocation { mOwner = owner, mMethodName = methodName, mTime = Time.time + time, mRepeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            sInvokes.RemoveAll(i => i.mOwner == owner && (methodName == null || i.mMethodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return sInvokes.Exists(i => i.mOwner == owner && i.mMethodName == methodName);
        }

        static void RunInvokes()
        {
            foreach (Invocation invocation in sInvokes.ToArray())
            {
                if (!invocation.mOwner)
                {
                    sInvokes.Remove(invocation);
                    continue;
                }
                if (!sInvokes.Contains(invocation) || Time.time < invocation.mTime)
                    continue;
                if (invocation.mRepeatRate < 0f)
                    sInvokes.Remove(invocation);
                else
                    invocation.mTime += Math.Max(invocation.mRepeatRate, Time.deltaTime);
                Call(invocation.mOwner, invocation.mMethodName, null);
            }
        }
    }
}
