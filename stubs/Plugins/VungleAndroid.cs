// Stand-in for the Vungle ad SDK's Android plugin: no ad is ever available.
public static class VungleAndroid
{
    public static void init(string appId) { }
    public static void playAd(bool incentivized, string user) { }
}
