// Part of the host stand-in: what each scene of the Unity project holds, as root objects with
// their scripts. Of the stage scenes ("Stage3" ...), art otherwise, only the spawn points are here;
// of the prefabs, only the parts that the game finds by looking through them.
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
                Engine.AddSceneObject("UI Root/DebugUI", typeof(DebugUI));
                Engine.AddSceneObject("UI Root", typeof(UIRoot));
                break;
            case "Stage3":
            case "Stage4":
            case "Stage5":
                // The spawn points, around the hero's start at the origin: enemies on rings of 8,
                // the box grids on 4 points.
                for (int i = 0; i < 32; i++)
                {
                    float fAngle = (i % 8) * Mathf.PI / 4f;
                    float fRadius = 4f + 2f * (i / 8);
                    Engine.AddSceneObject("EnemyRegen/Point" + i).transform.position = new Vector3(Mathf.Cos(fAngle) * fRadius, 0f, Mathf.Sin(fAngle) * fRadius);
                }
                for (int i = 0; i < 4; i++)
                {
                    float fAngle = (i + 0.5f) * Mathf.PI / 2f;
                    Engine.AddSceneObject("BoxRegen/Point" + i).transform.position = new Vector3(Mathf.Cos(fAngle) * 5f, 0f, Mathf.Sin(fAngle) * 5f);
                }
                break;
        }
    }

    // A character prefab holds its script, there from the copy on (GameManager lists the enemies
    // between a monster's copy and its set-up), and its rig, whose hips bone the hero and the
    // monsters look for by a name that contains "Pelvis".
    public static void LoadPrefab(string path, GameObject prefab)
    {
        if (path.StartsWith("Character/Prefab/Hero/"))
        {
            // The hero's animator controllers start in their "idle" state.
            prefab.AddComponent<Animator>().stateName = "idle";
            prefab.AddComponent<Hero>();
        }
        else if (path.StartsWith("Character/Prefab/Monster/"))
            prefab.AddComponent<Enemy>();
        else
            return;
        prefab.transform.Find("Bip01/Bip01 Pelvis");
    }
}
