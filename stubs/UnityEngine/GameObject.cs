// Stand-in for the Unity engine: GameObject. An object that a scene or a prefab would have held is
// a placeholder: under it a missing child is made on demand, and GetComponent<T>() adds a T
// that it lacks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mbActiveSelf = true;
        internal bool mbPlaceholder;
        internal bool mbAsset;
        internal bool mbKeepOnLoad;
        Transform mTransform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool bAddToScene)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (bAddToScene)
                Engine.AddRoot(this);
        }

        // A blank object standing for one that a scene or a prefab holds.
        internal static GameObject Placeholder(string name, Transform parent)
        {
            GameObject go = new GameObject(name, false);
            go.mbPlaceholder = true;
            if (parent != null)
            {
                go.mbAsset = parent.gameObject.mbAsset;
                go.transform.SetParent(parent, false);
            }
            else
            {
                Engine.AddRoot(go);
            }
            return go;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return mTransform; } }
        public bool activeSelf { get { return mbActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (mbAsset || mbDestroyed || !mbActiveSelf)
                    return false;
                Transform parent = mTransform.mParent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mbActiveSelf == value)
                return;
            mbActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.mRequiredType) == null)
                    AddComponent(required.mRequiredType);
            Component c = (Component)Activator.CreateInstance(componentType);
            c.mGameObject = this;
            if (c is MonoBehaviour)
                InitSerializedFields(c);
            mComponents.Add(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
                if (type.IsInstanceOfType(c))
                    return c;
            if (mbPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in mComponents)
                if (c.GetType().Name == type)
                    return c;
            return null;
        }

        public T[] GetComponents<T>() { return mComponents.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(type, false, found);
            if (found.Count > 0)
                return found[0];
            // When a placeholder has no matching component anywhere below it, GetComponent adds
            // the type to this object itself; Unity returns null instead.
            return mbPlaceholder ? GetComponent(type) : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(typeof(T), includeInactive, found);
            return found.ConvertAll(c => (T)(object)c).ToArray();
        }

        internal void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !mbActiveSelf)
                return;
            foreach (Component c in mComponents)
                if (type.IsInstanceOfType(c))
                    found.Add(c);
            foreach (Transform child in mTransform.mChildren)
                child.gameObject.Collect(type, includeInactive, found);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool bReceived = false;
            foreach (Component c in mComponents.ToArray())
                if (c is MonoBehaviour mb)
                    bReceived |= Engine.Call(mb, methodName, value);
            if (!bReceived && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds by path ("/Root/Child" from the scene's roots, "Name" anywhere); a missing part of a
        // scene's path is a placeholder.
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            GameObject root = null;
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (go.name != rootName)
                    continue;
                if (name.StartsWith("/") && go.transform.mParent != null)
                    continue;
                // If no object with this name is active, an inactive one is still returned.
                // Unity's GameObject.Find returns only active objects.
                if (root == null || (go.activeInHierarchy && !root.activeInHierarchy))
                    root = go;
            }
            if (root == null)
                root = Placeholder(rootName, null);
            if (slash < 0)
                return root;
            Transform found = root.transform.Find(path.Substring(slash + 1));
            return found != null ? found.gameObject : null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
