using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The Main scene's screens (MainRootUI, InventoryUI, HeroManageUI) on the engine stand-in; they
// read GameManager.Instance, whose item tables the tests set.
[Collection("GameManager")]
public class MainUITests
{
    // Item table rows (ItemTable's columns): a ring (price 50), a claw, an exp potion (price 10).
    const string ITEMS =
        "100004603\t반지\tRing01\t0\t9\t0\t10\t100\t50\t0\t0\t0\t0\t0\t0\t0\t0\t반지 설명\n" +
        "100000001\t클로\tClaw01\t1\t4\t100\t0\t0\t10\t0\t0\t0\t0\t0\t0\t0\t0\t클로 설명\n" +
        "900003002\t경험치 포션\tPotion02\t0\t11\t0\t0\t0\t10\t0\t0\t0\t301\t0\t0\t0\t0\t포션 설명\n";

    // grade, stat rate %, enhance stat rate %, max enhance, enhance value as material: grade 1
    // is full at 100 and gives 10, grade 2 gives nothing.
    const string GRADES = "1\t100\t50\t100\t10\n2\t100\t50\t100\t0\n";

    static GameManager Game()
    {
        GameManager oGame;
        // Init stops at a table file that is not written yet; the instance is kept before Init
        // runs, so the second call returns it.
        try { oGame = GameManager.Instance; }
        catch (System.Exception) { oGame = GameManager.Instance; }

        oGame.mItemTable = new ItemTable();
        oGame.mItemTable.LoadFile(TableTests.Encrypted(ITEMS));
        oGame.mItemGradeTable = new ItemGradeTable();
        oGame.mItemGradeTable.LoadFile(TableTests.Encrypted(GRADES));
        oGame.mInvenItemList = new List<Item>();
        oGame.miInventoryMaxCount = 25;
        return oGame;
    }

    // HideAllShowUI shows the screen of the type and runs its Init (the inventory grid gets its
    // 25 slots), hides every other screen, and puts the shown one on top of the focus stack.
    [Fact]
    public void HideAllShowUIShowsTheChosenScreenRunsItsInitAndHidesTheOthers()
    {
        Engine.Reset();
        GameManager oGame = Game();
        Engine.AddSceneObject("UI Root", typeof(MainRootUI));
        MainRootUI.mLobbyUI.SetActive(true);
        MainRootUI.mShopUI.SetActive(true);
        MainRootUI.mHeroManageUI.SetActive(true);

        MainRootUI.HideAllShowUI(MainRootUI.UIType.Inventory);

        Assert.True(MainRootUI.mInventoryUI.activeSelf);
        Assert.False(MainRootUI.mLobbyUI.activeSelf);
        Assert.False(MainRootUI.mShopUI.activeSelf);
        Assert.False(MainRootUI.mHeroManageUI.activeSelf);
        Assert.False(MainRootUI.mDailyDungeonUI.activeSelf);
        Assert.False(MainRootUI.mExploreDungeonUI.activeSelf);
        Assert.Equal(25, MainRootUI.mInventoryUI.transform.Find("ScrollView/Grid").childCount);
        Assert.Equal("0/20", MainRootUI.mInventoryUI.transform.Find("CountLabel").GetComponent<UILabel>().text);
        Assert.Same(MainRootUI.mInventoryUI, oGame.PeekUIFocus());
    }

    // A sell pick is refused when the item is already picked (the cell then takes it out) and
    // past 30 items.
    [Fact]
    public void AddSellItemRefusesAPickedItemAndMoreThanThirty()
    {
        Engine.Reset();
        Game();
        InventoryUI oInventoryUI = Engine.AddSceneObject("UI Root/InventoryUI", typeof(InventoryUI)).GetComponent<InventoryUI>();
        InventoryUI.AddSellItemResult eResult;

        List<Item> oItemList = new List<Item>();
        for (int i = 0; i < 30; i++)
        {
            oItemList.Add(new Item(100004603));
            oInventoryUI.AddSellItem(oItemList[i], out eResult);
            Assert.Equal(InventoryUI.AddSellItemResult.OK, eResult);
        }

        oInventoryUI.AddSellItem(new Item(100004603), out eResult);
        Assert.Equal(InventoryUI.AddSellItemResult.MaxSellCount, eResult);

        oInventoryUI.AddSellItem(oItemList[0], out eResult);
        Assert.Equal(InventoryUI.AddSellItemResult.AlreadyAddItem, eResult);
    }

