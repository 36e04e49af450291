/*
 * Checks how an item code decodes into grade, enhance and base table row, how stats, enhance
 * progress, material value and options follow from the grade row, and how HeroTable and HeroData
 * read their inputs. Every Item test calls Game() first, because Item resolves its data through
 * the tables on GameManager.Instance. The two hero tests build their own table or data and need no
 * shared state.
 */
using System.Collections.Generic;
using Xunit;

// Item reads GameManager.Instance's item, item grade and item option tables; the tests set them.
[Collection("GameManager")]
public class ItemTests
{
    // Item table rows (ItemTable's columns): a ring with options 11 and 12, a claw, an exp potion.
    const string ITEMS =
        "100004603\t반지\tRing01\t0\t9\t0\t10\t100\t50\t0\t0\t0\t11\t12\t0\t0\t0\t반지 설명\n" +
        "100000001\t클로\tClaw01\t1\t4\t100\t0\t0\t10\t0\t0\t0\t0\t0\t0\t0\t0\t클로 설명\n" +
        "900003002\t경험치 포션\tPotion02\t0\t11\t0\t0\t0\t10\t0\t0\t0\t301\t0\t0\t0\t0\t포션 설명\n";

    // grade, stat rate %, enhance stat rate %, max enhance, enhance value as material
    const string GRADES = "1\t100\t50\t100\t10\n3\t200\t50\t60\t30\n4\t300\t50\t200\t60\n";

    // code, type, value1, value2, value3, cool time, info
    const string OPTIONS = "11\t1\t10\t0\t0\t0\t공격력 10% 증가\n12\t10\t20\t5\t15\t30\t20% 확률로 공격력 증가\n";

    /// <summary>
    /// Each call puts fresh tables loaded from the constants, so a test sees only these rows
    /// whatever an earlier test in the collection left behind.
    /// </summary>
    static GameManager Game()
    {
        GameManager oGame;
        // Init loads every table file and stops at one that is not written yet; the instance is
        // kept before Init runs, so the second call returns it.
        try { oGame = GameManager.Instance; }
        catch (System.Exception) { oGame = GameManager.Instance; }

        oGame.mItemTable = new ItemTable();
        oGame.mItemTable.LoadFile(TableTests.Encrypted(ITEMS));
        oGame.mItemGradeTable = new ItemGradeTable();
        oGame.mItemGradeTable.LoadFile(TableTests.Encrypted(GRADES));
        oGame.mItemOptionTable = new ItemOptionTable();
        oGame.mItemOptionTable.LoadFile(TableTests.Encrypted(OPTIONS));
        return oGame;
    }

    [Fact]
    public void AnEquipmentCodeFoldsIntoGradeEnhanceAndTheBaseItemAndIsRebuiltAfterAnEvolve()
    {
        Game();
        // The asserts trace the decode: 300204603 gives grade 3 and enhance 20 on the ring row
        // 100004603.
        Item oItem = new Item(300204603);

        Assert.Equal(3, oItem.miGrade);
        Assert.Equal(20, oItem.miEnhance);
        Assert.Equal(100004603u, oItem.mItemData.miRefCode);
        Assert.True(oItem.IsEquipItem());

        // Raising miGrade alone leaves miCode as it was. SetFullItemCode rebuilds it, so grade 4
        // replaces the leading 3 and enhance 20 and the ring digits stay.
        oItem.miGrade++;
        oItem.SetFullItemCode();
        Assert.Equal(400204603u, oItem.miCode);
    }

    [Fact]
    public void AConsumableCodeKeepsItsCountAndHasNoGrade()
    {
        Game();
        // A consumable keeps the given count, reports grade 0, and takes its type from its row.
        Item oItem = new Item(ITEMCODE.EXPPOTION_LARGE, 5);

        Assert.Equal(5, oItem.miCount);
        Assert.Equal(0, oItem.miGrade);
        Assert.Equal(ItemType.Use, oItem.mItemData.meItemType);
        Assert.False(oItem.IsEquipItem());
    }

    [Fact]
    public void StatsComeFromTheTableRowTimesTheGradeRatePlusTheEnhanceShare()
    {
        Game();
        Item oItem = new Item(300204603);     // grade 3: rate 200 %, +50 % at enhance 60

        // Progress is (enhance + added) / max enhance: (20 + 10) / 60 = 0.5, while (20 + 100) / 60
        // stops at 1.0.
        Assert.Equal(0.5f, oItem.GetEnhanceProgress(10));
        Assert.Equal(1.0f, oItem.GetEnhanceProgress(100));
        // The asserted numbers read as stat × 200 % plus that × 50 % × progress. HP: 100 × 2 =
        // 200, then 200 × 0.5 × 0.5 = 50. DEF, with progress 20/60: 10 × 2 = 20, then 20 × 0.5 ×
        // 1/3 drops to 3.
        Assert.Equal(200 + 50, oItem.GetHP(10));
        Assert.Equal(20 + 3, oItem.GetDEF());
        Assert.Equal(0, oItem.GetATK());
    }

