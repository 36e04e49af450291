using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static StartTests;

// Hero management as the player reaches it: the game started against the server stand-in on
// loopback, a new user (Karta with her claw, dagger and pistol; an armor, a necklace, a ring and 5
// exp potions; 1000 gold), the item cells, popups and buttons, and what the server then holds.
[Collection("GameManager")]
public class HeroManageTests
{
    /// <summary>
    /// Grid paths whose children are ItemUI cells that Cell searches; SKILL ends in '#' and the
    /// tests append a skill row number after it.
    /// </summary>
    const string HERO_GRID = "/UI Root/HeroManageUI/Inventory/ScrollView/Grid";
    const string INVEN_GRID = "/UI Root/InventoryUI/ScrollView/Grid";
    const string SKILL = "/UI Root/HeroManageUI/Skill/ScrollView/Grid/SkillItem(Clone)#";
    /// <summary>
    /// Codes of items the new user starts with; results of upgrades are checked under other codes,
    /// such as 100104603 for the enhanced ring.
    /// </summary>
    const uint ARMOR = 100004001;
    const uint NECKLACE = 100004301;
    const uint RING = 100004603;

    /// <summary>
    /// Steps at most 500 frames of fDeltaTime game time each and stops early once done holds or the
    /// engine has recorded an exception. At the default 0.02 s that is 10 s of game time; at 0.5 s
    /// it is 250 s.
    /// </summary>
    static void Frames(Func<bool> done, float fDeltaTime = 0.02f)
    {
        for (int i = 0; i < 500 && !done() && Engine.Exceptions.Count == 0; i++)
        {
            Engine.Step(fDeltaTime);
            // Engine.Step does not wait for the network, so the sleep lets real time pass for
            // replies on the TCP connection: at least 2.5 s over 500 frames.
            Thread.Sleep(5);
        }
        // Exceptions are asserted first, so a thrown error fails with its own message rather than
        // as a timeout.
        Assert.Empty(Engine.Exceptions);
        Assert.True(done());
    }

    // Frames until the waiting popup of a request is gone: its reply has come.
    static void Replied()
    {
        // The popup's bool conversion is false once it is null or destroyed, which ends the loop.
        Frames(() => !GameManager.Instance.mWaitingPopup);
    }

    // The game (re)started in the lobby, after the lobby's wait for an ad.
    static void Start(int iChannelPort, string sDataPath)
    {
        // Connections from the previous start are closed first, so a restart logs in afresh and
        // reads everything back from the server.
        NetworkManager.Instance.CloseAll();
        StartTests.StartGame(sDataPath, iChannelPort);
        // Half-second frames carry the lobby past its ad wait in few steps.
        Frames(() => !GameManager.Instance.mWaitingPopup, 0.5f);
    }

