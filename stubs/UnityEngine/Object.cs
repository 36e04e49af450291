// Stand-in for the Unity engine: UnityEngine.Object, with Unity's "a destroyed object equals null",
// Instantiate (a copy of the hierarchy and its serialized fields), Destroy at the end of the frame
// and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int sNextID = 1;
        int mID = sNextID++;
        string mName = string.Empty;
        internal bool mbDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        public int GetInstanceID() { return mID; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.mbDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool bNoA = !a;
            bool bNoB = !b;
            if (bNoA || bNoB)
                return bNoA && bNoB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }
        public override int GetHashCode() { return mID; }
        /// <summary>
        /// The stub writes only the type's short name, as in "Cube (GameObject)". Unity writes the
        /// full name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyObject(Object obj) { Engine.Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        /// <summary>
        /// Given a child, the stub marks its whole root hierarchy to be kept. Unity's
        /// DontDestroyOnLoad works only on root objects or on components of root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
                go.transform.root.gameObject.mbKeepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { Object[] found = FindObjectsOfType(type); return found.Length > 0 ? found[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.mComponents)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original) { return Clone(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Clone(original, null);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

        static Object Clone(Object original, Transform parent)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGO = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGO == null)
            {
                // Objects that are not GameObjects or components are copied field by field here.
                // This includes private and non-serialized fields, and reference fields stay
                // shared with the original. Unity's Instantiate copies them through its serializer
                // instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.mID = sNextID++;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject cloneGO = CopyHierarchy(sourceGO, map);
            cloneGO.name = sourceGO.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            cloneGO.transform.SetParent(parent, false);
            Engine.AddRoot(cloneGO);
            Engine.Refresh(cloneGO);
            return original is GameObject ? cloneGO : map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.mbActiveSelf = source.mbActiveSelf;
            copy.mbPlaceholder = source.mbPlaceholder;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.mComponents)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.mGameObject = copy;
                copy.mComponents.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.mChildren)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.mParent = copy.transform;
                copy.transform.mChildren.Add(childCopy.transform);
            }
            return copy;
        }

        // Unity copies the serialized fields: public ones and those marked [SerializeField].
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour b)
                ((Behaviour)target).mbEnabled = b.mbEnabled;
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized)
                        continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    // Values that are not Unity objects, arrays or generic lists are assigned as
                    // they are. So an instance of a serializable class, or any public reference
                    // such as a dictionary, is shared by source and clone. Unity deep-copies
                    // serializable classes and skips fields it cannot serialize.
                    field.SetValue(target, Remap(field.GetValue(source), map));
                }
            }
        }

        // A new script's serialized arrays and lists of what Unity serializes (numbers, enums,
        // strings, Unity objects, Unity's structs) are empty, not null, as Unity's serializer makes
        // them (Hero.mEnemyList).
        internal static void InitSerializedFields(Component c)
        {
            for (Type type = c.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || field.GetValue(c) != null)
                        continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    Type fieldType = field.FieldType;
                    bool bList = fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>);
                    Type element = fieldType.IsArray && fieldType.GetArrayRank() == 1 ? fieldType.GetElementType() : bList ? fieldType.GetGenericArguments()[0] : null;
                    if (element == null || !(element.IsPrimitive || element.IsEnum || element == typeof(string) || typeof(Object).IsAssignableFrom(element) || (element.IsValueType && element.Namespace == "UnityEngine")))
                        continue;
                    field.SetValue(c, fieldType.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(fieldType));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
