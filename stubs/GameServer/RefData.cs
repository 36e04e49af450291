using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The server's reference data, read from the same table files that the game ships (the encrypted
// .bytes in the build output's Resources/Table), through the game's own table classes where they
// touch nothing but the table, else as rows of columns. The values that only the server sends sit in
// the columns after the ones the game reads (Hero_Kor, Shop_Kor, DailyDungeon_Kor, Skill_Kor) or in the tables
// the game has no class for (Exp, ShopItem, ExploreDungeonDrop, SkillPrice). A missing file gives an
// empty table. Rows keep the order of their file.
public class RefData
{
	// Tables the game loads too.
	public HeroTable mHeroTable = new HeroTable();
	public ItemTable mItemTable = new ItemTable();
	public ItemGradeTable mItemGradeTable = new ItemGradeTable();
	public TreasureBoxTable mTreasureBoxTable = new TreasureBoxTable();
	public ExploreDungeonTable mExploreDungeonTable = new ExploreDungeonTable();
	public MissionTable mMissionTable = new MissionTable();
	public LeagueTable mLeagueTable = new LeagueTable();
	public LeagueRewardTable mLeagueRewardTable = new LeagueRewardTable();

	// Tables the game gets only from the server (filled from the rows below, as the client does).
	public ExpTable mExpTable = new ExpTable();
	public ShopItemTable mShopItemTable = new ShopItemTable();
	public ExploreDungeonDropTable mExploreDungeonDropTable = new ExploreDungeonDropTable();

	// The PT_G_TCP_REFDATA rows per DEF.REF_TABLE_TYPE (SkillPrice: miaSkillPrice).
	public Dictionary<byte, List<object>> mRefRowDic = new Dictionary<byte, List<object>>();
	public int[] miaSkillPrice = new int[0];

	public Dictionary<uint, ReceiveRefHero> mHeroRefDic = new Dictionary<uint, ReceiveRefHero>();
	public Dictionary<uint, ReceiveRefDailyDungeon> mDailyDungeonDic = new Dictionary<uint, ReceiveRefDailyDungeon>();
	public List<ReceiveRefShop> mShopList = new List<ReceiveRefShop>();
	// 샵 코드 -> 파는 샵 아이템 코드 ( a shop item's code is its shop's code x 100 + n ), and the item
	// that a one-time shop's goods give.
	public Dictionary<uint, List<uint>> mShopGoodsDic = new Dictionary<uint, List<uint>>();
	public Dictionary<uint, uint> mShopGoodsItemDic = new Dictionary<uint, uint>();

	// Equipment base indexes (code % 10000) for the random rolls.
	public List<uint> mEquipIndexList = new List<uint>();

	public int miLeagueIndex = 1;

	public RefData()
	{
		LoadClientTable( mHeroTable, "Hero_Kor" );
		LoadClientTable( mItemTable, "Item_Kor" );
		LoadClientTable( mItemGradeTable, "ItemGrade_Kor" );
		LoadClientTable( mTreasureBoxTable, "TreasureBox_Kor" );
		LoadClientTable( mExploreDungeonTable, "ExploreDungeon_Kor" );
		LoadClientTable( mMissionTable, "Mission_Kor" );
		LoadClientTable( mLeagueTable, "League_Kor" );
		LoadClientTable( mLeagueRewardTable, "LeagueReward_Kor" );

		foreach ( DEF.REF_TABLE_TYPE eType in Enum.GetValues( typeof( DEF.REF_TABLE_TYPE ) ) )
		{
			mRefRowDic[(byte)eType] = new List<object>();
		}

		SetEquipIndexList();
		SetHeroRows( ReadClientRows( "Hero_Kor" ) );
		SetMonsterRows( DEF.REF_TABLE_TYPE.Monster, ReadClientRows( "Monster_Kor" ) );
		SetMonsterRows( DEF.REF_TABLE_TYPE.Boss, ReadClientRows( "Boss_Kor" ) );
		SetExpRows( ReadClientRows( "Exp" ) );
		SetItemGradeRows();
		SetDailyDungeonRows( ReadClientRows( "DailyDungeon_Kor" ) );
		SetExploreDungeonDropRows( ReadClientRows( "ExploreDungeonDrop" ) );
		SetShopRows( ReadClientRows( "Shop_Kor" ) );
		SetShopItemRows( ReadClientRows( "ShopItem" ) );
		SetSkillRows( ReadClientRows( "Skill_Kor" ) );

		List<string[]> SkillPriceRowList = ReadClientRows( "SkillPrice" );
		miaSkillPrice = new int[SkillPriceRowList.Count];
		for ( int i = 0; i < SkillPriceRowList.Count; i++ )
		{
			miaSkillPrice[i] = Convert.ToInt32( Col( SkillPriceRowList[i], 0 ) );
		}

		// The first league of the table is where every account plays.
		for ( int i = 0; i < 100; i++ )
		{
			if ( mLeagueTable.GetLeagueIndex( i ) != null )
			{
				miLeagueIndex = i;
				break;
			}
		}
	}

