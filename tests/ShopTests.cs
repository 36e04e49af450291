using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static StartTests;

// The shop as the player reaches it: the game started against the server stand-in on loopback, a
// new user (1000 gold, 50 cubic) in the lobby, the shop's rows and buttons, and what the server
// then holds.
[Collection("GameManager")]
public class ShopTests
{
    const string SHOP = "/UI Root/ShopUI/ShopList/ScrollView/Grid/ShopItem(Clone)#";
    const string GOODS = "/UI Root/ShopUI/ItemList/ScrollView/Grid/ShopItem02(Clone)#";
    const uint ITEMSHOP_CODE = 10000003;

    // Frames until done (true); each frame lets the server's replies come in.
    static void Frames(Func<bool> done, float fDeltaTime = 0.02f)
    {
        for (int i = 0; i < 500 && !done() && Engine.Exceptions.Count == 0; i++)
        {
            Engine.Step(fDeltaTime);
            Thread.Sleep(5);
        }
        Assert.Empty(Engine.Exceptions);
        Assert.True(done());
    }

    // Frames until the waiting popup of a request is gone, that is until its reply has come.
    static void Replied()
    {
        Frames(() => !GameManager.Instance.mWaitingPopup);
    }

    // The game started in the lobby, with the lobby's wait for an ad over (no ad ever loads here,
    // and the end of that wait destroys whatever waiting popup is up).
    static Account Start(Server oServer, int[] iaPort, string sDataPath)
    {
        StartTests.StartGame(sDataPath, iaPort[0]);
        Frames(() => !GameManager.Instance.mWaitingPopup, 0.5f);
        return Assert.Single(oServer.mHandlers.mIDDic.Values);
    }

    static void OpenShop(int iShop)
    {
        MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickShopButton();
        Replied();
        Engine.FindExisting(SHOP + iShop).GetComponent<ShopItemUI>().ClickShopItem();
    }

    static GameObject Goods(int iRow)
    {
        return Engine.FindExisting(GOODS + iRow);
    }

    static void Buy(int iRow)
    {
        Goods(iRow).GetComponent<ShopItem02UI>().ClickBuyButton();
    }


    static int Count(uint iCode)
    {
        int iCount = 0;
        foreach (Item oItem in GameManager.Instance.mInvenItemList)
            if (oItem.miCode == iCode)
                iCount += oItem.miCount;
        return iCount;
    }