    /// <summary>
    /// The test receives the server's account, the channel port and the data folder, so it can
    /// restart the game against the same server and saved client data.
    /// </summary>
    static void Run(Action<Account, int, string> test)
    {
        // A fresh random folder keeps one test's saved client data out of the next.
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            Start(iaPort[0], sDataPath);
            // Assert.Single fails unless starting the game made exactly one account on the server,
            // and returns it.
            test(Assert.Single(oServer.mHandlers.mIDDic.Values), iaPort[0], sDataPath);
        }
        finally
        {
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            // In the finally block, so the folder and server go even when an assertion fails.
            Directory.Delete(sDataPath, true);
        }
    }

    // The shown cell of a grid that holds the item of the code.
    static ItemUI Cell(string sGrid, uint iCode)
    {
        foreach (Transform oCell in Engine.FindExisting(sGrid).transform)
        {
            ItemUI oItemUI = oCell.GetComponent<ItemUI>();
            // Inactive cells are skipped; the first active cell holding the code wins, and null
            // means no shown cell has it, which the tests use to assert that an item has gone.
            if (oCell.gameObject.activeSelf && oItemUI.mItem != null && oItemUI.mItem.miCode == iCode)
                return oItemUI;
        }
        return null;
    }

    // The item popup shown last, by the name its type gives it.
    static ItemPopupUI Popup(string sName)
    {
        // The name is asserted before the component is taken, so a popup of the wrong kind fails
        // here and not inside a click.
        Assert.Equal(sName, GameManager.Instance.mItemPopup.name);
        return GameManager.Instance.mItemPopup.GetComponent<ItemPopupUI>();
    }


    static string Message()
    {
        // The text of the message popup, where refusals and errors are shown.
        return GameManager.Instance.mMsgPopup.transform.Find("MsgLabel").GetComponent<UILabel>().text;
    }

    static int Count(uint iCode)
    {
        // The client's count of a code across the inventory, stacks included.
        return GameManager.Instance.GetUseItemTotalCount(iCode);
    }

    // The ring goes on (slot 6) and off again and the armor on (slot 4), with the hero's DEF; the
    // necklace enhances the ring by its grade's 10; the ring and the potions sell for 50 + 5 x 10.
    // The server holds each result, and a restart shows the same equipment and inventory.
    [Fact]
    public void EquipReleaseEnhanceAndSellChangeTheHeroAndTheInventoryOnBothEnds()
    {
        Run((oAccount, iPort, sDataPath) =>
        {
            GameManager oGame = GameManager.Instance;
            AccountHero oHero = oAccount.mHeroList[0];
            // The hero's DEF before anything is worn, the base for the ring's +10.
            int iDEF = oGame.mUIHero.miDEF;
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickHeroManageButton();
            HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();

            Cell(HERO_GRID, RING).ClickItem();
            Assert.Equal("G50", Label("/UI Root/ItemPopup-EquipInventory/PriceLabel"));
            Assert.Contains(Item.GetItemGradeString(1), Label("/UI Root/ItemPopup-EquipInventory/Status01Label"));
            Popup("ItemPopup-EquipInventory").ClickEquipButton();
            Replied();
            Assert.Equal(iDEF + 10, oGame.mUIHero.miDEF);
            Assert.Equal(LM.GetDic("방어력") + " " + (iDEF + 10), Label("/UI Root/HeroManageUI/HeroInfo/DEFLabel"));
            Assert.Null(Cell(HERO_GRID, RING));
            // Slot 6 is index 5 of the server's equipment codes; the ring has left the inventory
            // on the server too.
            Assert.Equal(RING, oHero.miaEquipCode[5]);
            Assert.Equal(0, oAccount.GetItemCount(RING));

            // Item06 is the hero's sixth equipment slot, where the ring now is.
            Engine.FindExisting("/UI Root/HeroManageUI/EquipItemList/Item06").GetComponent<ItemUI>().ClickItem();
            Popup("ItemPopup-EquipHero").ClickReleaseButton();
            Replied();
            Assert.Equal(iDEF, oGame.mUIHero.miDEF);
            Assert.NotNull(Cell(HERO_GRID, RING));
            // 0u marks an empty slot on the server.
            Assert.Equal(0u, oHero.miaEquipCode[5]);
            Assert.Equal(1, oAccount.GetItemCount(RING));

            // The equipment tab is set to ItemType.None before the armor cell is looked up.
            oHeroManageUI.ClickEquipTabButton(ItemType.None);
            Cell(HERO_GRID, ARMOR).ClickItem();
            Popup("ItemPopup-EquipInventory").ClickEquipButton();
            Replied();
            Assert.Equal(ARMOR, oHero.miaEquipCode[3]);

            // The ring opens the enhance view as the target, and the necklace clicked next becomes
            // its material.
            Cell(HERO_GRID, RING).ClickItem();
            Popup("ItemPopup-EquipInventory").ClickEnhanceButton();
            Cell(HERO_GRID, NECKLACE).ClickItem();
            Assert.Equal(LM.GetDic("강화") + " 0% -> 10%", Label("/UI Root/HeroManageUI/ItemUpgrade/Enhance/EnhanceLabel"));
            oHeroManageUI.ClickUpgradeButton();
            Replied();
            ItemUpgradePopupUI oUpgradePopupUI = oGame.mItemUpgradePopup.GetComponent<ItemUpgradePopupUI>();
            // The upgrade popup fills its result label only after some frames, so this waits on
            // that label in 0.1 s steps.
            Frames(() => oUpgradePopupUI.transform.Find("ResultLabel").GetComponent<UILabel>().text != "", 0.1f);
            Assert.Equal("10", Label("/UI Root/ItemUpgradePopup(Clone)/EnhanceLabel"));
            oUpgradePopupUI.OKButton();
            // The enhanced ring comes back under code 100104603; the plain ring and the necklace
            // are both used up on each end.
            Assert.Equal(1, Count(100104603));
            Assert.Equal(0, Count(NECKLACE) + Count(RING));
            Assert.Equal(1, oAccount.GetItemCount(100104603));
            Assert.Equal(0, oAccount.GetItemCount(NECKLACE) + oAccount.GetItemCount(RING));

            oHeroManageUI.ClickBackButton();
            oHeroManageUI.ClickBackButton();
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickInventoryButton();
            InventoryUI oInventoryUI = MainRootUI.mInventoryUI.GetComponent<InventoryUI>();
            // In sell mode a click adds the cell to the sale: ring 50 + 5 potions x 10 = 100,
            // shown as G100.
            oInventoryUI.ClickSellModeButton();
            Cell(INVEN_GRID, 100104603).ClickItem();
            Cell(INVEN_GRID, ITEMCODE.EXPPOTION_NORMAL).ClickItem();
            Assert.Equal("G100", Label("/UI Root/InventoryUI/Sell/PriceLabel"));
            int iGold = oGame.miGold;
            oInventoryUI.ClickSellButton();
            Replied();
            // The gold rise is checked in GameManager, in the resource label and on the server.
            Assert.Equal(iGold + 100, oGame.miGold);
            Assert.Equal((iGold + 100).ToString(), Label("/UI Root/ResourceUI/Gold/GoldLabel"));
            Assert.Equal(iGold + 100, oAccount.miGold);
            Assert.Equal(0, Count(100104603) + Count(ITEMCODE.EXPPOTION_NORMAL));
            Assert.Equal(0, oAccount.GetItemCount(100104603) + oAccount.GetItemCount(ITEMCODE.EXPPOTION_NORMAL));

            // After the restart the client has only what the server sends: the armor worn in slot
            // 4 (index 3), slot 6 empty, and an empty inventory, as the potions and the enhanced
            // ring were sold, the necklace consumed and the armor worn.
            Start(iPort, sDataPath);
            Assert.Equal(ARMOR, GameManager.Instance.mUIHero.mEquipItemList[3].miCode);
            Assert.Null(GameManager.Instance.mUIHero.mEquipItemList[5]);
            Assert.Empty(GameManager.Instance.mInvenItemList);
        });
    }

    // Five potions of 100 exp take Karta to 500 exp, level 3 (360 to 720: 38 %); a sixth press
    // finds none left. The skills then cost SkillPrice[level]: 100, 200, 400; the open level gates
    // a skill; with 200 gold left the 700 of the next level gives the message and nothing is sent.
    [Fact]
    public void ExpPotionsRaiseTheHerosLevelAndSkillsLevelUpForTheirPrice()
    {
        Run((oAccount, iPort, sDataPath) =>
        {
            GameManager oGame = GameManager.Instance;
            AccountHero oHero = oAccount.mHeroList[0];
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickInventoryButton();
            Cell(INVEN_GRID, ITEMCODE.EXPPOTION_NORMAL).ClickItem();
            Popup("ItemPopup-Inventory").ClickUseButton();
            string sRow = "/UI Root/UseExpPotionPopup(Clone)/HeroList/ScrollView/Grid/UseExpPotionHeroItem(Clone)";
            UseExpPotionHeroItemUI oRow = Engine.FindExisting(sRow).GetComponent<UseExpPotionHeroItemUI>();
            // Six presses with five potions: the sixth adds nothing, so the total stays +500.
            for (int i = 0; i < 6; i++)
                oRow.ClickExpUpButton();
            Assert.Equal("+500", Label(sRow + "/AddExpLabel"));
            Assert.Equal("Lv.3", Label(sRow + "/LevelLabel"));
            // 500 exp between level 3's 360 and the next level's 720: (500 - 360) / (720 - 360) =
            // 140 / 360, which shows as 38%.
            Assert.Equal("38%", Label(sRow + "/ExpGauge/Thumb/Label"));
            // The popup's count of potions left, coloured.
            Assert.Equal("[ffff00]0[-]", Label("/UI Root/UseExpPotionPopup(Clone)/ItemList/Item01/Item/StatusLabel"));
            // Closing the popup sends the use, and Replied waits for its answer.
            oGame.mUseExpPotionPopup.GetComponent<UseExpPotionPopupUI>().ClickCloseButton();
            Replied();
            Assert.Equal(500, oGame.mUIHero.mHeroData.miExp);
            Assert.Equal(0, Count(ITEMCODE.EXPPOTION_NORMAL));
            Assert.Null(Cell(INVEN_GRID, ITEMCODE.EXPPOTION_NORMAL));
            Assert.Equal(500, oHero.miExp);
            Assert.Equal(0, oAccount.GetItemCount(ITEMCODE.EXPPOTION_NORMAL));

            MainRootUI.mInventoryUI.GetComponent<InventoryUI>().ClickBackButton();
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickHeroManageButton();
            MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>().ClickSkillTabButton();
            Assert.Equal("Lv.3", Label("/UI Root/HeroManageUI/HeroInfo/LevelLabel"));
            Assert.Equal("G100", Label(SKILL + "1/SkillUpButton/PriceLabel"));
            // The second skill's level-up button is hidden, as that skill opens at Lv.5.
            Assert.False(Engine.FindExisting(SKILL + "2/SkillUpButton").activeSelf);
            Engine.FindExisting(SKILL + "2").GetComponent<SkillItemUI>().ClickSkillItem();
            Assert.Equal("Lv.5 " + LM.GetDic("오픈"), Label("/UI Root/HeroManageUI/Skill/SkillInfo/OpenLabel"));

            // Row 1 three times and row 4 once: 100, 100, 200 and 400 in the order of the skill
            // prices, 800 of the 1000 gold.
            foreach (int iRow in new int[] { 1, 4, 1, 1 })
            {
                Engine.FindExisting(SKILL + iRow).GetComponent<SkillItemUI>().ClickSkillLevelUp();
                Replied();
            }
            Assert.Equal("Lv.3", Label(SKILL + "1/LevelLabel"));
            // At level 3 the first skill's next step shows 700.
            Assert.Equal("G700", Label(SKILL + "1/SkillUpButton/PriceLabel"));
            Assert.Equal(1000 - 100 - 100 - 200 - 400, oGame.miGold);
            // The server holds levels 3, 0, 0 and 1 for the four skills.
            Assert.Equal(new short[] { 3, 0, 0, 1 }, new short[] { oHero.msaSkillLevel[0], oHero.msaSkillLevel[1], oHero.msaSkillLevel[2], oHero.msaSkillLevel[3] });
            Assert.Equal(200, oAccount.miGold);

            // 700 is more than the 200 left, so the client answers with the message; no waiting
            // popup shows that nothing went to the server.
            Engine.FindExisting(SKILL + "1").GetComponent<SkillItemUI>().ClickSkillLevelUp();
            Assert.Equal(LM.GetMsg(LM.INSUFFICIENCY_GOLD), Message());
            Assert.False(GameManager.Instance.mWaitingPopup);
            Assert.Equal(3, oGame.mUIHero.mHeroData.miaSkillLevel[0]);
            Assert.Equal(200, oGame.miGold);
        });
    }

    // The server holds more after REGID: Karta wears the armor. A grade 2 armor shows ▲ against it;
    // a sword is no equipment for Karta, and its popup offers no action. A combine of the full ring
    // with the necklace gives the server's grade 2 item; an evolve of the full necklace with a grade
    // 1 evolve stone gives the necklace at grade 2. An item not fully enhanced, or worn, is refused
    // with its message. A present box opens into the server's reward.
    [Fact]
    public void CombineEvolveAndAPresentBoxGiveTheServersItemsAndTheCodeRefusesWhatItChecks()
    {
        Run((oAccount, iPort, sDataPath) =>
        {
            // Server-side changes made before the restart below, so the client loads them at
            // login: items added, and the armor moved from the inventory into Karta's slot 4.
            oAccount.AddItem(101004603, 1);
            oAccount.AddItem(101004301, 1);
            oAccount.AddItem(100009001, 1);
            oAccount.AddItem(100000301, 1);
            oAccount.AddItem(200004001, 1);
            oAccount.AddItem(ITEMCODE.USERPRESENT_BOX, 1);
            oAccount.RemoveItem(ARMOR, 1);
            oAccount.mHeroList[0].miaEquipCode[3] = ARMOR;
            Start(iPort, sDataPath);
            GameManager oGame = GameManager.Instance;
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickHeroManageButton();
            // The sword is no equipment for Karta, so the hero grid shows no cell for it.
            Assert.Null(Cell(HERO_GRID, 100000301));
            Cell(HERO_GRID, 200004001).ClickItem();
            // Clicking the grade 2 armor also shows the info popup of the worn armor, and the
            // status line marks the rise against it in green.
            Assert.NotNull(Engine.FindExisting("/UI Root/ItemPopup-EquipInfo"));
            Assert.Contains("[00ff00]45▲[-]", Label("/UI Root/ItemPopup-EquipInventory/Status01Label"));
            oGame.HideItemPopup();

            MainRootUI.HideAllShowUI(MainRootUI.UIType.Inventory);
            // The inventory still lists the sword, with a red label saying it cannot be worn.
            Assert.Equal("[ff6363]" + LM.GetDic("착용 불가") + "[-]", Cell(INVEN_GRID, 100000301).transform.Find("StatusLabel").GetComponent<UILabel>().text);
            Cell(INVEN_GRID, 100000301).ClickItem();
            foreach (string sButton in new[] { "UseButton", "EnhanceButton", "CombineButton", "EvolveButton" })
                Assert.False(Engine.FindExisting("/UI Root/ItemPopup-Inventory/" + sButton).activeSelf);
            oGame.HideItemPopup();

            Cell(INVEN_GRID, 101004603).ClickItem();
            Popup("ItemPopup-Inventory").ClickCombineButton();
            // The evolve stone is not offered as combine material.
            Assert.Null(Cell(HERO_GRID, 100009001));
            Cell(HERO_GRID, NECKLACE).ClickItem();
            MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>().ClickUpgradeButton();
            Replied();
            uint iCombineCode = oGame.miCombineEvolveItemCode;
            // The test takes the code divided by 100000000 as the grade, and expects 2.
            Assert.Equal(2u, iCombineCode / 100000000);
            // The random item may be the grade 2 armor that is held already.
            int iHeld = Count(iCombineCode);
            ItemUpgradePopupUI oUpgradePopupUI = oGame.mItemUpgradePopup.GetComponent<ItemUpgradePopupUI>();
            Frames(() => oUpgradePopupUI.transform.Find("ResultLabel").GetComponent<UILabel>().text != "", 0.1f);
            Assert.Equal(LM.GetDic("합성 성공"), Label("/UI Root/ItemUpgradePopup(Clone)/ResultLabel"));
            Assert.Equal(oGame.mItemTable.Get(iCombineCode).mName, Label("/UI Root/ItemUpgradePopup(Clone)/NameLabel"));
            // View Details opens an info popup for the new item; OK then returns to the inventory.
            oUpgradePopupUI.ViewDetailsButton();
            Assert.NotNull(Engine.FindExisting("/UI Root/ItemPopup-Info"));
            oGame.HideItemPopup();
            oUpgradePopupUI.OKButton();
            Assert.True(MainRootUI.mInventoryUI.activeSelf);
            Assert.Equal(iHeld + 1, Count(iCombineCode));
            Assert.Equal(0, Count(101004603) + Count(NECKLACE));
            Assert.Equal(iHeld + 1, oAccount.GetItemCount(iCombineCode));
            Assert.Equal(0, oAccount.GetItemCount(101004603) + oAccount.GetItemCount(NECKLACE));

            // The combined item is not fully enhanced, so its combine is refused with the message
            // and nothing is sent.
            Cell(INVEN_GRID, iCombineCode).ClickItem();
            Popup("ItemPopup-Inventory").ClickCombineButton();
            Assert.Equal(LM.GetMsg(LM.HEROMANAGE_CANNOT_COMBINE_100ENHANCE), Message());
            oGame.HideMsgPopup();
            oGame.HideItemPopup();

            // The full necklace evolves with the grade 1 stone into 201004301; both inputs are
            // consumed on each end.
            Cell(INVEN_GRID, 101004301).ClickItem();
            Popup("ItemPopup-Inventory").ClickEvolveButton();
            Cell(HERO_GRID, 100009001).ClickItem();
            MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>().ClickUpgradeButton();
            Replied();
            oUpgradePopupUI = oGame.mItemUpgradePopup.GetComponent<ItemUpgradePopupUI>();
            Frames(() => oUpgradePopupUI.transform.Find("ResultLabel").GetComponent<UILabel>().text != "", 0.1f);
            Assert.Equal(LM.GetDic("진화 성공"), Label("/UI Root/ItemUpgradePopup(Clone)/ResultLabel"));
            oUpgradePopupUI.OKButton();
            Assert.Equal(1, Count(201004301));
            Assert.Equal(0, Count(101004301) + Count(100009001));
            Assert.Equal(1, oAccount.GetItemCount(201004301));
            Assert.Equal(0, oAccount.GetItemCount(101004301) + oAccount.GetItemCount(100009001));

            MainRootUI.HideAllShowUI(MainRootUI.UIType.HeroManage);
            // Item01 is the hero's first equipment slot; a worn item is refused for evolve.
            Engine.FindExisting("/UI Root/HeroManageUI/EquipItemList/Item01").GetComponent<ItemUI>().ClickItem();
            Popup("ItemPopup-EquipHero").ClickEvolveButton();
            Assert.Equal(LM.GetMsg(LM.HEROMANAGE_CANNOT_EVOLVE_EQUIP), Message());
            oGame.HideMsgPopup();
            oGame.HideItemPopup();

            MainRootUI.HideAllShowUI(MainRootUI.UIType.Inventory);
            int iGold = oGame.miGold;
            int iCubic = oGame.miCubic;
            Cell(INVEN_GRID, ITEMCODE.USERPRESENT_BOX).ClickItem();
            Popup("ItemPopup-Inventory").ClickUseButton();
            Replied();
            Assert.NotNull(oGame.mRewardPopup);
            Assert.Equal(LM.GetDic("유저 선물"), Label("/UI Root/RewardPopup(Clone)/TitleSprite/TextLabel"));
            // The reward may be gold or cubic; either way both ends agree afterwards.
            Assert.True(oGame.miGold > iGold || oGame.miCubic > iCubic);
            Assert.Equal(oAccount.miGold, oGame.miGold);
            Assert.Equal(oAccount.miCubic, oGame.miCubic);
            Assert.Null(Cell(INVEN_GRID, ITEMCODE.USERPRESENT_BOX));
            Assert.Equal(0, oAccount.GetItemCount(ITEMCODE.USERPRESENT_BOX));
        });
    }

    // A hero card makes its hero the lobby's; one not opened yet shows with its own weapons (the
    // reference data's), its items answer that the hero must be opened first, and the lobby opens
    // it for cubic.
    [Fact]
    public void AHeroCardMakesItsHeroTheLobbysAndALockedHeroShowsWithItsWeapons()
    {
        Run((oAccount, iPort, sDataPath) =>
        {
            GameManager oGame = GameManager.Instance;
            const string CARD = "/UI Root/LobbyUI/HeroList/ScrollView/Grid/HeroItem(Clone)#";
            // Cards are one-based: card 2 is the hero at index 1 of the hero table.
            GameObject oCard = Engine.FindExisting(CARD + "2");

            oCard.GetComponent<HeroItemEvent>().ClickHeroSelectButton(oCard);
            HeroData oHeroData = oGame.mHeroTable.GetByIndex(1);
            Assert.Same(oHeroData, oGame.mUIHero.mHeroData);
            Assert.False(oHeroData.mbOpen);
            Assert.Equal(oHeroData.mName, Label("/UI Root/LobbyUI/UserInfo/HeroNameLabel"));
            // A locked hero is shown with equipment made from its reference data; the third
            // weapon's type matches the hero's own weapon type list.
            Assert.NotNull(oGame.mUIHero.mEquipItemList[0]);
            Assert.Equal(oHeroData.meWeaponTypeList[2], oGame.mUIHero.mEquipItemList[2].mItemData.meItemType);

            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickHeroManageButton();
            Engine.FindExisting("/UI Root/HeroManageUI/EquipItemList/Item01").GetComponent<ItemUI>().ClickItem();
            // Items of a locked hero answer with the message and open no item popup.
            Assert.Equal(LM.GetMsg(LM.HEROMANAGE_OPEN_HERO_FIRST), Message());
            Assert.Null(oGame.mItemPopup);

            // Opening it takes the server's price in cubic on both ends; the third hero is past
            // what is left, and nothing is sent for it.
            MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>().ClickBackButton();
            // The cubic expected after the server takes the hero's open price.
            int iCubic = oGame.miCubic - oGame.mServerValue.miHeroOpenCubic;
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickHeroOpenButton();
            Replied();
            Assert.True(oHeroData.mbOpen);
            Assert.Equal(2, oAccount.mHeroList.Count);
            Assert.Equal(iCubic, oGame.miCubic);
            Assert.Equal(iCubic, oAccount.miCubic);
            // The third hero costs more than the cubic left: the message shows, and with no
            // waiting popup nothing is sent and the cubic stays.
            oCard = Engine.FindExisting(CARD + "3");
            oCard.GetComponent<HeroItemEvent>().ClickHeroSelectButton(oCard);
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickHeroOpenButton();
            Assert.Equal(LM.GetMsg(LM.INSUFFICIENCY_CUBIC), Message());
            Assert.Null(oGame.mWaitingPopup);
            Assert.Equal(iCubic, oGame.miCubic);

            oCard = Engine.FindExisting(CARD + "1");
            // Selecting card 1 brings back the account's first hero.
            oCard.GetComponent<HeroItemEvent>().ClickHeroSelectButton(oCard);
            Assert.Equal(oAccount.mHeroList[0].miCode, oGame.mUIHero.mHeroData.miCode);
            Assert.Equal(oGame.mUIHero.mHeroData.mName, Label("/UI Root/LobbyUI/UserInfo/HeroNameLabel"));
        });
    }

    // An opened hero holds its three weapons (the reference data's), as a new account's first hero
    // does: its card makes it the lobby's with them, also after a restart.
    [Fact]
    public void AnOpenedHeroHoldsItsWeaponsAlsoAfterARestart()
    {
        Run((oAccount, iPort, sDataPath) =>
        {
            GameManager oGame = GameManager.Instance;
            const string CARD = "/UI Root/LobbyUI/HeroList/ScrollView/Grid/HeroItem(Clone)#2";
            GameObject oCard = Engine.FindExisting(CARD);
            oCard.GetComponent<HeroItemEvent>().ClickHeroSelectButton(oCard);
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickHeroOpenButton();
            Replied();
            // The opened hero is the second in the server's hero list.
            AccountHero oHero = oAccount.mHeroList[1];

            // The second pass restarts the game first, so the weapons are checked once as the open
            // left them and once as the server sends them at login.
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                    Start(iPort, sDataPath);
                oCard = Engine.FindExisting(CARD);
                oCard.GetComponent<HeroItemEvent>().ClickHeroSelectButton(oCard);
                // With a condition already true no frame is stepped; the call only asserts that
                // the select raised no engine exception.
                Frames(() => true);
                Assert.Equal(oHero.miCode, oGame.mUIHero.mHeroData.miCode);
                for (int iWeapon = 0; iWeapon < 3; iWeapon++)
                {
                    // Each of the three weapon slots holds a code on the server, and the lobby's
                    // hero shows the same codes.
                    Assert.NotEqual(0u, oHero.miaEquipCode[iWeapon]);
                    Assert.Equal(oHero.miaEquipCode[iWeapon], oGame.mUIHero.mEquipItemList[iWeapon].miCode);
                }
            }
        });
    }
}
