using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in, PlayerPrefs (the channel setting) and GameManager are one per process, so
// tests that step frames must not run beside each other (NetworkTests does too, outside the
// "GameManager" collection).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The stand-in game server (stubs/GameServer) on loopback, driven by the real client:
// NetworkInGame.AddSendPacket queues, NetworkManager sends and reads over TCP, and the replies' Read*
// methods change GameManager. The server loads the shipped tables, as GameManager does.
[Collection("GameManager")]
public class GameServerTests
{
    const string VERSION = "1.0.0";

    // A server on free ports, the client's channel setting pointing at it, a fresh GameManager and
    // a NetworkManager in the scene.
    static Server Start(out GameManager oGame)
    {
        Engine.Reset();
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        PlayerPrefs.SetString(NetworkManager.CHANNEL_SERVER_IP_KEY, "127.0.0.1");
        PlayerPrefs.SetInt(NetworkManager.CHANNEL_SERVER_PORT_KEY, iaPort[0]);

        try { oGame = GameManager.Instance; }
        catch (Exception) { oGame = GameManager.Instance; }
        oGame.Init();
        Engine.AddSceneObject("NetworkManager", typeof(NetworkManager));

        return oServer;
    }

    static void Stop(Server oServer)
    {
        NetworkManager.Instance.CloseAll();
        oServer.Stop();
    }

    // Sends through the client and runs frames until the waiting popup ends: true on the reply,
    // false on an error reply.
    internal static bool Send(PacketType ePacketType, object oSendPacket)
    {
        int iResult = 0;
        NetworkInGame.AddSendPacket(ePacketType, oSendPacket);
        GameManager.Instance.ShowWaitingPopup("Waiting...", ePacketType, () => iResult = 1, () => iResult = -1);

        for (int i = 0; i < 500 && iResult == 0 && Engine.Exceptions.Count == 0; i++)
        {
            Engine.Step(0.02f);
            Thread.Sleep(10);
        }
        Assert.Empty(Engine.Exceptions);
        Assert.NotEqual(0, iResult);

        return iResult == 1;
    }

    // Channel info, a new account, its login; returns the server's account.
    static Account Register(Server oServer, string sNick)
    {
        string sID = Guid.NewGuid().ToString("N");
        Assert.True(Send(PacketType.PT_L_TCP_CHANNEL_INFO, new SendChannelInfo("AOS", VERSION)));
        Assert.True(Send(PacketType.PT_G_TCP_ACCOUNT_REGID, new SendRegID(sID, VERSION, sNick)));
        Assert.True(Send(PacketType.PT_G_TCP_ACCOUNT_LOGIN, new SendLogin("AOS", sID, VERSION)));

        return oServer.mHandlers.mIDDic[sID];
    }

    // The channel reply names the game server; REGID makes the account and LOGIN fills the user
    // data; a later login with the same id finds the same account.
    [Fact]
    public void TheLoginRoundTripNamesTheGameServerAndALaterLoginFindsTheSameAccount()
    {
        GameManager oGame;
        Server oServer = Start(out oGame);
        try
        {
            Account oAccount = Register(oServer, "Tester");

            Assert.Equal(oServer.mHandlers.miGamePort, NetworkManager.Instance.miGameServerPort);
            Assert.Equal(oAccount.miUserIndex, NetworkManager.Instance.miUserIndex);
            Assert.Equal("Tester", oGame.mUserNick);
            Assert.Equal(oAccount.miGold, oGame.miGold);
            Assert.Equal(oAccount.miCubic, oGame.miCubic);
            Assert.Equal(1, oGame.miDailyDungeonTicketCount);

            oAccount.miGold += 123;
            Assert.True(Send(PacketType.PT_G_TCP_ACCOUNT_LOGIN, new SendLogin("AOS", oAccount.mID, VERSION)));
            Assert.Equal(oAccount.miUserIndex, NetworkManager.Instance.miUserIndex);
            Assert.Equal(oAccount.miGold, oGame.miGold);
        }
        finally
        {
            Stop(oServer);
        }
    }

    // ITEM_LIST fills the inventory with the server's items: equipment one by one, consumables in
    // stacks.
    [Fact]
    public void ItemListFillsTheInventoryWithTheServersItems()
    {
        GameManager oGame;
        Server oServer = Start(out oGame);
        try
        {
            Account oAccount = Register(oServer, "Lister");
            Assert.NotEmpty(oAccount.mItemDic);

            Assert.True(Send(PacketType.PT_G_TCP_ITEM_LIST, null));

            Assert.Equal(oAccount.GetInventoryCount(oGame.mServerValue.miUseItemOverlap), oGame.mInvenItemList.Count);
            foreach (uint iCode in oAccount.mItemDic.Keys)
            {
                Assert.Equal(oAccount.GetItemCount(iCode), oGame.GetUseItemTotalCount(iCode));
            }
        }
        finally
        {
            Stop(oServer);
        }
    }

