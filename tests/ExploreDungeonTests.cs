using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The explore dungeon as the player reaches it: the start and login against the server stand-in,
// the lobby's explore button, and ExploreDungeonUI's buttons.
[Collection("GameManager")]
public class ExploreDungeonTests
{
    // Runs frames until the condition holds (a reply has come).
    static void Until(Func<bool> Condition)
    {
        for (int i = 0; i < 500 && !Condition() && Engine.Exceptions.Count == 0; i++)
        {
            Engine.Step(0.02f);
            Thread.Sleep(10);
        }
        Assert.Empty(Engine.Exceptions);
        Assert.True(Condition());
    }

    // A (re)start up to the explore screen, showing the dungeon of the table index. The restart
    // makes GameManager again.
    static ExploreDungeonUI Enter(string sDataPath, int iChannelPort, int iDungeonIndex)
    {
        NetworkManager.Instance.CloseAll();
        StartTests.StartGame(sDataPath, iChannelPort);
        MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickExploreDungeonButton();
        ExploreDungeonUI oUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
        oUI.transform.Find("DungeonList/ScrollView/Grid").GetChild(iDungeonIndex).GetComponent<ExploreDungeonItemUI>().ClickExploreDungeonItem();
        return oUI;
    }

    static string ActiveButton(ExploreDungeonUI oUI)
    {
        Transform oButtons = oUI.transform.Find("DungeonData/ExploreDungeonBtn");
        foreach (Transform oButton in oButtons)
        {
            if (oButton.gameObject.activeSelf)
            {
                return oButton.name;
            }
        }
        return null;
    }

    static string Label(Component oRoot, string sPath)
    {
        return oRoot.transform.Find(sPath).GetComponent<UILabel>().text;
    }

    static string Message()
    {
        return Label(GameManager.Instance.mMsgPopup.transform, "MsgLabel");
    }

    static int CubicDungeonIndex(GameManager oGame)
    {
        for (int i = 0; i < oGame.mExploreDungeonTable.miCount; i++)
        {
            if (oGame.mExploreDungeonTable.GetByIndex(i).miOpenCubic > 0)
            {
                return i;
            }
        }
        return -1;
    }