	////////////////////////////////////////////////////////////////
	/// 테이블 읽기
	////////////////////////////////////////////////////////////////

	static string ClientTablePath( string sName )
	{
		return Path.Combine( AppContext.BaseDirectory, "Resources", "Table", sName + ".bytes" );
	}

	// A table of the game, with its own class (the encrypted file, decrypted by TextParse).
	static void LoadClientTable( TextParse oTable, string sName )
	{
		string sPath = ClientTablePath( sName );
		if ( File.Exists( sPath ) )
		{
			oTable.LoadFile( new TextAsset( File.ReadAllBytes( sPath ) ) );
		}
		else
		{
			// 파일이 없으면 빈 테이블
			oTable.LoadFile( sPath );
			oTable.SetData();
		}
	}

	static List<string[]> ReadClientRows( string sName )
	{
		RowTable oTable = new RowTable();
		string sPath = ClientTablePath( sName );
		if ( File.Exists( sPath ) )
		{
			oTable.LoadFile( new TextAsset( File.ReadAllBytes( sPath ) ) );
		}

		return oTable.mRowList;
	}

	// A column's text, "0" past the end of a short row.
	static string Col( string[] saRow, int iIndex )
	{
		return iIndex < saRow.Length && saRow[iIndex].Trim() != string.Empty ? saRow[iIndex] : "0";
	}

	////////////////////////////////////////////////////////////////
	/// REFDATA 행
	////////////////////////////////////////////////////////////////

	// The equipment that the random rolls pick from: weapons, armor, necklaces and rings (not the
	// evolve stones, index 9000 and up).
	void SetEquipIndexList()
	{
		foreach ( KeyValuePair<uint, ItemData> oPair in mItemTable.GetItemDic() )
		{
			ItemData oItemData = oPair.Value;
			if ( oPair.Key / 100000000 == 1 && oPair.Key % 10000 < 9000 && oItemData.meItemType >= ItemType.OneHandSword && oItemData.meItemType <= ItemType.Ring )
			{
				mEquipIndexList.Add( oPair.Key % 10000 );
			}
		}
	}