    [Fact]
    public void ItemGradeTableSumsTheEnhanceValueOfTheMaterialsByGrade()
    {
        Game();
        ItemGradeTable oTable = GameManager.Instance.mItemGradeTable;
        List<Item> oMaterialList = new List<Item> { new Item(100000001), new Item(300004603), new Item(300000001) };

        Assert.Equal(3, oTable.miCount);
        Assert.Equal(60, oTable.Get(3).miMaxEnhance);
        // Each material adds its grade's value: grade 1 gives 10 and grades 3 and 3 give 30 each,
        // 70 in all.
        Assert.Equal(10 + 30 + 30, oTable.GetEnhanceValue(oMaterialList));
    }

    [Fact]
    public void AnItemAddsOnlyTheOptionsItsGradeOpensEachAsItsOwnCopy()
    {
        Game();
        List<ItemOptionData> oList = new List<ItemOptionData>();

        // At grade 1 the ring opens only option 11. At grade 3 it opens 11 and 12, so two grade-3
        // rings give four entries, and entry 1 is option 12 with cool time 30.
        new Item(100004603).AddItemOptionDataList(oList);
        Assert.Single(oList);
        Assert.Equal(ItemOptionType.ATKUp, oList[0].meType);

        oList.Clear();
        new Item(300004603).AddItemOptionDataList(oList);
        new Item(300104603).AddItemOptionDataList(oList);
        Assert.Equal(4, oList.Count);
        Assert.Equal(ItemOptionType.OccurATKUp, oList[1].meType);
        Assert.Equal(30, oList[1].miCoolTime);
        // Each entry is a new object, neither shared between items nor the table's own instance.
        Assert.NotSame(oList[1], oList[3]);
        Assert.NotSame(GameManager.Instance.mItemOptionTable.Get(12), oList[1]);
    }

    [Fact]
    public void HeroTableReadsItsRowsAndTheLanguageNames()
    {
        string stats = "\t1000\t50\t5\t100\t20\t30\t10\t150\t0\t0\t0\t1.5\t0\t10\t20" + "\t10001\t10002\t10003\t10004\t10005\t10006\t10007\t10008\t10009\n";
        HeroTable oTable = new HeroTable();
        oTable.LoadFile(TableTests.Encrypted("100000010\t카르타\tKarta\t4\t3\t5" + stats + "100000020\t레온\tLeon\t1\t2\t6" + stats));
        // The language file replaces only the listed code's name, so row 1 keeps its table name.
        oTable.LoadLanguageFile(TableTests.Encrypted("100000010\tKarta\n"), "Eng");

        HeroData oHeroData = oTable.Get(100000010);
        Assert.Equal(2, oTable.miCount);
        Assert.Equal("Karta", oHeroData.mName);
        Assert.Equal(new ItemType[] { ItemType.Claw, ItemType.Dagger, ItemType.Pistol }, oHeroData.meWeaponTypeList);
        Assert.Equal(1.5f, oHeroData.mfItemGainRange);
        Assert.Equal(20, oHeroData.miaWeaponATKRate[2]);
        Assert.Equal(10009u, oHeroData.miaSkillCode[8]);
        Assert.Equal("레온", oTable.GetByIndex(1).mName);
        // mbOpen stays false after loading; SetHeroData sets it.
        Assert.False(oHeroData.mbOpen);
    }

    [Fact]
    public void TheHeroListOpensAHeroWithItsEquipmentWhoseAverageGradeDrivesExploring()
    {
        HeroData oHeroData = new HeroData();
        ReceiveHero oReceiveHero = new ReceiveHero();
        oReceiveHero.mlHeroIndex = 77;
        oReceiveHero.miEquipA01 = 300000001;
        oReceiveHero.miEquipA02 = 300000002;
        oReceiveHero.miEquipB01 = 200000007;
        oReceiveHero.miEquipB03 = 400004603;
        oReceiveHero.msaSkillLevel[0] = 2;

        oHeroData.SetHeroData(oReceiveHero);

        Assert.True(oHeroData.mbOpen);
        Assert.Equal(77ul, oHeroData.mlHeroIndex);
        Assert.Equal(400004603u, oHeroData.miaEquipCode[5]);
        Assert.Equal(2, oHeroData.miaSkillLevel[0]);
        // The four equipped grades sum to 12 and are divided by all six slots, giving 2.
        Assert.Equal((3 + 3 + 2 + 4) / 6, oHeroData.GetEquipItemAverageGrade());
    }
}
