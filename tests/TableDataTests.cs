using System.Globalization;
using UnityEngine;
using Xunit;

// The table files shipped in src/Resources/Table, loaded through GameManager's own Init.
[Collection("GameManager")]
public class TableDataTests
{
    // Init loads every table; the rows agree with each other; the language files switch the
    // names and messages to English and back. The decimals read the same on a device whose
    // culture writes a decimal comma.
    [Fact]
    public void InitLoadsEveryTableAndTheLanguageFilesSwitchTheTexts()
    {
        Engine.Reset();
        GameManager oGame = GameManager.Instance;
        CultureInfo oCulture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { oGame.Init(); }
        finally { CultureInfo.CurrentCulture = oCulture; }

        Assert.True(oGame.mDictionaryTable.miCount > 0);
        Assert.Equal(35, oGame.mMessageTable.miCount);
        Assert.True(oGame.mHeroTable.miCount > 0);
        Assert.True(oGame.mItemTable.miEquipCount > 0);
        Assert.True(oGame.mMonsterTable.miCount > 0);
        Assert.True(oGame.mBossTable.miCount > 0);
        Assert.True(oGame.mItemGradeTable.miCount > 0);
        Assert.True(oGame.mItemOptionTable.miCount > 0);
        Assert.True(oGame.mSkillTable.miCount > 0);
        Assert.True(oGame.mMissionGroupTable.miCount > 0);
        Assert.True(oGame.mMissionTable.miCount > 0);
        Assert.True(oGame.mShopTable.miCount > 0);
        Assert.True(oGame.mTreasureBoxTable.GetCount() > 0);
        Assert.True(oGame.mDailyDungeonTable.miCount > 0);
        Assert.True(oGame.mExploreDungeonTable.miCount > 0);
        Assert.True(oGame.mLeagueTable.miCount > 0);
        Assert.True(oGame.mLeagueRewardTable.miCount > 0);
        Assert.True(oGame.mWaveTable.miCount > 0);
        Assert.True(oGame.mDailyDungeonWaveTable.miCount > 0);
        Assert.Equal("Function", oGame.mTutorialTable.Get(oGame.mTutorialTable.GetStepFirstIndex(1) + 1).mCommand);

        // The default hero's skills and a boss's skill are rows of their tables; the tutorial
        // items and the options of an item are there too.
        HeroData oHeroData = oGame.mHeroTable.Get(oGame.miHeroCode);
        Assert.Equal(1.5f, oHeroData.mfItemGainRange);
        Assert.NotNull(oGame.mSkillTable.Get(oHeroData.miaSkillCode[0]));
        Assert.NotNull(oGame.mBossTable.GetByIndex(0).maEnemySkillData[0]);
        Assert.Equal(ItemType.Ring, oGame.mItemTable.Get(ITEMCODE.TUTORIAL_RING).meItemType);
        Assert.Equal(oHeroData.meWeaponTypeList[0], oGame.mItemTable.Get(ITEMCODE.TUTORIAL_CLAW).meItemType);
        Assert.NotNull(oGame.mItemOptionTable.Get(oGame.mItemTable.Get(ITEMCODE.TUTORIAL_CLAW).miOption1));
        Assert.Equal(MonsterData.Type.MapObject, oGame.mMonsterTable.GetByIndex(oGame.mMonsterTable.miCount - 1).meType);

        oGame.SetLanguage(LanguageType.English);
        Assert.Equal("Karta", oHeroData.mName);
        Assert.Equal("Not enough gold.\nWould you like to buy gold?", LM.GetMsg(LM.INSUFFICIENCY_GOLD));
        Assert.Equal("Shop", LM.GetDic("상점"));

        oGame.SetLanguage(LanguageType.Korean);
        Assert.Equal("카르타", oHeroData.mName);
        Assert.Equal("골드가 부족합니다.\n골드를 구매하시겠습니까?", LM.GetMsg(LM.INSUFFICIENCY_GOLD));
        Assert.Equal("상점", LM.GetDic("상점"));
    }
}
