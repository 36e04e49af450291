/*
 * Drives the game from its first scene to the lobby against a local Server on loopback, and checks
 * that the lobby labels show that server's account. StartGame resets the engine and points the
 * persistent data path and the channel server at the test's values. It installs the scene and
 * prefab loaders, then steps frames until the lobby is active. The test starts twice over one data
 * directory, closing connections in between, and expects the second start to find the same single
 * account.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's start as the player runs it: the first scene, the login against the server stand-in on
// loopback, and the lobby.
[Collection("GameManager")]
public class StartTests
{
    internal static void StartGame(string sDataPath, int iChannelPort)
    {
        Engine.Reset();
        Application.persistentDataPath = sDataPath;
        Scenes.SetChannelServer("127.0.0.1", iChannelPort);
        Engine.SceneLoader = Scenes.Load;
        Engine.PrefabLoader = Scenes.LoadPrefab;
        Scenes.Load(Scenes.First);

        // Runs at most 500 frames of 0.02 s, which is 10 simulated seconds. Each frame sleeps 10
        // ms so the server on loopback gets real time to answer. The loop stops early once the
        // lobby object exists and is active.
        for (int i = 0; i < 500 && !(MainRootUI.mLobbyUI && MainRootUI.mLobbyUI.activeSelf); i++)
        {
            Engine.Step(0.02f);
            Thread.Sleep(10);
        }
        Assert.Empty(Engine.Exceptions);
        Assert.True(MainRootUI.mLobbyUI.activeSelf);
    }

    // The text of the label at the path (from a scene root).
    internal static string Label(string sPath)
    {
        return Engine.FindExisting(sPath).GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheStartRegistersLogsInAndShowsTheLobbyAndASecondStartFindsTheSameAccount()
    {
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            StartGame(sDataPath, iaPort[0]);
            Account oAccount = Assert.Single(oServer.mHandlers.mIDDic.Values);
            Assert.Equal(oAccount.mNick, Label("/UI Root/LobbyUI/UserInfo/NickLabel"));
            Assert.Equal(oAccount.miGold.ToString(), Label("/UI Root/ResourceUI/Gold/GoldLabel"));
            Assert.Equal(oAccount.miCubic.ToString(), Label("/UI Root/ResourceUI/Cubic/CubicLabel"));

            NetworkManager.Instance.CloseAll();
            StartGame(sDataPath, iaPort[0]);
            Assert.Same(oAccount, Assert.Single(oServer.mHandlers.mIDDic.Values));
            Assert.Equal(oAccount.mNick, Label("/UI Root/LobbyUI/UserInfo/NickLabel"));
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sDataPath, true);
        }
    }
}