    static void Run(Action<Server, int[], string> test)
    {
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            test(oServer, iaPort, sDataPath);
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sDataPath, true);
        }
    }

    // The item shop's goods by gold and by cubic: the price comes off, the item is in the
    // inventory, the slot is sold out (a second tap buys nothing), and the server holds the same,
    // so that a restart brings it back; the back button returns to the lobby.
    [Fact]
    public void AOneTimeBuyTakesThePriceAddsTheItemAndSellsOutTheSlotAsTheServerDoes()
    {
        Run((oServer, iaPort, sDataPath) =>
        {
            Account oAccount = Start(oServer, iaPort, sDataPath);
            OpenShop(3);
            Assert.Equal("Item Shop", Label("/UI Root/ShopUI/ItemList/Top/ShopName"));
            Assert.Equal("EXP Potion (S)", Label(GOODS + "1/NameSprite/Text"));
            Assert.Equal("500", Label(GOODS + "1/BuyButton/Price"));
            Assert.Equal("Success +25% Ticket", Label(GOODS + "3/NameSprite/Text"));
            Assert.Equal("10", Label(GOODS + "3/BuyButton/Price"));
            int iPotionCount = Count(ITEMCODE.EXPPOTION_NORMAL);

            Buy(1);
            Replied();
            Buy(3);
            Replied();
            Buy(1);
            Frames(() => true);

            Assert.Equal(500, GameManager.Instance.miGold);
            Assert.Equal(40, GameManager.Instance.miCubic);
            Assert.Equal("500", Label("/UI Root/ResourceUI/Gold/GoldLabel"));
            Assert.Equal(iPotionCount + 5, Count(ITEMCODE.EXPPOTION_NORMAL));
            Assert.Equal(1, Count(900002004));
            Assert.True(Goods(1).transform.Find("SoldOutSprite").gameObject.activeSelf);
            Assert.False(Goods(2).transform.Find("SoldOutSprite").gameObject.activeSelf);
            Assert.True(Goods(3).transform.Find("SoldOutSprite").gameObject.activeSelf);
            Assert.Equal(new byte[] { 0, 1, 0 }, oAccount.mShopItemDic[ITEMSHOP_CODE].mBaShopItemBuyable[0..3]);

            MainRootUI.mShopUI.GetComponent<ShopUI>().ClickBackButton();
            Assert.True(MainRootUI.mLobbyUI.activeSelf);
            Assert.False(MainRootUI.mShopUI.activeSelf);

            NetworkManager.Instance.CloseAll();
            Start(oServer, iaPort, sDataPath);
            Assert.Equal(500, GameManager.Instance.miGold);
            Assert.Equal(40, GameManager.Instance.miCubic);
            Assert.Equal(iPotionCount + 5, Count(ITEMCODE.EXPPOTION_NORMAL));
            Assert.Equal(1, Count(900002004));
            OpenShop(3);
            Assert.True(Goods(1).transform.Find("SoldOutSprite").gameObject.activeSelf);
        });
    }

    // Too little gold (a one-time shop's goods) or cubic (a treasure box) takes nothing and sends
    // nothing; the popup says so, and its OK opens the gold or the cubic shop.
    [Fact]
    public void TooLittleGoldOrCubicShowsThePopupWhoseOKOpensTheGoldOrCubicShop()
    {
        Run((oServer, iaPort, sDataPath) =>
        {
            Account oAccount = Start(oServer, iaPort, sDataPath);
            OpenShop(3);
            Buy(2);
            Assert.Equal(LM.GetMsg(LM.INSUFFICIENCY_GOLD), GameManager.Instance.mMsgPopup.transform.Find("MsgLabel").GetComponent<UILabel>().text);
            Assert.False(GameManager.Instance.mWaitingPopup);
            Assert.False(Goods(2).transform.Find("SoldOutSprite").gameObject.activeSelf);
            GameManager.Instance.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
            Assert.Equal("Gold Shop", Label("/UI Root/ShopUI/ItemList/Top/ShopName"));
            Replied();

            Engine.FindExisting(SHOP + 5).GetComponent<ShopItemUI>().ClickShopItem();
            Assert.Equal("Premium Box 10", Label(GOODS + "4/NameSprite/Text"));
            Buy(4);
            Assert.Equal(LM.GetMsg(LM.INSUFFICIENCY_CUBIC), GameManager.Instance.mMsgPopup.transform.Find("MsgLabel").GetComponent<UILabel>().text);
            Assert.False(GameManager.Instance.mWaitingPopup);
            GameManager.Instance.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
            Assert.Equal("Cubic Shop", Label("/UI Root/ShopUI/ItemList/Top/ShopName"));

            Assert.Equal(1000, GameManager.Instance.miGold);
            Assert.Equal(50, GameManager.Instance.miCubic);
            Assert.Equal(1000, oAccount.miGold);
            Assert.Equal(50, oAccount.miCubic);
        });
    }

    // The gold shop's goods give level gold x cubic price x 10 for their cubic; a treasure box
    // takes its price and puts the server's items in the inventory and on the result panel.
    [Fact]
    public void TheGoldShopGivesLevelGoldAndATreasureBoxGivesTheServersItems()
    {
        Run((oServer, iaPort, sDataPath) =>
        {
            Account oAccount = Start(oServer, iaPort, sDataPath);
            MainRootUI.mResourceUI.GetComponent<ResourceUI>().ClickAddGoldButton();
            Replied();
            int iGold = GameManager.Instance.GetUserLevelGold() * 10 * 10;
            Assert.Equal(iGold + " Gold", Label(GOODS + "1/NameSprite/Text"));
            Assert.Equal("10", Label(GOODS + "1/BuyButton/Price"));
            Buy(1);
            Replied();
            Assert.Equal(1000 + iGold, GameManager.Instance.miGold);
            Assert.Equal(40, GameManager.Instance.miCubic);
            Assert.Equal(1000 + iGold, oAccount.miGold);
            Assert.Equal(40, oAccount.miCubic);

            Engine.FindExisting(SHOP + 5).GetComponent<ShopItemUI>().ClickShopItem();
            int iItemCount = GameManager.Instance.mInvenItemList.Count;
            Buy(3);
            Replied();
            uint iCode = Assert.Single(GameManager.Instance.miaTreasureBoxItem);
            Assert.Equal(10, GameManager.Instance.miCubic);
            Assert.Equal(10, oAccount.miCubic);
            Assert.Equal(iItemCount + 1, GameManager.Instance.mInvenItemList.Count);
            Assert.Equal(1, Count(iCode));
            Assert.Equal(1, oAccount.GetItemCount(iCode));

            GameObject oResult = Engine.FindExisting("/UI Root/ShopUI/TreasureBoxResult");
            Frames(() => oResult.transform.Find("OKButton").gameObject.activeSelf);
            Assert.Equal(1, oResult.transform.Find("TreasureBoxItem").childCount);
            MainRootUI.mShopUI.GetComponent<ShopUI>().ClickTresureBoxResultOKButton();
            Assert.False(oResult.activeSelf);
        });
    }

    // A reload takes its price and the server's new list makes the sold-out slot buyable; the
    // reload time counts down on the screen. A cash buy asks the store, which answers unpaid: no
    // cubic on either side.
    [Fact]
    public void AReloadTakesItsPriceAndBringsANewListAndACashBuyGrantsNothing()
    {
        Run((oServer, iaPort, sDataPath) =>
        {
            Account oAccount = Start(oServer, iaPort, sDataPath);
            OpenShop(3);
            Buy(1);
            Replied();
            Assert.Equal("3h 1m", Label("/UI Root/ShopUI/ItemList/Top/RemainReloadTime/TimeText"));
            Engine.Step(61f);
            Assert.Equal("3h", Label("/UI Root/ShopUI/ItemList/Top/RemainReloadTime/TimeText"));

            MainRootUI.mShopUI.GetComponent<ShopUI>().ClickReloadButton();
            Replied();
            Assert.Equal(0, GameManager.Instance.miGold);
            Assert.Equal(0, oAccount.miGold);
            Assert.False(Goods(1).transform.Find("SoldOutSprite").gameObject.activeSelf);
            Assert.Equal(1, oAccount.mShopItemDic[ITEMSHOP_CODE].mBaShopItemBuyable[0]);
            Assert.Equal("3h 1m", Label("/UI Root/ShopUI/ItemList/Top/RemainReloadTime/TimeText"));

            MainRootUI.mResourceUI.GetComponent<ResourceUI>().ClickAddCubicButton();
            Replied();
            Buy(2);
            Replied();
            Frames(() => true);
            Assert.Equal(50, GameManager.Instance.miCubic);
            Assert.Equal(50, oAccount.miCubic);
            Assert.Equal(0, oAccount.miBuyCubic);
            Assert.Empty(oAccount.mPaidOrderSet);
            Assert.False(PlayerPrefs.HasKey("InAppParam1"));
        });
    }

    // The pay check answers not paid for an order that the store was not paid for: a made-up order
    // id and receipt in the saved data, sent again when the shop opens, give no cubic. An order
    // that the store was paid for (the test's own calls) gives the goods' cubic.
    [Fact]
    public void ThePayCheckRefusesAnOrderThatTheStoreWasNotPaidFor()
    {
        Run((oServer, iaPort, sDataPath) =>
        {
            Account oAccount = Start(oServer, iaPort, sDataPath);
            PlayerPrefs.SetString("InAppParam1", "GPA.1234-5678-9012-34567");
            PlayerPrefs.SetString("InAppParam2", "{\"orderId\":\"GPA.1234-5678-9012-34567\"}");
            PlayerPrefs.SetInt("InAppItemID", 1000000104);
            OpenShop(1);
            Replied();
            Assert.False(PlayerPrefs.HasKey("InAppParam1"));
            Assert.Equal(50, GameManager.Instance.miCubic);
            Assert.Equal(50, oAccount.miCubic);

            oServer.mHandlers.AnswerOrderPaid("GPA.0001");
            Billing.AnswerNextPurchasePaid("GPA.0001", "receipt", "signature");
            Buy(1);
            Replied();
            Replied();
            Assert.Equal(60, GameManager.Instance.miCubic);
            Assert.Equal(60, oAccount.miCubic);
        });
    }
}
