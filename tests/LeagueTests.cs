using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The lobby's league (ranks of this and last week, the tapped rank's hero, presents, the new record
// and last week's reward), the mails and the missions, through the game's start and lobby against the
// server stand-in on loopback, with two devices (two data folders) for two ranked users.
[Collection("GameManager")]
public class LeagueTests
{
    static string Label(Transform oTransform, string sPath)
    {
        return oTransform.Find(sPath).GetComponent<UILabel>().text;
    }

    static void StepUntil(Func<bool> deDone)
    {
        for (int i = 0; i < 500 && !deDone() && Engine.Exceptions.Count == 0; i++)
        {
            Engine.Step(0.02f);
            Thread.Sleep(10);
        }
        Assert.Empty(Engine.Exceptions);
        Assert.True(deDone());
    }

    static Account AccountOf(Server oServer, string sNick)
    {
        return new List<Account>(oServer.mHandlers.mIDDic.Values).Find(o => o.mNick == sNick);
    }

    // A battle's end as ResultPopupUI sends it: GAMESTART's key, then GAMEREWARD with the score,
    // which the client keeps as its miScore.
    static void PlayBattle(int iScore)
    {
        Assert.True(GameServerTests.Send(PacketType.PT_G_TCP_GAMESTART, null));
        SendReward oReward = new SendReward();
        oReward.miRewardKey = GameManager.Instance.miRewardKey;
        oReward.mlHeroIndex = GameManager.Instance.mUIHero.mHeroData.mlHeroIndex;
        oReward.miScore = (uint)iScore;
        Assert.True(GameServerTests.Send(PacketType.PT_G_TCP_GAMEREWARD, oReward));
        GameManager.Instance.miScore = iScore;
    }

