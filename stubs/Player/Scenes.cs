// Part of the host stand-in: what each scene of the Unity project holds, as root objects with
// their scripts. The stage scenes ("Stage3" ...) are art only and hold nothing here.
using UnityEngine;

public static class Scenes
{
    public const string First = "Start";

    // The channel (login) server that the game connects to: the game reads this setting.
    public static void SetChannelServer(string host, int port)
    {
        PlayerPrefs.SetString(NetworkManager.CHANNEL_SERVER_IP_KEY, host);
        PlayerPrefs.SetInt(NetworkManager.CHANNEL_SERVER_PORT_KEY, port);
    }

    public static void Load(string name)
    {
        switch (name)
        {
            case First:
                Engine.AddSceneObject("Start", typeof(AppStart));
                break;
            case "Login":
                Engine.AddSceneObject("UI Root", typeof(UIRoot));
                Engine.AddSceneObject("UI Root/LoginUI", typeof(LoginUI));
                break;
            case "Main":
                Engine.AddSceneObject("UI Root/LobbyUI", typeof(LobbyUI));
                Engine.AddSceneObject("UI Root/HeroManageUI", typeof(HeroManageUI));
                Engine.AddSceneObject("UI Root/InventoryUI", typeof(InventoryUI));
                Engine.AddSceneObject("UI Root/ShopUI", typeof(ShopUI));
                Engine.AddSceneObject("UI Root/DailyDungeonUI", typeof(DailyDungeonUI));
                Engine.AddSceneObject("UI Root/ExploreDungeonUI", typeof(ExploreDungeonUI));
                Engine.AddSceneObject("UI Root/ResourceUI", typeof(ResourceUI));
                Engine.AddSceneObject("UI Root/UICamera", typeof(Camera));
                Engine.AddSceneObject("UI Root", typeof(UIRoot), typeof(MainRootUI));
                Engine.AddSceneObject("DungeonGate/BossPos");
                break;
            case "Field":
                Engine.AddSceneObject("UI Root/Camera", typeof(Camera));
                Engine.AddSceneObject("UI Root/HUDUI");
                Engine.AddSceneObject("MainCamera", typeof(Camera), typeof(FollowTarget)).tag = "MainCamera";
                Engine.AddSceneObject("UI Root/FieldUI", typeof(FieldUI));
                Engine.AddSceneObject("UI Root", typeof(UIRoot));
                break;
        }
    }
}