	// Hero_Kor: the weapon types and skill codes that the game reads, then (columns 30-32) the
	// weapon item of each weapon slot, which a new account's first hero holds.
	void SetHeroRows( List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			HeroData oHeroData = mHeroTable.Get( Convert.ToUInt32( Col( saRow, 0 ) ) );
			if ( oHeroData == null )
			{
				continue;
			}

			ReceiveRefHero oRow = new ReceiveRefHero();
			oRow.miCode = oHeroData.miCode;
			oRow.msWeapon01 = (short)oHeroData.meWeaponTypeList[0];
			oRow.msWeapon02 = (short)oHeroData.meWeaponTypeList[1];
			oRow.msWeapon03 = (short)oHeroData.meWeaponTypeList[2];
			Array.Copy( oHeroData.miaSkillCode, oRow.miaSkillCode, oRow.miaSkillCode.Length );
			oRow.miWeapon01Item = Convert.ToUInt32( Col( saRow, 30 ) );
			oRow.miWeapon02Item = Convert.ToUInt32( Col( saRow, 31 ) );
			oRow.miWeapon03Item = Convert.ToUInt32( Col( saRow, 32 ) );

			mHeroRefDic[oRow.miCode] = oRow;
			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.Hero].Add( oRow );
		}
	}

	// Monster_Kor and Boss_Kor: columns 5-8 are the attack range, interval, speed and move speed,
	// 11-16 the exp, HP and ATK rates, DEF, critical and critical damage in both.
	void SetMonsterRows( DEF.REF_TABLE_TYPE eType, List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			ReceiveRefMonster oRow = eType == DEF.REF_TABLE_TYPE.Boss ? new ReceiveRefBoss() : new ReceiveRefMonster();
			oRow.miCode = Convert.ToUInt32( Col( saRow, 0 ) );
			oRow.mfATKRange = (float)Convert.ToDouble( Col( saRow, 5 ) );
			oRow.mfATKInterval = (float)Convert.ToDouble( Col( saRow, 6 ) );
			oRow.mfATKSpeed = (float)Convert.ToDouble( Col( saRow, 7 ) );
			oRow.mfMoveSpeed = (float)Convert.ToDouble( Col( saRow, 8 ) );
			oRow.miExpRate = Convert.ToUInt32( Col( saRow, 11 ) );
			oRow.miHPRate = Convert.ToUInt32( Col( saRow, 12 ) );
			oRow.miATKRate = Convert.ToUInt32( Col( saRow, 13 ) );
			oRow.miDEF = Convert.ToUInt32( Col( saRow, 14 ) );
			oRow.miCritical = Convert.ToUInt32( Col( saRow, 15 ) );
			oRow.miCDamage = Convert.ToUInt32( Col( saRow, 16 ) );

			mRefRowDic[(byte)eType].Add( oRow );
		}
	}

	// Exp: level, user exp, hero exp, gold.
	void SetExpRows( List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			ReceiveRefExp oRow = new ReceiveRefExp();
			oRow.msLevel = Convert.ToInt16( Col( saRow, 0 ) );
			oRow.miUserExp = Convert.ToUInt32( Col( saRow, 1 ) );
			oRow.miHeroExp = Convert.ToUInt32( Col( saRow, 2 ) );
			oRow.miGold = Convert.ToUInt32( Col( saRow, 3 ) );

			ExpData oExpData = new ExpData();
			oExpData.SetRefData( oRow );
			mExpTable.AddExpData( oExpData );

			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.Exp].Add( oRow );
		}
		mExpTable.SortExpData();
	}

	void SetItemGradeRows()
	{
		for ( int i = 0; i < 256; i++ )
		{
			ItemGradeData oItemGradeData = mItemGradeTable.Get( i );
			if ( oItemGradeData == null )
			{
				continue;
			}

			ReceiveRefItemGrade oRow = new ReceiveRefItemGrade();
			oRow.mBGrade = oItemGradeData.mBGrade;
			oRow.miStatRate = (uint)oItemGradeData.miStatRate;
			oRow.miEnhanceStatRate = (uint)oItemGradeData.miEnhanceStatRate;
			oRow.miMaxEnhance = (uint)oItemGradeData.miMaxEnhance;
			oRow.miEnhanceValue = (uint)oItemGradeData.miEnhanceValue;

			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.ItemGrade].Add( oRow );
		}
	}

	// DailyDungeon_Kor: after code, name and wave level, the day (1 Sunday - 7), hero level,
	// difficulty (1-4), count, cubic, reward item, reward gold, monster group and boss code.
	void SetDailyDungeonRows( List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			ReceiveRefDailyDungeon oRow = new ReceiveRefDailyDungeon();
			oRow.miCode = Convert.ToUInt32( Col( saRow, 0 ) );
			oRow.mBDay = Convert.ToByte( Col( saRow, 3 ) );
			oRow.msLevel = Convert.ToInt16( Col( saRow, 4 ) );
			oRow.mBDifficulty = Convert.ToByte( Col( saRow, 5 ) );
			oRow.msCount = Convert.ToInt16( Col( saRow, 6 ) );
			oRow.miCubic = Convert.ToUInt32( Col( saRow, 7 ) );
			oRow.miRewardItem = Convert.ToUInt32( Col( saRow, 8 ) );
			oRow.miRewardGold = Convert.ToUInt32( Col( saRow, 9 ) );
			oRow.miMonsterGroup = Convert.ToUInt32( Col( saRow, 10 ) );
			oRow.miBossCode = Convert.ToUInt32( Col( saRow, 11 ) );

			mDailyDungeonDic[oRow.miCode] = oRow;
			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.DailyDungeon].Add( oRow );
		}
	}

	// ExploreDungeonDrop: difficulty min, max, drop %, use item code, its min and max count, the six
	// grade weights.
	void SetExploreDungeonDropRows( List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			ReceiveRefExploreDungeonDrop oRow = new ReceiveRefExploreDungeonDrop();
			oRow.msDifficultyMin = Convert.ToInt16( Col( saRow, 0 ) );
			oRow.msDifficultyMax = Convert.ToInt16( Col( saRow, 1 ) );
			oRow.mBDropPercent = Convert.ToByte( Col( saRow, 2 ) );
			oRow.miUseItemCode = Convert.ToUInt32( Col( saRow, 3 ) );
			oRow.mBUseItemMin = Convert.ToByte( Col( saRow, 4 ) );
			oRow.mBUseItemMax = Convert.ToByte( Col( saRow, 5 ) );
			oRow.msGrade01Rate = Convert.ToInt16( Col( saRow, 6 ) );
			oRow.msGrade02Rate = Convert.ToInt16( Col( saRow, 7 ) );
			oRow.msGrade03Rate = Convert.ToInt16( Col( saRow, 8 ) );
			oRow.msGrade04Rate = Convert.ToInt16( Col( saRow, 9 ) );
			oRow.msGrade05Rate = Convert.ToInt16( Col( saRow, 10 ) );
			oRow.msGrade06Rate = Convert.ToInt16( Col( saRow, 11 ) );

			ExploreDungeonDropData oDropData = new ExploreDungeonDropData();
			oDropData.SetRefData( oRow );
			mExploreDungeonDropTable.AddExploreDungeonDropData( oDropData );

			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.ExploreDungeonDrop].Add( oRow );
		}
	}

	// Shop_Kor: after code, name and icon, the type (0 infinity, 1 one-time), reload minutes,
	// reload gold, reload cubic and item count (slots).
	void SetShopRows( List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			ReceiveRefShop oRow = new ReceiveRefShop();
			oRow.miShopCode = Convert.ToUInt32( Col( saRow, 0 ) );
			oRow.mBShopType = Convert.ToByte( Col( saRow, 3 ) );
			oRow.miReloadTime = Convert.ToUInt32( Col( saRow, 4 ) );
			oRow.miReloadGold = Convert.ToUInt32( Col( saRow, 5 ) );
			oRow.miReloadCubic = Convert.ToUInt32( Col( saRow, 6 ) );
			oRow.msItemCount = Convert.ToInt16( Col( saRow, 7 ) );

			mShopList.Add( oRow );
			mShopGoodsDic[oRow.miShopCode] = new List<uint>();
			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.Shop].Add( oRow );
		}
	}

	// ShopItem: shop item code (shop code x 100 + n), grade (a cash item's sale %), gold, cubic, item
	// count, price gold, price cubic, price cash, then the item that a one-time shop's goods give.
	void SetShopItemRows( List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			ReceiveRefShopItem oRow = new ReceiveRefShopItem();
			oRow.miShopItemCode = Convert.ToUInt32( Col( saRow, 0 ) );
			oRow.mBGrade = Convert.ToByte( Col( saRow, 1 ) );
			oRow.miGold = Convert.ToUInt32( Col( saRow, 2 ) );
			oRow.miCubic = Convert.ToUInt32( Col( saRow, 3 ) );
			oRow.msItemCount = Convert.ToInt16( Col( saRow, 4 ) );
			oRow.miPriceGold = Convert.ToUInt32( Col( saRow, 5 ) );
			oRow.miPriceCubic = Convert.ToUInt32( Col( saRow, 6 ) );
			oRow.miPriceCash = Convert.ToUInt32( Col( saRow, 7 ) );

			// The client adds these to a dictionary, so a code goes out once.
			if ( mShopItemTable.Get( oRow.miShopItemCode ) != null )
			{
				continue;
			}

			ShopItemData oShopItemData = new ShopItemData();
			oShopItemData.SetRefData( oRow );
			mShopItemTable.AddShopItemData( oShopItemData );

			List<uint> GoodsList;
			if ( mShopGoodsDic.TryGetValue( oRow.miShopItemCode / 100, out GoodsList ) )
			{
				GoodsList.Add( oRow.miShopItemCode );
			}
			mShopGoodsItemDic[oRow.miShopItemCode] = Convert.ToUInt32( Col( saRow, 8 ) );

			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.ShopItem].Add( oRow );
		}
	}

	// Skill_Kor: after the 19 columns the game reads (code ... info), the type (the weapon ItemType
	// it serves, 100 any) and the open hero level.
	void SetSkillRows( List<string[]> RowList )
	{
		foreach ( string[] saRow in RowList )
		{
			ReceiveRefSkill oRow = new ReceiveRefSkill();
			oRow.miCode = Convert.ToUInt32( Col( saRow, 0 ) );
			oRow.msType = Convert.ToInt16( Col( saRow, 19 ) );
			oRow.msOpenLv = Convert.ToInt16( Col( saRow, 20 ) );

			mRefRowDic[(byte)DEF.REF_TABLE_TYPE.Skill].Add( oRow );
		}
	}

	////////////////////////////////////////////////////////////////
	/// 조회
	////////////////////////////////////////////////////////////////

	// The grade 1 code of the first item of the type, 0 if there is none.
	public uint GetFirstItem( ItemType eItemType )
	{
		foreach ( KeyValuePair<uint, ItemData> oPair in mItemTable.GetItemDic() )
		{
			if ( oPair.Value.meItemType == eItemType && oPair.Key / 100000000 == 1 && oPair.Key % 10000 < 9000 )
			{
				return oPair.Key;
			}
		}

		return 0;
	}

	// An equipment item of the grade, picked at random (0 if the table has none).
	public uint GetRandomEquip( int iGrade, System.Random oRandom )
	{
		if ( mEquipIndexList.Count == 0 )
		{
			return 0;
		}

		return (uint)iGrade * 100000000 + mEquipIndexList[oRandom.Next( mEquipIndexList.Count )];
	}

	public ReceiveRefShop GetShop( uint iShopCode )
	{
		foreach ( ReceiveRefShop oShop in mShopList )
		{
			if ( oShop.miShopCode == iShopCode )
			{
				return oShop;
			}
		}

		return null;
	}

	public TreasureBoxData GetTreasureBox( uint iBuyCode )
	{
		for ( int i = 0; i < mTreasureBoxTable.GetCount(); i++ )
		{
			if ( mTreasureBoxTable.Get( i ).miBuyCode == iBuyCode )
			{
				return mTreasureBoxTable.Get( i );
			}
		}

		return null;
	}

	// The gold of the user level reached with this exp (GameManager.GetUserLevelGold), 0 without exp rows.
	public int GetUserLevelGold( int iUserExp )
	{
		int iLevel = mExpTable.GetUserLevel( iUserExp );
		if ( iLevel <= 0 )
		{
			return 0;
		}

		return mExpTable.Get( iLevel - 1 ).miGold;
	}

	// Rows of a table file as columns of text.
	class RowTable : TextParse
	{
		public List<string[]> mRowList = new List<string[]>();

		public override void SetData()
		{
			foreach ( Queue StringList in mStringArrayList )
			{
				string[] saColumn = new string[StringList.Count];
				StringList.CopyTo( saColumn, 0 );
				if ( saColumn[0].Trim() != string.Empty )
				{
					mRowList.Add( saColumn );
				}
			}

			mStringArrayList.Clear();
			mStringArrayList = null;
		}
	}
}
