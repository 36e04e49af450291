// Stand-in for the Unity engine: Application. A level load asks the host for the scene's root
// objects (Engine.SceneLoader) at the end of the frame; Quit and OpenURL are recorded for the host.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static string lastOpenedURL { get; private set; }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }

        // Where PlayerPrefs keeps its file; the host or a test points it elsewhere.
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static void LoadLevel(string name) { Engine.RequestLevel(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLevel(name, true); }
        public static void Quit() { Engine.RequestQuit(); }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.Error.WriteLine("OpenURL " + url);
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            loadedLevelName = string.Empty;
            lastOpenedURL = null;
        }
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }
}
