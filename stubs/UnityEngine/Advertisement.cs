// Stand-in for Unity Ads (UnityEngine.Advertisements): this device supports no ads.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported { get { return false; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode) { isInitialized = true; }

        // No ad is ready, so nothing shows.
        public static void Show() { }
    }
}