    // A one-time shop's goods, bought as ShopUI picks them: the server takes the price, so the next
    // login shows the new gold, and the item comes in the next item list.
    [Fact]
    public void AShopBuyTakesThePriceOnTheServerAndGivesTheItem()
    {
        GameManager oGame;
        Server oServer = Start(out oGame);
        try
        {
            Account oAccount = Register(oServer, "Buyer");
            Assert.True(Send(PacketType.PT_G_TCP_REFDATA, new SendRefData((byte)DEF.REF_TABLE_TYPE.Shop)));
            Assert.True(Send(PacketType.PT_G_TCP_REFDATA, new SendRefData((byte)DEF.REF_TABLE_TYPE.ShopItem)));
            Assert.True(Send(PacketType.PT_G_TCP_SHOP_ITEM_LIST, null));

            ShopData oShop = null;
            int iSlot = -1;
            for (int i = 0; i < oGame.mShopTable.miCount && oShop == null; i++)
            {
                ShopData oData = oGame.mShopTable.GetByIndex(i);
                for (int j = 0; oData.meShopType == ShopData.Type.BuyOne && j < oData.miItemCount && oShop == null; j++)
                {
                    if (oGame.mShopItemTable.Get(oData.miaShopItemCode[j]).miPriceGold > 0)
                    {
                        oShop = oData;
                        iSlot = j;
                    }
                }
            }
            Assert.NotNull(oShop);
            ShopItemData oShopItem = oGame.mShopItemTable.Get(oShop.miaShopItemCode[iSlot]);
            uint iItemCode = oShop.miaItemCode[iSlot];
            int iItemCount = oAccount.GetItemCount(iItemCode);
            oAccount.miGold = 100000;

            Assert.True(Send(PacketType.PT_G_TCP_SHOP_ITEM_BUY, new SendShopItemBuy(oShop.miCode, oShopItem.miShopItemCode, (byte)(iSlot + 1))));
            Assert.True(Send(PacketType.PT_G_TCP_ACCOUNT_LOGIN, new SendLogin("AOS", oAccount.mID, VERSION)));
            Assert.Equal(100000 - (int)oShopItem.miPriceGold, oGame.miGold);

            Assert.True(Send(PacketType.PT_G_TCP_ITEM_LIST, null));
            Assert.Equal(iItemCount + oShopItem.miItemCount, oGame.GetUseItemTotalCount(iItemCode));
        }
        finally
        {
            Stop(oServer);
        }
    }

    // A buy with too little gold is refused: the error reply (-id, code) reaches OnReceive's error
    // path, which shows its popup and ends the wait with the error callback; the gold stays.
    [Fact]
    public void ARefusedRequestReachesTheErrorPathAndItsPopup()
    {
        GameManager oGame;
        Server oServer = Start(out oGame);
        try
        {
            Account oAccount = Register(oServer, "Poor");
            Assert.True(Send(PacketType.PT_G_TCP_SHOP_ITEM_LIST, null));
            ReceiveShopItem oGoods = null;
            int iSlot = -1;
            foreach (ReceiveShopItem oShopItem in oAccount.mShopItemDic.Values)
            {
                for (int i = 0; i < oShopItem.miaShopItemCode.Length && oGoods == null; i++)
                {
                    ShopItemData oData = oServer.mHandlers.mRefData.mShopItemTable.Get(oShopItem.miaShopItemCode[i]);
                    if (oData != null && oData.miPriceGold > 0)
                    {
                        oGoods = oShopItem;
                        iSlot = i;
                    }
                }
            }
            Assert.NotNull(oGoods);
            oAccount.miGold = 0;

            Assert.False(Send(PacketType.PT_G_TCP_SHOP_ITEM_BUY, new SendShopItemBuy(oGoods.miShopCode, oGoods.miaShopItemCode[iSlot], (byte)(iSlot + 1))));

            UILabel oLabel = oGame.mMsgPopup.transform.FindChild("MsgLabel").GetComponent<UILabel>();
            Assert.Equal("PacketError : -11022, " + Handlers.ERROR_LACK_GOLD, oLabel.text);
            Assert.Equal(0, oAccount.miGold);
            Assert.Equal(1, oGoods.mBaShopItemBuyable[iSlot]);
        }
        finally
        {
            Stop(oServer);
        }
    }
}