    // The sell reply pays each picked item's price times its count and takes the items out of
    // the inventory; an item not picked stays.
    [Fact]
    public void SellingPaysThePriceTimesTheCountAndTakesTheItemsOut()
    {
        Engine.Reset();
        GameManager oGame = Game();
        oGame.miGold = 100;
        Item oRing = new Item(100004603);
        Item oPotion = new Item(ITEMCODE.EXPPOTION_LARGE, 5);
        Item oKeptRing = new Item(100004603);
        oGame.mInvenItemList.Add(oRing);
        oGame.mInvenItemList.Add(oPotion);
        oGame.mInvenItemList.Add(oKeptRing);
        InventoryUI oInventoryUI = Engine.AddSceneObject("UI Root/InventoryUI", typeof(InventoryUI)).GetComponent<InventoryUI>();
        oInventoryUI.Init();
        InventoryUI.AddSellItemResult eResult;

        oInventoryUI.ClickSellModeButton();
        oInventoryUI.AddSellItem(oRing, out eResult);
        oInventoryUI.AddSellItem(oPotion, out eResult);
        oInventoryUI.EndItemSell();

        Assert.Equal(100 + 50 + 10 * 5, oGame.miGold);
        Assert.Equal(new List<Item> { oKeptRing }, oGame.mInvenItemList);
    }

    // An enhance material is refused when it is already chosen, when 30 are chosen, and when the
    // chosen ones already bring the target to 100 %.
    [Fact]
    public void AddEnhanceItemRefusesAChosenItemMoreThanThirtyAndMoreThanAFullEnhance()
    {
        Engine.Reset();
        Game();
        HeroManageUI oHeroManageUI = Engine.AddSceneObject("UI Root/HeroManageUI", typeof(HeroManageUI)).GetComponent<HeroManageUI>();
        oHeroManageUI.mItem = new Item(100004603);
        HeroManageUI.AddEnhanceItemResult eResult;

        // Grade 2 materials give no enhance, so only the count stops them.
        List<Item> oItemList = new List<Item>();
        for (int i = 0; i < 30; i++)
        {
            oItemList.Add(new Item(200000001));
            oHeroManageUI.AddEnhanceItem(oItemList[i], out eResult);
            Assert.Equal(HeroManageUI.AddEnhanceItemResult.OK, eResult);
        }
        oHeroManageUI.AddEnhanceItem(new Item(200000001), out eResult);
        Assert.Equal(HeroManageUI.AddEnhanceItemResult.MaxEnhanceCount, eResult);
        oHeroManageUI.AddEnhanceItem(oItemList[0], out eResult);
        Assert.Equal(HeroManageUI.AddEnhanceItemResult.AlreadyAddItem, eResult);

        // Grade 1 materials give 10 each: ten of them fill the ring, the eleventh is refused.
        foreach (Item oItem in oItemList)
            oHeroManageUI.DeleteEnhanceItem(oItem);
        for (int i = 0; i < 10; i++)
        {
            oHeroManageUI.AddEnhanceItem(new Item(100000001), out eResult);
            Assert.Equal(HeroManageUI.AddEnhanceItemResult.OK, eResult);
        }
        Assert.Equal(100, oHeroManageUI.GetEnhanceValue());
        oHeroManageUI.AddEnhanceItem(new Item(100000001), out eResult);
        Assert.Equal(HeroManageUI.AddEnhanceItemResult.MaxEnhanceValue, eResult);
    }
}