    // A locked dungeon opens for its cubic and stays open; a hero and a success ticket go out; the
    // countdown after a restart comes from the server; once the server's time is up the reward
    // lands in gold, hero exp and inventory on both ends and the dungeon is free again.
    [Fact]
    public void ADungeonOpensForItsCubicAndAnExpeditionStartsCountsDownAndRewardsOnBothEnds()
    {
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            StartTests.StartGame(sDataPath, iaPort[0]);
            GameManager oGame = GameManager.Instance;
            Account oAccount = Assert.Single(oServer.mHandlers.mIDDic.Values);
            // The cubic goes to the dungeon here, so the server gives the account the second hero
            // that ClickHeroSelectButton asks for (LobbyUI.ClickHeroOpenButton sells it), and a
            // success ticket.
            oAccount.mHeroList.Add(new AccountHero { mlHeroIndex = 1000, miCode = 100000020 });
            oAccount.AddItem(ITEMCODE.EXPLORE_SUCCESS25_TICKET, 1);
            int iIndex = CubicDungeonIndex(oGame);
            ExploreDungeonUI oUI = Enter(sDataPath, iaPort[0], iIndex);
            oGame = GameManager.Instance;
            ExploreDungeonData oDungeon = oUI.mCurExploreDungeonData;
            Assert.Equal("Open", ActiveButton(oUI));

            oUI.ClickExploreDungeonButton();
            Until(() => ActiveButton(oUI) == "Explore");
            Assert.Contains(oDungeon.miCode, oAccount.mOpenExploreSet);
            Assert.Equal(0, oAccount.miCubic);
            Assert.Equal(0, oGame.miCubic);

            oUI.ClickHeroSelectButton();
            Transform oGrid = oGame.mSelectItemPopup.transform.Find("ScrollView/Grid");
            Assert.Equal(2, oGrid.childCount);
            oGrid.GetChild(0).GetComponent<SelectItemUI>().ClickSelectItem();
            Assert.Equal("0%", Label(oUI, "DungeonData/SuccessPercentText/Text"));
            oUI.ClickTicketSelectButton();
            oGame.mSelectItemPopup.transform.Find("ScrollView/Grid").GetChild(0).GetComponent<SelectItemUI>().ClickSelectItem();
            Assert.Equal("25%", Label(oUI, "DungeonData/SuccessPercentText/Text"));

            oUI.ClickExploreDungeonButton();
            AccountHero oHero = oAccount.mHeroList[0];
            Until(() => oDungeon.mfRemainExploreTime > oDungeon.miClearMinute * 60);
            Assert.Equal(oDungeon.miCode, oHero.miExploreDungeonCode);
            Assert.Equal(0, oAccount.GetItemCount(ITEMCODE.EXPLORE_SUCCESS25_TICKET));
            Assert.Equal(0, oGame.GetUseItemTotalCount(ITEMCODE.EXPLORE_SUCCESS25_TICKET));
            Assert.Equal("ClearCubic", ActiveButton(oUI));

            // A restart counts down what the server has left; then the server's time is up.
            oHero.mExploreEndTime = DateTime.Now.AddMinutes(10);
            oUI = Enter(sDataPath, iaPort[0], iIndex);
            oGame = GameManager.Instance;
            oDungeon = oUI.mCurExploreDungeonData;
            Assert.InRange(oDungeon.mfRemainExploreTime, 10 * 60 + 50, 11 * 60);
            Engine.Step(0.02f);
            Assert.Equal(" 11" + LM.GetDic("분"), Label(oUI.transform.Find("DungeonList/ScrollView/Grid").GetChild(iIndex), "StatusLabel"));
            oHero.mExploreEndTime = DateTime.Now;
            oUI = Enter(sDataPath, iaPort[0], iIndex);
            oGame = GameManager.Instance;
            oDungeon = oUI.mCurExploreDungeonData;
            Assert.Equal("Reward", ActiveButton(oUI));

            int iGold = oAccount.miGold;
            oUI.ClickExploreDungeonButton();
            Until(() => oGame.mExploreRewardPopup != null);
            Assert.Equal(0u, oHero.miExploreDungeonCode);
            Assert.Equal(iGold + oDungeon.miRewardGold, oAccount.miGold);
            Assert.Equal(oAccount.miGold, oGame.miGold);
            Assert.Equal(oDungeon.miRewardExp, oHero.miExp);
            Assert.Equal(oHero.miExp, oGame.mHeroTable.Get(oHero.miCode).miExp);
            foreach (uint iCode in oAccount.mItemDic.Keys)
            {
                Assert.Equal(oAccount.GetItemCount(iCode), oGame.GetUseItemTotalCount(iCode));
            }
            Assert.Equal(LM.GetDic("보상 골드") + " : " + oDungeon.miRewardGold, Label(oGame.mExploreRewardPopup.transform, "RewardGoldText"));
            Assert.Equal(oGame.mExploreDungeonReward.mItemList.Count, oGame.mExploreRewardPopup.transform.Find("ScrollView/Grid").childCount);
            Assert.Equal("Explore", ActiveButton(oUI));
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sDataPath, true);
        }
    }

    // With one hero the hero list does not open; starting with no hero chosen, finishing at once
    // with too little cubic, and collecting into a full inventory give their messages and send
    // nothing.
    [Fact]
    public void TheExploreButtonRefusesWithTheCodesMessages()
    {
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            StartTests.StartGame(sDataPath, iaPort[0]);
            GameManager oGame = GameManager.Instance;
            Account oAccount = Assert.Single(oServer.mHandlers.mIDDic.Values);
            int iIndex = CubicDungeonIndex(oGame);
            ExploreDungeonData oDungeon = oGame.mExploreDungeonTable.GetByIndex(iIndex);
            oAccount.mOpenExploreSet.Add(oDungeon.miCode);
            ExploreDungeonUI oUI = Enter(sDataPath, iaPort[0], iIndex);
            oGame = GameManager.Instance;

            oUI.ClickHeroSelectButton();
            Assert.Null(oGame.mSelectItemPopup);
            Assert.Equal(LM.GetMsg(LM.EXPLOREDUNGEON_NOMORE_HERO), Message());
            oUI.ClickExploreDungeonButton();
            Assert.Equal(LM.GetMsg(LM.EXPLOREDUNGEON_SELECT_HERO), Message());
            Assert.Null(oDungeon.mHeroData);

            AccountHero oHero = oAccount.mHeroList[0];
            oHero.miExploreDungeonCode = oDungeon.miCode;
            oHero.mExploreEndTime = DateTime.Now.AddMinutes(oDungeon.miClearMinute);
            oAccount.miCubic = oDungeon.miClearCubic - 1;
            oUI = Enter(sDataPath, iaPort[0], iIndex);
            oGame = GameManager.Instance;
            Assert.Equal("ClearCubic", ActiveButton(oUI));
            oUI.ClickExploreDungeonButton();
            Assert.Equal(LM.GetMsg(LM.INSUFFICIENCY_CUBIC), Message());

            oAccount.miCubic = oDungeon.miClearCubic;
            oUI = Enter(sDataPath, iaPort[0], iIndex);
            oGame = GameManager.Instance;
            while (!oGame.IsInventoryFull())
            {
                oGame.mInvenItemList.Add(new Item(100000001));
            }
            oUI.ClickExploreDungeonButton();
            Assert.Equal(LM.GetMsg(LM.EXPLOREDUNGEON_CANNOT_REWARD_INVENTORYFULL), Message());
            Assert.Equal(oDungeon.miClearCubic, oGame.miCubic);
            Assert.Equal(oDungeon.miCode, oHero.miExploreDungeonCode);
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sDataPath, true);
        }
    }
}
