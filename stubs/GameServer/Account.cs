using System;
using System.Collections.Generic;

// What the stand-in server keeps for one account, in memory.
public class Account
{
	public uint miUserIndex;
	public string mID;
	public string mNick;

	public int miGold;
	public int miCubic;
	public int miBuyCubic;			// 결제로 산 큐빅
	public int miExp;
	public int miTicket;			// 일일 던전 입장권
	public DateTime mTicketDay;		// the server day whose ticket it holds
	public int miLoginDayCount;
	public DateTime mLastLoginDay;

	public List<AccountHero> mHeroList = new List<AccountHero>();

	// Items not equipped: code -> count (equipment one per count, consumables stacked by the client).
	public Dictionary<uint, int> mItemDic = new Dictionary<uint, int>();

	// League: this week's best score (with the hero that made it) and the rewards of past weeks.
	public int miLeagueIndex;
	public int miLeagueGroup = 1;
	public int miScore;
	public uint miScoreHeroCode;
	public List<ReceiveLeagueReward> mLeagueRewardList = new List<ReceiveLeagueReward>();

	public List<ReceiveMail> mMailList = new List<ReceiveMail>();
	public Dictionary<uint, ReceiveMission> mMissionDic = new Dictionary<uint, ReceiveMission>();

	// The goods of each shop (ReceiveShopItem rows) and when the one-time shops reload.
	public Dictionary<uint, ReceiveShopItem> mShopItemDic = new Dictionary<uint, ReceiveShopItem>();
	public Dictionary<uint, DateTime> mShopReloadDic = new Dictionary<uint, DateTime>();

	public HashSet<uint> mOpenExploreSet = new HashSet<uint>();

	public int miRewardKey;			// GAMESTART 의 보상 키, GAMEREWARD 에서 쓴다

	// Pay: the orders already granted.
	public HashSet<string> mPaidOrderSet = new HashSet<string>();

	public AccountHero GetHero( ulong lHeroIndex )
	{
		foreach ( AccountHero oHero in mHeroList )
		{
			if ( oHero.mlHeroIndex == lHeroIndex )
			{
				return oHero;
			}
		}

		return null;
	}

	public AccountHero GetHeroByCode( uint iCode )
	{
		foreach ( AccountHero oHero in mHeroList )
		{
			if ( oHero.miCode == iCode )
			{
				return oHero;
			}
		}

		return null;
	}

	public int GetItemCount( uint iCode )
	{
		int iCount;
		mItemDic.TryGetValue( iCode, out iCount );
		return iCount;
	}

	public void AddItem( uint iCode, int iCount )
	{
		if ( iCode == 0 || iCount <= 0 )
		{
			return;
		}

		mItemDic[iCode] = GetItemCount( iCode ) + iCount;
	}

	public void RemoveItem( uint iCode, int iCount )
	{
		int iRemain = GetItemCount( iCode ) - iCount;
		if ( iRemain > 0 )
		{
			mItemDic[iCode] = iRemain;
		}
		else
		{
			mItemDic.Remove( iCode );
		}
	}

	/// <summary>
	/// The inventory slots the client fills: one per equipment item, one per stack of up to
	/// iUseItemOverlap consumables.
	/// </summary>
	public int GetInventoryCount( int iUseItemOverlap )
	{
		int iCount = 0;
		foreach ( KeyValuePair<uint, int> oPair in mItemDic )
		{
			if ( oPair.Key / 100000000 == (uint)DEF.ITEM_TYPE_CODE.Consum )
			{
				iCount += ( oPair.Value + iUseItemOverlap - 1 ) / iUseItemOverlap;
			}
			else
			{
				iCount += oPair.Value;
			}
		}

		return iCount;
	}

	/// <summary>
	/// The day rolls over at DEF.SERVER_DAYRESET_HOUR:MINUTE; a new day gives the one daily ticket
	/// back (as GameManager's day reset does).
	/// </summary>
	public void CheckDay( DateTime Now )
	{
		DateTime Day = GetServerDay( Now );
		if ( mTicketDay != Day )
		{
			mTicketDay = Day;
			miTicket = 1;
		}
	}

	public static DateTime GetServerDay( DateTime Now )
	{
		return Now.AddHours( -DEF.SERVER_DAYRESET_HOUR ).AddMinutes( -DEF.SERVER_DAYRESET_MINUTE ).Date;
	}
}

// One of the account's heroes; the equipment holds item codes (0 empty), slots as HeroData's.
public class AccountHero
{
	public ulong mlHeroIndex;
	public uint miCode;
	public int miExp;
	public uint[] miaEquipCode = new uint[6];		// 0 - 2 무기, 3 갑옷, 4 목걸이, 5 반지
	public short[] msaSkillLevel = new short[9];

	// 탐험 : the dungeon, the ticket used and when the expedition ends (0 code: not exploring).
	public uint miExploreDungeonCode;
	public uint miExploreTicketItemCode;
	public DateTime mExploreEndTime;

	public ReceiveHero GetReceiveHero( DateTime Now )
	{
		ReceiveHero oRow = new ReceiveHero();
		oRow.mlHeroIndex = mlHeroIndex;
		oRow.miCode = miCode;
		oRow.miExp = (uint)miExp;
		oRow.miEquipA01 = miaEquipCode[0];
		oRow.miEquipA02 = miaEquipCode[1];
		oRow.miEquipA03 = miaEquipCode[2];
		oRow.miEquipB01 = miaEquipCode[3];
		oRow.miEquipB02 = miaEquipCode[4];
		oRow.miEquipB03 = miaEquipCode[5];
		oRow.msRemainExploreTime = GetRemainExploreMinute( Now );
		oRow.miExploreDungeonCode = miExploreDungeonCode;
		oRow.miExploreTicketItemCode = miExploreTicketItemCode;
		Array.Copy( msaSkillLevel, oRow.msaSkillLevel, msaSkillLevel.Length );

		return oRow;
	}

	// Whole minutes left, rounded up, so that the client's countdown (minutes * 60 + 60 s) never
	// ends before the server's; 0 once done or when not exploring.
	public short GetRemainExploreMinute( DateTime Now )
	{
		if ( miExploreDungeonCode == 0 || Now >= mExploreEndTime )
		{
			return 0;
		}

		return (short)Math.Ceiling( ( mExploreEndTime - Now ).TotalMinutes );
	}
}
