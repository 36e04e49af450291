// Stand-in for the Unity engine: Resources. A TextAsset is read from the file under the build
// output's Resources folder; what else a path holds (a prefab, a sound, a texture, an animator
// controller) is a blank asset of its kind, the same one for each load of the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (type == null)
                type = file != null ? typeof(TextAsset) : GuessType(path);
            string key = type.Name + ":" + path;
            if (sAssets.TryGetValue(key, out Object asset))
                return asset;
            if (type == typeof(TextAsset))
            {
                if (file == null)
                    return null;
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (type == typeof(GameObject) || type == typeof(Object))
            {
                asset = GameObject.Placeholder(Path.GetFileName(path), null);
                ((GameObject)asset).mbAsset = true;
                Engine.RemoveRoot((GameObject)asset);
                if (Engine.PrefabLoader != null)
                    Engine.PrefabLoader(path, (GameObject)asset);
            }
            else if (type == typeof(Texture))
            {
                asset = new Texture2D();
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type);
            }
            asset.name = Path.GetFileName(path);
            sAssets[key] = asset;
            return asset;
        }

        // What a path holds by the game's folders, for the loads that give no type.
        static Type GuessType(string path)
        {
            if (path.StartsWith("Sound/"))
                return typeof(AudioClip);
            if (path.Contains("Static Sprite/"))
                return typeof(Texture2D);
            return typeof(GameObject);
        }

        static string FindFile(string path)
        {
            foreach (string extension in new[] { ".bytes", ".txt" })
            {
                string file = Path.Combine(folder, path + extension);
                if (File.Exists(file))
                    return file;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Reset() { sAssets.Clear(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }

    public class TextAsset : Object
    {
        byte[] mBytes;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(byte[] bytes) { mBytes = bytes; }

        public byte[] bytes { get { return mBytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes); } }
    }
}