    [Fact]
    public void TheLobbyShowsTheRanksTheHeroAPresentTheNewRecordLastWeeksRewardTheMailAndAMission()
    {
        string sPathA = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string sPathB = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            // The second device plays first.
            StartTests.StartGame(sPathB, iaPort[0]);
            string sNickB = GameManager.Instance.mUserNick;
            PlayBattle(300);
            NetworkManager.Instance.CloseAll();

            StartTests.StartGame(sPathA, iaPort[0]);
            GameManager oGame = GameManager.Instance;
            LobbyUI oLobby = MainRootUI.mLobbyUI.GetComponent<LobbyUI>();
            Transform oGrid = oLobby.transform.Find("League/ScrollView/Grid");
            Assert.Equal(new[] { sNickB, "1", "300" }, new[] { Label(oGrid.GetChild(0), "NickLabel"), Label(oGrid.GetChild(0), "RankLabel"), Label(oGrid.GetChild(0), "ScoreLabel") });
            Assert.Equal(new[] { oGame.mUserNick, "9999", "0" }, new[] { Label(oGrid.GetChild(1), "NickLabel"), Label(oGrid.GetChild(1), "RankLabel"), Label(oGrid.GetChild(1), "ScoreLabel") });

            // The tapped rank's hero, as the server tells it.
            oGrid.GetChild(0).GetComponent<RankItemUI>().ClidkRankItem();
            Transform oInfo = oLobby.transform.Find("RankHeroInfo");
            StepUntil(() => oInfo.gameObject.activeSelf);
            Assert.Equal(sNickB, Label(oInfo, "NickLabel"));
            Assert.StartsWith("Lv.1", Label(oInfo, "InfoLabel"));

            // A present: a mail on the server, one less for the day, the box on the row.
            Account oAccountB = AccountOf(oServer, sNickB);
            oLobby.ClickPresentButton();
            StepUntil(() => oAccountB.mMailList.Count == 1);
            StepUntil(() => oGame.mWaitingPopup == null);
            Assert.Equal(oGame.mUserNick, oAccountB.mMailList[0].mSenderNick);
            Assert.Equal(oGame.mServerValue.miLeagueUserPresentCount - 1, oGame.miLeagueUserPresentCount);
            Assert.True(oGrid.GetChild(0).Find("PresentBoxSprite").gameObject.activeSelf);

            // A mission's value reaches the server and its achievement unlocks.
            oGame.ResetMissionChangeValueFlag();
            oGame.SetMissionValue("GOLD_BUY", oGame.GetMissionValue("GOLD_BUY") + 1, MissionGroupTable.ValueSetType.GreatEqual);
            oGame.SendMissionValue();
            Account oAccountA = AccountOf(oServer, oGame.mUserNick);
            StepUntil(() => oAccountA.mMissionDic[5401].miValue == 1);
            Assert.Contains("achievement_first_gold_buy", GooglePlayGames.PlayGamesPlatform.Instance.UnlockedAchievements);

            // A better score: back in the lobby, the new record over the row passed.
            PlayBattle(500);
            MainRootUI.HideAllShowUI(MainRootUI.UIType.Lobby);
            Transform oPopup = oGame.mNewRecordPopup.transform;
            Assert.Equal(new[] { "1", oGame.mUserNick, "500" }, new[] { Label(oPopup, "MyRank/RankLabel"), Label(oPopup, "MyRank/NickLabel"), Label(oPopup, "MyRank/ScoreLabel") });
            Assert.Equal(new[] { "2", sNickB, "300" }, new[] { Label(oPopup, "DownRank/RankLabel"), Label(oPopup, "DownRank/NickLabel"), Label(oPopup, "DownRank/ScoreLabel") });
            oPopup.GetComponent<NewRecordPopupUI>().ClickOKButton();
            NetworkManager.Instance.CloseAll();

            // The week ends: the next start shows last week's place and reward, and OK takes it.
            oServer.mHandlers.mLeagueResetTime = DateTime.Now.AddSeconds(-1);
            StartTests.StartGame(sPathA, iaPort[0]);
            oGame = GameManager.Instance;
            StepUntil(() => oGame.mLeagueRewardPopup != null && oGame.mWaitingPopup == null);
            oPopup = oGame.mLeagueRewardPopup.transform;
            Assert.Equal(new[] { "1", "500", "50 " + LM.GetDic("큐빅") }, new[] { Label(oPopup, "RankLabel"), Label(oPopup, "ScoreLabel"), Label(oPopup, "RewardLabel") });
            int iCubic = oGame.miCubic;
            oPopup.GetComponent<LeagueRewardPopupUI>().ClickOKButton();
            StepUntil(() => oGame.mLeagueRewardPopup == null && oGame.mWaitingPopup == null);
            Assert.Equal(iCubic + 50, oGame.miCubic);
            Assert.Equal(oAccountA.miCubic, oGame.miCubic);
            Assert.Empty(oAccountA.mLeagueRewardList);
            // The lobby still lists this week's ranks, whose scores start again from 0.
            oGrid = MainRootUI.mLobbyUI.transform.Find("League/ScrollView/Grid");
            Assert.Equal(new[] { "0", "0" }, new[] { Label(oGrid.GetChild(0), "ScoreLabel"), Label(oGrid.GetChild(1), "ScoreLabel") });
            Assert.Equal(1, oGame.GetMissionValue("GOLD_BUY"));
            NetworkManager.Instance.CloseAll();

            // The second device's start brings the present's mail.
            StartTests.StartGame(sPathB, iaPort[0]);
            Mail oMail = Assert.Single(GameManager.Instance.mMailList);
            Assert.Equal(oAccountA.mNick, oMail.mSenderNick);
            Assert.Equal(ITEMCODE.USERPRESENT_BOX, oMail.miItemCode);
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sPathA, true);
            Directory.Delete(sPathB, true);
        }
    }

    // A present's mail in the lobby's mail popup: taking it puts the box into the inventory and the
    // mail leaves the list, on the server too.
    [Fact]
    public void TakingAMailFromTheMailPopupAddsItsItemAndRemovesTheMail()
    {
        string sPathA = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string sPathB = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            StartTests.StartGame(sPathA, iaPort[0]);
            string sNickA = GameManager.Instance.mUserNick;
            NetworkManager.Instance.CloseAll();
            StartTests.StartGame(sPathB, iaPort[0]);
            string sNickB = GameManager.Instance.mUserNick;
            Assert.True(GameServerTests.Send(PacketType.PT_G_TCP_LEAGUE_PRESENT, new SendLeaguePresent(GameManager.Instance.miLeagueIndex, GameManager.Instance.miLeagueGroup, sNickA)));
            NetworkManager.Instance.CloseAll();

            StartTests.StartGame(sPathA, iaPort[0]);
            GameManager oGame = GameManager.Instance;
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickMailButton();
            Transform oRow = oGame.mMailPopup.transform.Find("ScrollView/Grid").GetChild(0);
            Assert.Equal(sNickB, Label(oRow, "NickLabel"));
            oRow.GetComponent<MailItemUI>().ClickGetButton();
            StepUntil(() => oGame.mWaitingPopup == null);
            Assert.False(oRow.gameObject.activeSelf);
            Assert.Empty(oGame.mMailList);
            Assert.Empty(AccountOf(oServer, sNickA).mMailList);
            Assert.Contains(oGame.mInvenItemList, o => o.miCode == ITEMCODE.USERPRESENT_BOX);
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sPathA, true);
            Directory.Delete(sPathB, true);
        }
    }

    // Last week's reward list leaves this week's ranks, so after the reward a better score still
    // brings the new record popup.
    [Fact]
    public void ThisWeeksRanksStayAfterTheRewardListAndANewBestBringsTheNewRecord()
    {
        string sPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            StartTests.StartGame(sPath, iaPort[0]);
            PlayBattle(300);
            NetworkManager.Instance.CloseAll();

            oServer.mHandlers.mLeagueResetTime = DateTime.Now.AddSeconds(-1);
            StartTests.StartGame(sPath, iaPort[0]);
            GameManager oGame = GameManager.Instance;
            StepUntil(() => oGame.mLeagueRewardPopup != null && oGame.mWaitingPopup == null);
            oGame.mLeagueRewardPopup.GetComponent<LeagueRewardPopupUI>().ClickOKButton();
            StepUntil(() => oGame.mLeagueRewardPopup == null && oGame.mWaitingPopup == null);
            Assert.Equal(oGame.mUserNick, Assert.Single(oGame.mLeagueRankList).mNick);

            PlayBattle(100);
            MainRootUI.HideAllShowUI(MainRootUI.UIType.Lobby);
            Assert.Equal("100", Label(oGame.mNewRecordPopup.transform, "MyRank/ScoreLabel"));
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sPath, true);
        }
    }

    // A lobby with no server: GameManager's tables, the Main scene's UI Root, the present count of
    // a server value of 5, and a new day.
    static LobbyUI Lobby(out GameManager oGame)
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try { oGame = GameManager.Instance; }
        catch (Exception) { oGame = GameManager.Instance; }
        oGame.Init();
        oGame.mUserNick = "Me";
        oGame.mServerValue.miLeagueUserPresentCount = 5;
        oGame.miDay = 2;
        Engine.AddSceneObject("UI Root", typeof(MainRootUI));
        MainRootUI.mLobbyUI.SetActive(true);
        return MainRootUI.mLobbyUI.GetComponent<LobbyUI>();
    }

    static LeagueRank Rank(string sNick, int iScore, int iRank = 0)
    {
        LeagueRank oRank = new LeagueRank();
        oRank.mNick = sNick;
        oRank.miScore = iScore;
        oRank.miRank = iRank;
        oRank.miHeroCode = GameManager.Instance.mHeroTable.GetByIndex(0).miCode;
        return oRank;
    }

    // This week: best score first, equal scores share a rank and the next skips ahead, a zero score
    // past the first row is the last rank. Last week: by the server's ranks.
    [Fact]
    public void RankListSortsThisWeekByScoreWithSharedRanksAndLastWeekByRank()
    {
        GameManager oGame;
        LobbyUI oLobby = Lobby(out oGame);
        oGame.mLeagueRankList.AddRange(new[] { Rank("C", 100), Rank("B", 300), Rank("E", 0), Rank("A", 500), Rank("B2", 300) });

        oLobby.UpdateRankList();

        Transform oGrid = oLobby.transform.Find("League/ScrollView/Grid");
        List<string> Rows = new List<string>();
        for (int i = 0; i < oGrid.childCount; i++)
        {
            Rows.Add(Label(oGrid.GetChild(i), "RankLabel") + " " + Label(oGrid.GetChild(i), "ScoreLabel"));
        }
        Assert.Equal(new[] { "1 500", "2 300", "2 300", "4 100", "9999 0" }, Rows);

        oGame.mLeagueRankList.Clear();
        oGame.mLeagueRankList.Add(Rank("Z", 0));
        oGame.SortLeagueRankList(LeagueWeekType.ThisWeek);
        Assert.Equal(1, oGame.mLeagueRankList[0].miRank);

        oGame.mLastLeagueRankList.AddRange(new[] { Rank("C", 100, 3), Rank("A", 500, 1), Rank("B", 300, 2) });
        oGame.SortLeagueRankList(LeagueWeekType.LastWeek);
        Assert.Equal(new[] { "A", "B", "C" }, oGame.mLastLeagueRankList.ConvertAll(o => o.mNick));
    }

    // A new day gives the server value's presents again and forgets who got one; each present
    // takes one and marks its user, whose row shows the box. Past the day's limit, or to a user who
    // got one, the lobby sends nothing (the limit says so in a popup).
    [Fact]
    public void PresentsCountAgainstTheDaysLimitAndEachUserGetsOneADay()
    {
        GameManager oGame;
        LobbyUI oLobby = Lobby(out oGame);
        oGame.mLeagueRankList.AddRange(new[] { Rank("A", 500), Rank("B", 300) });
        PlayerPrefs.SetInt("LastLeagueUserPresentDay", 1);
        PlayerPrefs.SetInt("LeagueUserPresentCount", 0);
        PlayerPrefs.SetString("SendLeagueUserPresentList", ",A");

        oGame.UpdateLeagueUserPresentStatus();
        Assert.Equal(5, oGame.miLeagueUserPresentCount);
        Assert.False(oGame.IsSendPresentLeagueUser("A"));

        oGame.AddLeagueUserPresentList(oGame.mLeagueRankList[0]);
        oGame.UpdateLeagueUserPresentStatus();
        Assert.Equal(4, oGame.miLeagueUserPresentCount);
        Assert.True(oGame.IsSendPresentLeagueUser("A") && oGame.mLeagueRankList[0].mbSendPresent);
        Assert.False(oGame.IsSendPresentLeagueUser("B"));
        oLobby.UpdateRankList();
        Assert.True(oLobby.transform.Find("League/ScrollView/Grid").GetChild(0).Find("PresentBoxSprite").gameObject.activeSelf);

        // To A again: nothing. Past the limit, to B: the popup, and nothing sent.
        oGame.miSelectLeagueRankIndex = 0;
        oLobby.ClickPresentButton();
        Assert.Null(oGame.mWaitingPopup);
        Assert.Null(oGame.mMsgPopup);

        oGame.miLeagueUserPresentCount = 0;
        oGame.miSelectLeagueRankIndex = 1;
        oLobby.ClickPresentButton();
        Assert.Null(oGame.mWaitingPopup);
        Assert.Equal(LM.GetDic("오늘은 더 이상 선물할 수 없습니다."), oGame.mMsgPopup.transform.Find("MsgLabel").GetComponent<UILabel>().text);
        Assert.False(oGame.IsSendPresentLeagueUser("B"));
    }
}
