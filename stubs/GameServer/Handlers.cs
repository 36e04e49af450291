using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The stand-in server's answers: one method per request id of NetworkInGame.AddSendPacket, each
// reading the request class that the client sends and writing the body that NetworkInGame reads
// (counts as i16, rows as the Receive* classes marshalled with Packet.StructureToByte). A refused
// request returns null with msErrorCode set; Server sends it as -id and the 2-byte code.
// Requests with no client class have these bodies: MISSION_REWARD u32 mission code; LEAGUE_REWARD
// empty.
public class Handlers
{
	// 에러 코드 ( -3006 and -3010 keep the meaning the client gives them )
	public const short ERROR_UNKNOWN_REQUEST = -3001;	// an id this server does not answer
	public const short ERROR_UNKNOWN_ID = -3002;		// no account with this id (login, pay)
	public const short ERROR_ID_TAKEN = -3003;			// the id is registered already
	public const short ERROR_LACK_GOLD = -3004;
	public const short ERROR_LACK_CUBIC = -3005;
	public const short ERROR_NICK_TAKEN = -3006;		// LM.ALREADY_TAKEN_NICK
	public const short ERROR_UNKNOWN_CODE = -3007;		// a code, slot, hero or mail it does not know
	public const short ERROR_INVENTORY_FULL = -3009;
	public const short ERROR_SESSION = -3010;			// no login on this user index: the client logs in again
	public const short ERROR_NOT_NOW = -3011;			// not allowed in this state (sold out, not done, max grade...)
	public const short ERROR_LACK_ITEM = -3012;			// the account does not hold the item

	// ServerValue ( ReceiveServerValue )
	const int INVEN_BASE_COUNT = 50;
	const int INVEN_OPEN_COUNT = 5;
	const int INVEN_MAX_COUNT = 100;
	const int INVEN_OPEN_CUBIC = 10;
	const int HERO_OPEN_CUBIC = 30;
	const int EQUIP_ITEM_OVERLAP = 1;
	const int USE_ITEM_OVERLAP = 99;
	const int LEAGUE_PRESENT_COUNT = 5;

	// 새 계정
	const uint START_HERO_CODE = 100000010;		// GameManager.miHeroCode's first value
	const int START_GOLD = 1000;
	const int START_CUBIC = 50;
	const int START_EXPPOTION_COUNT = 5;

	const byte SERVER_NO = 1;
	const int CHECK_INTERVAL_TIME = 60;
	const ushort MAIL_LEAGUE_PRESENT = 1;		// ReceiveMail.msMessageType of a league user's present
	const int PRESENT_GOLD = 500;				// a present box gives this gold or PRESENT_CUBIC cubic
	const int PRESENT_CUBIC = 5;

	public string mHost = "127.0.0.1";
	public int miGamePort;
	public int miPayPort;
	public short msErrorCode;

	public RefData mRefData;
	public Dictionary<uint, Account> mAccountDic = new Dictionary<uint, Account>();
	public Dictionary<string, Account> mIDDic = new Dictionary<string, Account>();

	// League weeks: when this week ends, and the ranks of the last one.
	public DateTime mLeagueResetTime;
	public List<ReceiveLastLeagueRank> mLastLeagueRankList = new List<ReceiveLastLeagueRank>();

	private uint miNextUserIndex = 1;
	private ulong mlNextHeroIndex = 1;
	private ulong mlNextMailIndex = 1;
	private System.Random mRandom = new System.Random();
	private HashSet<string> mStorePaidOrderSet = new HashSet<string>();	// the orders the store was paid for

	public Handlers( RefData oRefData )
	{
		mRefData = oRefData;
	}

	/// <summary>
	/// The reply body of one request, or null (msErrorCode) if it is refused. iUserIndex is the
	/// header's; a login sets it to the account's.
	/// </summary>
	public byte[] Handle( ushort iPacket, ref uint iUserIndex, byte[] BaBody )
	{
		DateTime Now = DateTime.Now;

		switch ( (PacketType)iPacket )
		{
		case PacketType.PT_L_TCP_CHANNEL_INFO:		return ChannelInfo();
		case PacketType.PT_G_TCP_ACCOUNT_LOGIN:		return AccountLogin( Read<SendLogin>( BaBody ), ref iUserIndex, Now );
		case PacketType.PT_G_TCP_ACCOUNT_REGID:		return AccountRegID( Read<SendRegID>( BaBody ), ref iUserIndex, Now );
		case PacketType.PT_P_TCP_LIVE:				return new byte[0];
		case PacketType.PT_P_TCP_DISCONNECT:		return new byte[0];
		case PacketType.PT_P_TCP_SET_CHECKINFO:		return SetCheckInfo( Read<SendSetCheckInfo>( BaBody ) );
		case PacketType.PT_P_TCP_GET_CHECKINFO:		return GetCheckInfo( Read<SendGetCheckInfo>( BaBody ) );
		}

		Account oAccount;
		if ( !mAccountDic.TryGetValue( iUserIndex, out oAccount ) )
		{
			return Error( ERROR_SESSION );
		}
		oAccount.CheckDay( Now );
		CheckLeagueWeek( Now );

		switch ( (PacketType)iPacket )
		{
		case PacketType.PT_G_TCP_LIVE:					return new byte[0];
		case PacketType.PT_G_TCP_HERO_LIST:				return HeroList( oAccount, Now );
		case PacketType.PT_G_TCP_HERO_REGISTER:			return HeroRegister( oAccount, ReadUInt32( BaBody ) );
		case PacketType.PT_G_TCP_REFDATA:				return RefDataList( Read<SendRefData>( BaBody ) );
		case PacketType.PT_G_TCP_ITEM_LIST:				return ItemList( oAccount );
		case PacketType.PT_G_TCP_GAMESTART:				return GameStart( oAccount );
		case PacketType.PT_G_TCP_GAMEREWARD:			return GameReward( oAccount, Read<SendReward>( BaBody ) );
		case PacketType.PT_G_TCP_ITEM_EQUIP:			return ItemEquip( oAccount, Read<SendItemEquipRelease>( BaBody ) );
		case PacketType.PT_G_TCP_ITEM_UPGRADE:			return ItemUpgrade( oAccount, Read<SendItemEnhance>( BaBody ) );
		case PacketType.PT_G_TCP_ITEM_EVOLUTION:		return ItemEvolution( oAccount, Read<SendItemEvolution>( BaBody ) );
		case PacketType.PT_G_TCP_LEAGUERANK_LIST:		return LeagueRankList( oAccount, Read<SendLeagueRankList>( BaBody ) );
		case PacketType.PT_G_TCP_DAILYDUNGEON_REWARD:	return DailyDungeonReward( oAccount, Read<SendDailyDungeonReward>( BaBody ) );
		case PacketType.PT_G_TCP_USE_CUBIC:				return UseCubic( oAccount, Read<SendCubicUse>( BaBody ) );
		case PacketType.PT_G_TCP_EXPLOREDUNGEON_LIST:	return ExploreDungeonList( oAccount );
		case PacketType.PT_G_TCP_EXPLOREDUNGEON_OPEN:	return ExploreDungeonOpen( oAccount, Read<SendExploreDungeonOpen>( BaBody ) );
		case PacketType.PT_G_TCP_EXPLOREDUNGEON_START:	return ExploreDungeonStart( oAccount, Read<SendExploreDungeonStart>( BaBody ), Now );
		case PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD:	return ExploreDungeonReward( oAccount, Read<SendExploreDungeonReward>( BaBody ), Now );
		case PacketType.PT_G_TCP_SHOP_ITEM_LIST:		return ShopItemList( oAccount, Now );
		case PacketType.PT_G_TCP_SHOP_RELOAD:			return ShopReload( oAccount, Read<SendShopReload>( BaBody ), Now );
		case PacketType.PT_G_TCP_SHOP_ITEM_BUY:			return ShopItemBuy( oAccount, Read<SendShopItemBuy>( BaBody ), Now );
		case PacketType.PT_G_TCP_LEAGUE_REWARD_LIST:	return Rows( new List<object>( oAccount.mLeagueRewardList ) );
		case PacketType.PT_G_TCP_LEAGUE_REWARD:			return LeagueReward( oAccount );
		case PacketType.PT_G_TCP_SKILL_LEVELUP:			return SkillLevelUp( oAccount, Read<SendSkillLevelUp>( BaBody ) );
		case PacketType.PT_G_TCP_MISSION_LIST:			return MissionList( oAccount );
		case PacketType.PT_G_TCP_MISSION_UPDATE:		return MissionUpdate( oAccount, Read<SendMissionUpdate>( BaBody ) );
		case PacketType.PT_G_TCP_MISSION_REWARD:		return MissionReward( oAccount, ReadUInt32( BaBody ) );
		case PacketType.PT_G_TCP_TREASURE_BOX_OPEN:		return TreasureBoxOpen( oAccount, Read<SendTreasureBoxOpen>( BaBody ) );
		case PacketType.PT_G_TCP_ITEM_SELL:				return ItemSell( oAccount, Read<SendItemSell>( BaBody ) );
		case PacketType.PT_G_TCP_LEAGUE_HERO_INFO:		return LeagueHeroInfo( Read<SendLeagueHeroInfo>( BaBody ) );
		case PacketType.PT_G_TCP_ITEM_USE:				return ItemUse( oAccount, Read<SendItemUse>( BaBody ) );
		case PacketType.PT_G_TCP_LEAGUE_PRESENT:		return LeaguePresent( oAccount, Read<SendLeaguePresent>( BaBody ), Now );
		case PacketType.PT_G_TCP_MAIL_LIST:				return Rows( new List<object>( oAccount.mMailList ) );
		case PacketType.PT_G_TCP_MAIL_GET_ITEM:			return MailGetItem( oAccount, ReadUInt64( BaBody ) );
		case PacketType.PT_G_TCP_RANDOM_BOX_OPEN:		return RandomBoxOpen( oAccount, Read<SendRandomBoxOpen>( BaBody ) );
		}

		return Error( ERROR_UNKNOWN_REQUEST );
	}

	////////////////////////////////////////////////////////////////
	/// 계정
	////////////////////////////////////////////////////////////////

	byte[] ChannelInfo()
	{
		ReceiveChannelInfo oReply = new ReceiveChannelInfo();
		oReply.mBServerNo = SERVER_NO;
		oReply.mGameServerIP = mHost;
		oReply.msGameServerPort = (ushort)miGamePort;
		oReply.mPayServerIP = mHost;
		oReply.msPayServerPort = (ushort)miPayPort;

		return Packet.StructureToByte( oReply );
	}

	// A new account: starting gold, cubic and ticket, the first hero holding its weapons (the
	// REFDATA weapon items), and an armor, a necklace, a ring and exp potions in the inventory.
	byte[] AccountRegID( SendRegID oSend, ref uint iUserIndex, DateTime Now )
	{
		if ( string.IsNullOrEmpty( oSend.mID ) )
		{
			return Error( ERROR_UNKNOWN_ID );
		}
		if ( mIDDic.ContainsKey( oSend.mID ) )
		{
			return Error( ERROR_ID_TAKEN );
		}
		if ( GetAccountByNick( oSend.mNick ) != null )
		{
			return Error( ERROR_NICK_TAKEN );
		}

		Account oAccount = new Account();
		oAccount.miUserIndex = miNextUserIndex++;
		oAccount.mID = oSend.mID;
		oAccount.mNick = oSend.mNick;
		oAccount.miGold = START_GOLD;
		oAccount.miCubic = START_CUBIC;
		oAccount.miLeagueIndex = mRefData.miLeagueIndex;
		oAccount.CheckDay( Now );

		uint iHeroCode = START_HERO_CODE;
		if ( mRefData.mHeroTable.Get( iHeroCode ) == null && mRefData.mHeroTable.miCount > 0 )
		{
			iHeroCode = mRefData.mHeroTable.GetByIndex( 0 ).miCode;
		}
		if ( mRefData.mHeroRefDic.ContainsKey( iHeroCode ) )
		{
			AddHero( oAccount, iHeroCode );
		}

		oAccount.AddItem( mRefData.GetFirstItem( ItemType.Armor ), 1 );
		oAccount.AddItem( mRefData.GetFirstItem( ItemType.Nacklace ), 1 );
		oAccount.AddItem( mRefData.GetFirstItem( ItemType.Ring ), 1 );
		if ( mRefData.mItemTable.Get( ITEMCODE.EXPPOTION_NORMAL ) != null )
		{
			oAccount.AddItem( ITEMCODE.EXPPOTION_NORMAL, START_EXPPOTION_COUNT );
		}

		mAccountDic.Add( oAccount.miUserIndex, oAccount );
		mIDDic.Add( oAccount.mID, oAccount );

		iUserIndex = oAccount.miUserIndex;
		return LoginBody( oAccount, Now );
	}

	byte[] AccountLogin( SendLogin oSend, ref uint iUserIndex, DateTime Now )
	{
		Account oAccount;
		if ( oSend.mID == null || !mIDDic.TryGetValue( oSend.mID, out oAccount ) )
		{
			return Error( ERROR_UNKNOWN_ID );
		}

		oAccount.CheckDay( Now );
		CheckLeagueWeek( Now );

		iUserIndex = oAccount.miUserIndex;
		return LoginBody( oAccount, Now );
	}

	// ReceiveLogin then ReceiveServerValue (NetworkInGame.ReadLogin).
	byte[] LoginBody( Account oAccount, DateTime Now )
	{
		if ( oAccount.mLastLoginDay != Account.GetServerDay( Now ) )
		{
			oAccount.mLastLoginDay = Account.GetServerDay( Now );
			oAccount.miLoginDayCount++;
		}

		ReceiveLogin oLogin = new ReceiveLogin();
		oLogin.miUserIndex = oAccount.miUserIndex;
		oLogin.mNick = oAccount.mNick;
		oLogin.miCubic = (uint)oAccount.miCubic;
		oLogin.miBuyCubic = (uint)oAccount.miBuyCubic;
		oLogin.miGold = (uint)oAccount.miGold;
		oLogin.miExp = (uint)oAccount.miExp;
		oLogin.msInvenCount = (short)oAccount.GetInventoryCount( USE_ITEM_OVERLAP );
		oLogin.mBDailyDungeonTicketCount = (byte)Math.Min( Math.Max( oAccount.miTicket, 0 ), 255 );
		oLogin.mlServerDateTime = Convert.ToUInt64( Now.ToString( "yyyyMMddHHmmssfff" ) );
		oLogin.mBDay = (byte)( (int)Now.DayOfWeek + 1 );
		oLogin.miLoginDayCount = (uint)oAccount.miLoginDayCount;
		oLogin.miLoginGold = 0;

		ReceiveServerValue oValue = new ReceiveServerValue();
		oValue.miInvenBaseCount = INVEN_BASE_COUNT;
		oValue.miInvenOpenCount = INVEN_OPEN_COUNT;
		oValue.miInvenMaxCount = INVEN_MAX_COUNT;
		oValue.miInvenOpenCubic = INVEN_OPEN_CUBIC;
		oValue.miHeroOpenCubic = HERO_OPEN_CUBIC;
		oValue.miEquipItemOverlap = EQUIP_ITEM_OVERLAP;
		oValue.miUseItemOverlap = USE_ITEM_OVERLAP;
		oValue.miLeaguePresentCount = LEAGUE_PRESENT_COUNT;

		return Concat( Packet.StructureToByte( oLogin ), Packet.StructureToByte( oValue ) );
	}

	////////////////////////////////////////////////////////////////
	/// 목록
	////////////////////////////////////////////////////////////////

	// One table per request: u8 table type, i16 count, the rows (SkillPrice: i32 prices).
	byte[] RefDataList( SendRefData oSend )
	{
		if ( oSend.mBTableType == (byte)DEF.REF_TABLE_TYPE.SkillPrice )
		{
			IPacketStream stStream = new IPacketStream( 3 + mRefData.miaSkillPrice.Length * 4 );
			stStream.TCPStartWriteStream();
			stStream.WriteByte( oSend.mBTableType );
			stStream.WriteInt16( (short)mRefData.miaSkillPrice.Length );
			foreach ( int iPrice in mRefData.miaSkillPrice )
			{
				stStream.WriteInt32( iPrice );
			}
			return stStream.GetWriteData();
		}

		List<object> RowList;
		if ( !mRefData.mRefRowDic.TryGetValue( oSend.mBTableType, out RowList ) )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		return Concat( new byte[] { oSend.mBTableType }, Rows( RowList ) );
	}

	// The heroes, then the account's league row.
	byte[] HeroList( Account oAccount, DateTime Now )
	{
		List<object> RowList = new List<object>();
		foreach ( AccountHero oHero in oAccount.mHeroList )
		{
			RowList.Add( oHero.GetReceiveHero( Now ) );
		}

		ReceiveLeague oLeague = new ReceiveLeague();
		oLeague.miLeagueIndex = (uint)oAccount.miLeagueIndex;
		oLeague.miLeagueGroup = (uint)oAccount.miLeagueGroup;
		oLeague.miScore = (uint)oAccount.miScore;
		oLeague.msRewardCnt = (short)oAccount.mLeagueRewardList.Count;

		return Concat( Rows( RowList ), Packet.StructureToByte( oLeague ) );
	}

	byte[] ItemList( Account oAccount )
	{
		List<object> RowList = new List<object>();
		foreach ( KeyValuePair<uint, int> oPair in oAccount.mItemDic )
		{
			// msCount is an i16, so a bigger count goes in several rows.
			for ( int iRemain = oPair.Value; iRemain > 0; iRemain -= short.MaxValue )
			{
				ReceiveItem oRow = new ReceiveItem();
				oRow.miCode = oPair.Key;
				oRow.msCount = (short)Math.Min( iRemain, short.MaxValue );
				RowList.Add( oRow );
			}
		}

		return Rows( RowList );
	}

	byte[] ExploreDungeonList( Account oAccount )
	{
		List<uint> CodeList = new List<uint>();
		for ( int i = 0; i < mRefData.mExploreDungeonTable.miCount; i++ )
		{
			ExploreDungeonData oDungeon = mRefData.mExploreDungeonTable.GetByIndex( i );
			if ( IsExploreDungeonOpen( oAccount, oDungeon ) )
			{
				CodeList.Add( oDungeon.miCode );
			}
		}

		IPacketStream stStream = new IPacketStream( 2 + CodeList.Count * 4 );
		stStream.TCPStartWriteStream();
		stStream.WriteInt16( (short)CodeList.Count );
		foreach ( uint iCode in CodeList )
		{
			stStream.WriteUInt32( iCode );
		}

		return stStream.GetWriteData();
	}

	// Every mission of the table with the account's value and reward flag.
	byte[] MissionList( Account oAccount )
	{
		List<object> RowList = new List<object>();
		foreach ( uint iCode in mRefData.mMissionTable.GetMissionDic().Keys )
		{
			RowList.Add( GetMission( oAccount, iCode ) );
		}

		return Rows( RowList );
	}

	// This week: the accounts of the league group with their best scores, highest first. Last
	// week: the ranks kept at the week's end for that group.
	byte[] LeagueRankList( Account oAccount, SendLeagueRankList oSend )
	{
		List<object> RowList = new List<object>();

		if ( oSend.mBType == (byte)LeagueWeekType.ThisWeek )
		{
			foreach ( Account oMember in GetLeagueMemberList( oAccount.miLeagueIndex, oAccount.miLeagueGroup ) )
			{
				ReceiveLeagueRank oRow = new ReceiveLeagueRank();
				oRow.mNick = oMember.mNick;
				oRow.miHeroCode = GetScoreHero( oMember ) != null ? GetScoreHero( oMember ).miCode : 0;
				oRow.miScore = (uint)oMember.miScore;
				RowList.Add( oRow );
			}
		}
		else if ( oSend.mBType == (byte)LeagueWeekType.LastWeek )
		{
			foreach ( ReceiveLastLeagueRank oRow in mLastLeagueRankList )
			{
				if ( oRow.miLeagueIndex == oAccount.miLeagueIndex && oRow.miLeagueGroup == oAccount.miLeagueGroup )
				{
					RowList.Add( oRow );
				}
			}
		}
		else
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		return Rows( RowList );
	}

	// The hero that made the week's score, or the first hero: its level and equipment.
	byte[] LeagueHeroInfo( SendLeagueHeroInfo oSend )
	{
		Account oMember = GetAccountByNick( oSend.mNick );
		if ( oMember == null || GetScoreHero( oMember ) == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		AccountHero oHero = GetScoreHero( oMember );
		string sInfo = "Lv." + mRefData.mExpTable.GetHeroLevel( oHero.miExp );
		foreach ( uint iCode in oHero.miaEquipCode )
		{
			ItemData oItemData = mRefData.mItemTable.Get( iCode );
			if ( iCode != 0 && oItemData != null )
			{
				sInfo += "\n" + oItemData.mName + " +" + ( iCode % 100000000 / 10000 );
			}
		}

		ReceiveLeagueHeroInfo oReply = new ReceiveLeagueHeroInfo();
		oReply.mHeroInfo = sInfo;
		return Packet.StructureToByte( oReply );
	}

	////////////////////////////////////////////////////////////////
	/// 영웅, 아이템
	////////////////////////////////////////////////////////////////

	byte[] HeroRegister( Account oAccount, uint iHeroCode )
	{
		if ( mRefData.mHeroTable.Get( iHeroCode ) == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( oAccount.GetHeroByCode( iHeroCode ) != null )
		{
			return Error( ERROR_NOT_NOW );
		}
		if ( oAccount.miCubic < HERO_OPEN_CUBIC )
		{
			return Error( ERROR_LACK_CUBIC );
		}

		oAccount.miCubic -= HERO_OPEN_CUBIC;
		AddHero( oAccount, iHeroCode );

		return new byte[0];
	}

	// Type 1 equips the item from the inventory into the slot (1-6, as Hero.GetEquipItemIndex) and
	// puts back what was there; type 2 takes it off into the inventory.
	byte[] ItemEquip( Account oAccount, SendItemEquipRelease oSend )
	{
		AccountHero oHero = oAccount.GetHero( oSend.mlHeroIndex );
		if ( oHero == null || oSend.mBSlot < 1 || oSend.mBSlot > oHero.miaEquipCode.Length )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		int iSlot = oSend.mBSlot - 1;
		if ( oSend.mBType == 1 )
		{
			ItemData oItemData = mRefData.mItemTable.Get( oSend.miItemCode );
			if ( oItemData == null )
			{
				return Error( ERROR_UNKNOWN_CODE );
			}
			if ( oAccount.GetItemCount( oSend.miItemCode ) < 1 )
			{
				return Error( ERROR_LACK_ITEM );
			}
			if ( GetEquipSlot( oHero, oItemData.meItemType ) != oSend.mBSlot )
			{
				return Error( ERROR_NOT_NOW );
			}

			uint iOldCode = oHero.miaEquipCode[iSlot];
			oHero.miaEquipCode[iSlot] = oSend.miItemCode;
			oAccount.RemoveItem( oSend.miItemCode, 1 );
			oAccount.AddItem( iOldCode, 1 );
		}
		else if ( oSend.mBType == 2 )
		{
			if ( oHero.miaEquipCode[iSlot] != oSend.miItemCode || oSend.miItemCode == 0 )
			{
				return Error( ERROR_LACK_ITEM );
			}

			oHero.miaEquipCode[iSlot] = 0;
			oAccount.AddItem( oSend.miItemCode, 1 );
		}
		else
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		return new byte[0];
	}

	// Enhance: the materials leave the inventory and the item's enhance grows by the sum of their
	// grades' enhance values (ItemGradeTable.GetEnhanceValue). Slot 0: the item is in the
	// inventory; 1-6: the hero wears it there.
	byte[] ItemUpgrade( Account oAccount, SendItemEnhance oSend )
	{
		AccountHero oHero = null;
		if ( oSend.mBSlot > 0 )
		{
			oHero = oAccount.GetHero( oSend.mlHeroIndex );
			if ( oHero == null || oSend.mBSlot > oHero.miaEquipCode.Length )
			{
				return Error( ERROR_UNKNOWN_CODE );
			}
			if ( oHero.miaEquipCode[oSend.mBSlot - 1] != oSend.miSrcItemCode )
			{
				return Error( ERROR_LACK_ITEM );
			}
		}
		if ( !IsEquipCode( oSend.miSrcItemCode ) )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		Dictionary<uint, int> MatDic = GetCountDic( oSend.miaMatItemCodeArray, oSend.msaMatItemCountArray );
		int iEnhance = 0;
		foreach ( KeyValuePair<uint, int> oPair in MatDic )
		{
			ItemGradeData oItemGradeData = mRefData.mItemGradeTable.Get( (int)( oPair.Key / 100000000 ) );
			if ( !IsEquipCode( oPair.Key ) || oItemGradeData == null )
			{
				return Error( ERROR_UNKNOWN_CODE );
			}
			iEnhance += oItemGradeData.miEnhanceValue * oPair.Value;
		}

		Dictionary<uint, int> NeedDic = new Dictionary<uint, int>( MatDic );
		if ( oHero == null )
		{
			NeedDic[oSend.miSrcItemCode] = GetCount( NeedDic, oSend.miSrcItemCode ) + 1;
		}
		if ( MatDic.Count == 0 || !HasItems( oAccount, NeedDic ) )
		{
			return Error( ERROR_LACK_ITEM );
		}

		uint iNewCode = oSend.miSrcItemCode + (uint)iEnhance * 10000;
		foreach ( KeyValuePair<uint, int> oPair in MatDic )
		{
			oAccount.RemoveItem( oPair.Key, oPair.Value );
		}
		if ( oHero == null )
		{
			oAccount.RemoveItem( oSend.miSrcItemCode, 1 );
			oAccount.AddItem( iNewCode, 1 );
		}
		else
		{
			oHero.miaEquipCode[oSend.mBSlot - 1] = iNewCode;
		}

		return new byte[0];
	}

	// Combine (HeroManageUI.ITEM_COMBINE): two fully enhanced items of one grade give a random item
	// of the next grade. Evolve (ITEM_EVOLVE): a fully enhanced item and an evolve stone of its grade
	// give the item at the next grade. The reply is the new item's code.
	byte[] ItemEvolution( Account oAccount, SendItemEvolution oSend )
	{
		uint iSrcCode = oSend.miSrcItemCode;
		uint iMatCode = oSend.miMatItemCode;
		ItemData oMatItemData = mRefData.mItemTable.Get( iMatCode );
		if ( !IsEquipCode( iSrcCode ) || !IsEquipCode( iMatCode ) || oMatItemData == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		Dictionary<uint, int> NeedDic = new Dictionary<uint, int>();
		NeedDic[iSrcCode] = 1;
		NeedDic[iMatCode] = GetCount( NeedDic, iMatCode ) + 1;
		if ( !HasItems( oAccount, NeedDic ) )
		{
			return Error( ERROR_LACK_ITEM );
		}

		int iGrade = (int)( iSrcCode / 100000000 );
		int iEnhance = (int)( iSrcCode % 100000000 / 10000 );
		ItemGradeData oItemGradeData = mRefData.mItemGradeTable.Get( iGrade );
		if ( oItemGradeData == null || iEnhance < oItemGradeData.miMaxEnhance || mRefData.mItemGradeTable.Get( iGrade + 1 ) == null )
		{
			return Error( ERROR_NOT_NOW );
		}
		if ( iMatCode / 100000000 != iGrade )
		{
			return Error( ERROR_NOT_NOW );
		}

		uint iNewCode;
		if ( oSend.mBType == HeroManageUI.ITEM_COMBINE )
		{
			if ( oMatItemData.meItemType == ItemType.EvolveStone )
			{
				return Error( ERROR_NOT_NOW );
			}
			iNewCode = mRefData.GetRandomEquip( iGrade + 1, mRandom );
		}
		else if ( oSend.mBType == HeroManageUI.ITEM_EVOLVE )
		{
			if ( oMatItemData.meItemType != ItemType.EvolveStone )
			{
				return Error( ERROR_NOT_NOW );
			}
			iNewCode = (uint)( iGrade + 1 ) * 100000000 + (uint)iEnhance * 10000 + iSrcCode % 10000;
		}
		else
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( iNewCode == 0 )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		oAccount.RemoveItem( iSrcCode, 1 );
		oAccount.RemoveItem( iMatCode, 1 );
		oAccount.AddItem( iNewCode, 1 );

		return BitConverter.GetBytes( iNewCode );
	}

	// Each sold item gives its table price times its count.
	byte[] ItemSell( Account oAccount, SendItemSell oSend )
	{
		Dictionary<uint, int> SellDic = GetCountDic( oSend.miaItemCodeArray, oSend.msaItemCountArray );
		int iGold = 0;
		foreach ( KeyValuePair<uint, int> oPair in SellDic )
		{
			ItemData oItemData = mRefData.mItemTable.Get( oPair.Key );
			if ( oItemData == null )
			{
				return Error( ERROR_UNKNOWN_CODE );
			}
			iGold += oItemData.miPrice * oPair.Value;
		}
		if ( !HasItems( oAccount, SellDic ) )
		{
			return Error( ERROR_LACK_ITEM );
		}

		foreach ( KeyValuePair<uint, int> oPair in SellDic )
		{
			oAccount.RemoveItem( oPair.Key, oPair.Value );
		}
		oAccount.miGold += iGold;

		return new byte[0];
	}

	// Exp potions (item option 1 = 301) on a hero: each gives its option 2 in exp; the instant items
	// (option 1 = 101) that a battle takes are only used up.
	byte[] ItemUse( Account oAccount, SendItemUse oSend )
	{
		AccountHero oHero = oAccount.GetHero( oSend.mlHeroIndex );
		if ( oHero == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		Dictionary<uint, int> UseDic = GetCountDic( oSend.miaItemCodeArray, oSend.msaItemCountArray );
		int iExp = 0;
		foreach ( KeyValuePair<uint, int> oPair in UseDic )
		{
			ItemData oItemData = mRefData.mItemTable.Get( oPair.Key );
			if ( oItemData == null )
			{
				return Error( ERROR_UNKNOWN_CODE );
			}
			if ( oItemData.miOption1 != 301u && oItemData.miOption1 != 101u )
			{
				return Error( ERROR_NOT_NOW );
			}
			iExp += (int)oItemData.miOption2 * oPair.Value;
		}
		if ( !HasItems( oAccount, UseDic ) )
		{
			return Error( ERROR_LACK_ITEM );
		}

		foreach ( KeyValuePair<uint, int> oPair in UseDic )
		{
			oAccount.RemoveItem( oPair.Key, oPair.Value );
		}
		oHero.miExp += iExp;

		return new byte[0];
	}

	// The next level costs SkillPrice[level] gold.
	byte[] SkillLevelUp( Account oAccount, SendSkillLevelUp oSend )
	{
		AccountHero oHero = oAccount.GetHero( oSend.mlHeroIndex );
		if ( oHero == null || oSend.mBSkillIndex >= oHero.msaSkillLevel.Length )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		int iLevel = oHero.msaSkillLevel[oSend.mBSkillIndex];
		if ( iLevel >= mRefData.miaSkillPrice.Length )
		{
			return Error( ERROR_NOT_NOW );
		}
		int iPrice = mRefData.miaSkillPrice[iLevel];
		if ( oAccount.miGold < iPrice )
		{
			return Error( ERROR_LACK_GOLD );
		}

		oAccount.miGold -= iPrice;
		oHero.msaSkillLevel[oSend.mBSkillIndex]++;

		return new byte[0];
	}

	// The user present box (the client sends code 0): one reward per box, gold or cubic.
	byte[] RandomBoxOpen( Account oAccount, SendRandomBoxOpen oSend )
	{
		uint iCode = oSend.miItemCode != 0 ? oSend.miItemCode : ITEMCODE.USERPRESENT_BOX;
		int iCount = Math.Max( (int)oSend.msCount, 1 );
		ItemData oItemData = mRefData.mItemTable.Get( iCode );
		if ( oItemData == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( oItemData.miOption1 != 401u )
		{
			return Error( ERROR_NOT_NOW );
		}
		if ( oAccount.GetItemCount( iCode ) < iCount )
		{
			return Error( ERROR_LACK_ITEM );
		}

		oAccount.RemoveItem( iCode, iCount );
		List<object> RowList = new List<object>();
		for ( int i = 0; i < iCount; i++ )
		{
			ReceiveReward oReward = mRandom.Next( 2 ) == 0 ? MakeReward( (byte)RewardType.AddGold, 0, PRESENT_GOLD ) : MakeReward( (byte)RewardType.AddCubic, 0, PRESENT_CUBIC );
			AddReward( oAccount, null, oReward );
			RowList.Add( oReward );
		}

		return Rows( RowList );
	}

	////////////////////////////////////////////////////////////////
	/// 상점
	////////////////////////////////////////////////////////////////

	// Every shop's goods; a one-time shop whose reload time has passed gets new ones first.
	byte[] ShopItemList( Account oAccount, DateTime Now )
	{
		List<object> RowList = new List<object>();
		foreach ( ReceiveRefShop oShop in mRefData.mShopList )
		{
			RowList.Add( GetShopItem( oAccount, oShop, Now, false ) );
		}

		return Rows( RowList );
	}

	byte[] ShopReload( Account oAccount, SendShopReload oSend, DateTime Now )
	{
		ReceiveRefShop oShop = mRefData.GetShop( oSend.miShopCode );
		if ( oShop == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( oShop.mBShopType != (byte)ShopData.Type.BuyOne )
		{
			return Error( ERROR_NOT_NOW );
		}
		if ( !Pay( oAccount, (int)oShop.miReloadGold, (int)oShop.miReloadCubic ) )
		{
			return Error( msErrorCode );
		}

		GetShopItem( oAccount, oShop, Now, true );
		return new byte[0];
	}

	// The price (gold, else cubic) off and the goods in: an infinity shop's gold (level gold x cubic
	// price x 10, as ShopUI shows it) or cubic, a one-time shop's item, whose slot is then sold out.
	// Cash goods go through the pay server. The reply is what was given.
	byte[] ShopItemBuy( Account oAccount, SendShopItemBuy oSend, DateTime Now )
	{
		ReceiveRefShop oShop = mRefData.GetShop( oSend.miShopCode );
		if ( oShop == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		ReceiveShopItem oShopItem = GetShopItem( oAccount, oShop, Now, false );
		int iSlot = oSend.mBSlot - 1;
		ShopItemData oShopItemData = mRefData.mShopItemTable.Get( oSend.miShopItemCode );
		if ( iSlot < 0 || iSlot >= oShopItem.miaShopItemCode.Length || oShopItem.miaShopItemCode[iSlot] != oSend.miShopItemCode || oShopItemData == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( oShopItem.mBaShopItemBuyable[iSlot] != 1 || ( oShopItemData.miPriceGold == 0 && oShopItemData.miPriceCubic == 0 ) )
		{
			return Error( ERROR_NOT_NOW );
		}

		bool bBuyOne = oShop.mBShopType == (byte)ShopData.Type.BuyOne;
		if ( bBuyOne && IsInventoryFull( oAccount ) )
		{
			return Error( ERROR_INVENTORY_FULL );
		}
		int iPriceGold = (int)oShopItemData.miPriceGold;
		int iPriceCubic = iPriceGold > 0 ? 0 : (int)oShopItemData.miPriceCubic;
		if ( !Pay( oAccount, iPriceGold, iPriceCubic ) )
		{
			return Error( msErrorCode );
		}

		ReceiveReward oReward;
		if ( bBuyOne )
		{
			oReward = MakeReward( (byte)RewardType.Item, oShopItem.miaItemCode[iSlot], (uint)oShopItemData.miItemCount );
			oShopItem.mBaShopItemBuyable[iSlot] = 0;
		}
		else if ( oShopItemData.miGold > 0 )
		{
			int iGold = mRefData.GetUserLevelGold( oAccount.miExp ) * (int)oShopItemData.miPriceCubic * 10;
			oReward = MakeReward( (byte)RewardType.AddGold, 0, (uint)iGold );
		}
		else
		{
			oReward = MakeReward( (byte)RewardType.AddCubic, 0, oShopItemData.miCubic );
		}
		AddReward( oAccount, null, oReward );

		return Packet.StructureToByte( oReward );
	}

	// A treasure box: its price (gold, else cubic) per box, then miCount random equipment items per
	// box, grades 1-3 from a gold box and 2-4 from a cubic box. The reply is the item codes.
	byte[] TreasureBoxOpen( Account oAccount, SendTreasureBoxOpen oSend )
	{
		TreasureBoxData oBox = mRefData.GetTreasureBox( oSend.miBuyCode );
		if ( oBox == null || mRefData.mEquipIndexList.Count == 0 )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( IsInventoryFull( oAccount ) )
		{
			return Error( ERROR_INVENTORY_FULL );
		}

		int iBoxCount = Math.Max( (int)oSend.mBCount, 1 );
		int iPriceGold = oBox.miPriceGold * iBoxCount;
		int iPriceCubic = oBox.miPriceGold > 0 ? 0 : oBox.miPriceCubic * iBoxCount;
		if ( !Pay( oAccount, iPriceGold, iPriceCubic ) )
		{
			return Error( msErrorCode );
		}

		int iMinGrade = oBox.miPriceGold > 0 ? 1 : 2;
		List<uint> CodeList = new List<uint>();
		for ( int i = 0; i < oBox.miCount * iBoxCount; i++ )
		{
			int iGrade = iMinGrade + mRandom.Next( 3 );
			if ( mRefData.mItemGradeTable.Get( iGrade ) == null )
			{
				iGrade = 1;
			}
			uint iCode = mRefData.GetRandomEquip( iGrade, mRandom );
			oAccount.AddItem( iCode, 1 );
			CodeList.Add( iCode );
		}

		IPacketStream stStream = new IPacketStream( 2 + CodeList.Count * 4 );
		stStream.TCPStartWriteStream();
		stStream.WriteInt16( (short)CodeList.Count );
		foreach ( uint iCode in CodeList )
		{
			stStream.WriteUInt32( iCode );
		}

		return stStream.GetWriteData();
	}

	// The account's goods of a shop, made (again) when missing, when a one-time shop's reload time
	// has passed, or when bReload. The slots take the shop's goods in table order; a one-time shop
	// with more goods than slots draws them at random, and each slot holds the goods' item.
	ReceiveShopItem GetShopItem( Account oAccount, ReceiveRefShop oShop, DateTime Now, bool bReload )
	{
		bool bBuyOne = oShop.mBShopType == (byte)ShopData.Type.BuyOne;
		ReceiveShopItem oShopItem;
		DateTime ReloadTime;
		oAccount.mShopItemDic.TryGetValue( oShop.miShopCode, out oShopItem );
		oAccount.mShopReloadDic.TryGetValue( oShop.miShopCode, out ReloadTime );

		if ( oShopItem == null || bReload || ( bBuyOne && Now >= ReloadTime ) )
		{
			List<uint> GoodsList = new List<uint>( mRefData.mShopGoodsDic[oShop.miShopCode] );
			oShopItem = new ReceiveShopItem();
			oShopItem.miShopCode = oShop.miShopCode;

			int iSlotCount = Math.Min( Math.Min( (int)oShop.msItemCount, oShopItem.miaShopItemCode.Length ), GoodsList.Count );
			for ( int i = 0; i < iSlotCount; i++ )
			{
				int iPick = bBuyOne && GoodsList.Count > iSlotCount - i ? mRandom.Next( GoodsList.Count ) : 0;
				uint iShopItemCode = GoodsList[iPick];
				GoodsList.RemoveAt( iPick );

				oShopItem.miaShopItemCode[i] = iShopItemCode;
				oShopItem.miaItemCode[i] = bBuyOne ? mRefData.mShopGoodsItemDic[iShopItemCode] : 0;
				oShopItem.mBaShopItemBuyable[i] = 1;
			}

			oAccount.mShopItemDic[oShop.miShopCode] = oShopItem;
			ReloadTime = Now.AddMinutes( oShop.miReloadTime );
			oAccount.mShopReloadDic[oShop.miShopCode] = ReloadTime;
		}

		oShopItem.miRemainReloadTime = bBuyOne && Now < ReloadTime ? (uint)Math.Ceiling( ( ReloadTime - Now ).TotalMinutes ) : 0;
		return oShopItem;
	}

	////////////////////////////////////////////////////////////////
	/// 전투, 던전
	////////////////////////////////////////////////////////////////

	// The key that the battle's GAMEREWARD must bring back.
	byte[] GameStart( Account oAccount )
	{
		oAccount.miRewardKey = mRandom.Next( 1, int.MaxValue );
		return BitConverter.GetBytes( oAccount.miRewardKey );
	}

	// The battle's gold, hero exp, user exp and items (which the client has added already), and the
	// score as the week's best if it beats it. One reward per GAMESTART key.
	byte[] GameReward( Account oAccount, SendReward oSend )
	{
		if ( oAccount.miRewardKey == 0 || oSend.miRewardKey != oAccount.miRewardKey )
		{
			return Error( ERROR_NOT_NOW );
		}

		AccountHero oHero = oAccount.GetHero( oSend.mlHeroIndex );
		if ( oHero == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		Dictionary<uint, int> ItemDic = GetCountDic( oSend.miaItemCodeArray, oSend.msaItemCntArray );
		foreach ( uint iCode in ItemDic.Keys )
		{
			if ( mRefData.mItemTable.Get( iCode ) == null )
			{
				return Error( ERROR_UNKNOWN_CODE );
			}
		}

		oAccount.miRewardKey = 0;
		oAccount.miGold += (int)oSend.miAddGold;
		oHero.miExp += (int)oSend.miAddHeroExp;
		oAccount.miExp += (int)oSend.miAddUserExp;
		foreach ( KeyValuePair<uint, int> oPair in ItemDic )
		{
			oAccount.AddItem( oPair.Key, oPair.Value );
		}
		if ( oSend.miScore > oAccount.miScore )
		{
			oAccount.miScore = (int)oSend.miScore;
			oAccount.miScoreHeroCode = oHero.miCode;
		}

		return new byte[0];
	}

	// Ticket type 1: a daily dungeon entry for its cubic, one more ticket. Type 2: miValue cubic.
	byte[] UseCubic( Account oAccount, SendCubicUse oSend )
	{
		if ( oSend.mBTicketType == 1 )
		{
			ReceiveRefDailyDungeon oDungeon;
			if ( !mRefData.mDailyDungeonDic.TryGetValue( oSend.miDungeonCode, out oDungeon ) )
			{
				return Error( ERROR_UNKNOWN_CODE );
			}
			if ( !Pay( oAccount, 0, (int)oDungeon.miCubic ) )
			{
				return Error( msErrorCode );
			}
			oAccount.miTicket++;
		}
		else if ( oSend.mBTicketType == 2 )
		{
			if ( !Pay( oAccount, 0, (int)oSend.miValue ) )
			{
				return Error( msErrorCode );
			}
		}
		else
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		return new byte[0];
	}

	// A daily dungeon clear takes a ticket and gives the dungeon's item, or its gold if it has none.
	byte[] DailyDungeonReward( Account oAccount, SendDailyDungeonReward oSend )
	{
		ReceiveRefDailyDungeon oDungeon;
		if ( !mRefData.mDailyDungeonDic.TryGetValue( oSend.miDungeonCode, out oDungeon ) )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( oAccount.miTicket <= 0 )
		{
			return Error( ERROR_NOT_NOW );
		}

		oAccount.miTicket--;
		if ( oDungeon.miRewardItem > 0 )
		{
			oAccount.AddItem( oDungeon.miRewardItem, 1 );
		}
		else
		{
			oAccount.miGold += (int)oDungeon.miRewardGold;
		}

		return new byte[0];
	}

	byte[] ExploreDungeonOpen( Account oAccount, SendExploreDungeonOpen oSend )
	{
		ExploreDungeonData oDungeon = mRefData.mExploreDungeonTable.Get( oSend.miDungeonCode );
		if ( oDungeon == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( IsExploreDungeonOpen( oAccount, oDungeon ) )
		{
			return Error( ERROR_NOT_NOW );
		}
		if ( !Pay( oAccount, oDungeon.miOpenGold, oDungeon.miOpenGold > 0 ? 0 : oDungeon.miOpenCubic ) )
		{
			return Error( msErrorCode );
		}

		oAccount.mOpenExploreSet.Add( oDungeon.miCode );

		ReceiveExploreDungeonOpen oReply = new ReceiveExploreDungeonOpen();
		oReply.miCode = oDungeon.miCode;
		return Packet.StructureToByte( oReply );
	}

	// A free hero goes to an open dungeon that no hero explores, for its clear minutes (half with
	// the EXPLORE_TIME50 ticket); the ticket leaves the inventory.
	byte[] ExploreDungeonStart( Account oAccount, SendExploreDungeonStart oSend, DateTime Now )
	{
		ExploreDungeonData oDungeon = mRefData.mExploreDungeonTable.Get( oSend.miDungeonCode );
		AccountHero oHero = oAccount.GetHero( oSend.mlHeroIndex );
		if ( oDungeon == null || oHero == null || ( oSend.miTicketItemCode != 0 && mRefData.mItemTable.Get( oSend.miTicketItemCode ) == null ) )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( !IsExploreDungeonOpen( oAccount, oDungeon ) || oHero.miExploreDungeonCode != 0 || GetExploreHero( oAccount, oDungeon.miCode ) != null )
		{
			return Error( ERROR_NOT_NOW );
		}
		if ( oSend.miTicketItemCode != 0 && oAccount.GetItemCount( oSend.miTicketItemCode ) < 1 )
		{
			return Error( ERROR_LACK_ITEM );
		}

		int iMinute = oDungeon.miClearMinute;
		if ( oSend.miTicketItemCode == ITEMCODE.EXPLORE_TIME50_TICKET )
		{
			iMinute /= 2;
		}

		oAccount.RemoveItem( oSend.miTicketItemCode, 1 );
		oHero.miExploreDungeonCode = oDungeon.miCode;
		oHero.miExploreTicketItemCode = oSend.miTicketItemCode;
		oHero.mExploreEndTime = Now.AddMinutes( iMinute );

		ReceiveExploreDungeonStart oReply = new ReceiveExploreDungeonStart();
		oReply.miCode = oDungeon.miCode;
		oReply.msRemainExploreTime = oHero.GetRemainExploreMinute( Now );
		return Packet.StructureToByte( oReply );
	}

	// Type 1 once the time is over, 2 at once for the dungeon's clear cubic, 3 at once for an
	// EXPLORE_TIME100 ticket. Gold and hero exp always; with the success chance
	// (ExploreDungeonUI.GetSuccessPercent) the drop row of the difficulty adds, at its drop %, an
	// equipment item of a grade drawn by its weights, and its use item.
	byte[] ExploreDungeonReward( Account oAccount, SendExploreDungeonReward oSend, DateTime Now )
	{
		AccountHero oHero = oAccount.GetHero( oSend.mlHeroIndex );
		if ( oHero == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		ExploreDungeonData oDungeon = mRefData.mExploreDungeonTable.Get( oHero.miExploreDungeonCode );
		if ( oHero.miExploreDungeonCode == 0 || oDungeon == null )
		{
			return Error( ERROR_NOT_NOW );
		}
		if ( IsInventoryFull( oAccount ) )
		{
			return Error( ERROR_INVENTORY_FULL );
		}

		if ( oSend.mBType == 1 )
		{
			if ( Now < oHero.mExploreEndTime )
			{
				return Error( ERROR_NOT_NOW );
			}
		}
		else if ( oSend.mBType == 2 )
		{
			if ( !Pay( oAccount, 0, oDungeon.miClearCubic ) )
			{
				return Error( msErrorCode );
			}
		}
		else if ( oSend.mBType == 3 )
		{
			if ( oAccount.GetItemCount( ITEMCODE.EXPLORE_TIME100_TICKET ) < 1 )
			{
				return Error( ERROR_LACK_ITEM );
			}
			oAccount.RemoveItem( ITEMCODE.EXPLORE_TIME100_TICKET, 1 );
		}
		else
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		List<object> RowList = new List<object>();
		if ( oDungeon.miRewardGold > 0 )
		{
			RowList.Add( MakeReward( (byte)DEF.REWARD_TYPE.Gold, 0, (uint)oDungeon.miRewardGold ) );
		}
		if ( oDungeon.miRewardExp > 0 )
		{
			RowList.Add( MakeReward( (byte)DEF.REWARD_TYPE.HeroExp, 0, (uint)oDungeon.miRewardExp ) );
		}

		ExploreDungeonDropData oDrop = mRefData.mExploreDungeonDropTable.GetDifficulty( oDungeon.miDifficulty );
		if ( oDrop != null && mRandom.Next( 100 ) < GetExploreSuccessPercent( oHero, oDungeon ) )
		{
			if ( mRandom.Next( 100 ) < oDrop.miDropPercent && mRefData.mEquipIndexList.Count > 0 )
			{
				RowList.Add( MakeReward( (byte)DEF.REWARD_TYPE.Item, mRefData.GetRandomEquip( GetDropGrade( oDrop ), mRandom ), 1 ) );
			}

			int iUseItemCount = mRandom.Next( oDrop.miUseItemMin, Math.Max( oDrop.miUseItemMin, oDrop.miUseItemMax ) + 1 );
			if ( oDrop.miUseItemCode != 0 && iUseItemCount > 0 )
			{
				RowList.Add( MakeReward( (byte)DEF.REWARD_TYPE.Item, oDrop.miUseItemCode, (uint)iUseItemCount ) );
			}
		}

		foreach ( ReceiveReward oReward in RowList )
		{
			AddReward( oAccount, oHero, oReward );
		}
		oHero.miExploreDungeonCode = 0;
		oHero.miExploreTicketItemCode = 0;

		return Rows( RowList );
	}

	////////////////////////////////////////////////////////////////
	/// 리그, 메일, 미션
	////////////////////////////////////////////////////////////////

	// Gives the rewards of the past weeks (LEAGUE_REWARD_LIST) and clears them.
	byte[] LeagueReward( Account oAccount )
	{
		foreach ( ReceiveLeagueReward oRow in oAccount.mLeagueRewardList )
		{
			AddReward( oAccount, null, MakeReward( oRow.mBRewardType, oRow.miItemCode, oRow.miValue ) );
		}
		oAccount.mLeagueRewardList.Clear();

		return new byte[0];
	}

	// A present to a league user: a mail holding a user present box.
	byte[] LeaguePresent( Account oAccount, SendLeaguePresent oSend, DateTime Now )
	{
		Account oMember = GetAccountByNick( oSend.mNick );
		if ( oMember == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( oMember == oAccount )
		{
			return Error( ERROR_NOT_NOW );
		}

		ReceiveMail oMail = new ReceiveMail();
		oMail.mlMailIndex = mlNextMailIndex++;
		oMail.mSenderNick = oAccount.mNick;
		oMail.msMessageType = MAIL_LEAGUE_PRESENT;
		oMail.mBRewardType = (byte)RewardType.Item;
		oMail.miItemCode = ITEMCODE.USERPRESENT_BOX;
		oMail.miValue = 1;
		oMail.mlReceiveDate = Convert.ToUInt64( Now.ToString( "yyyyMMddHHmmssfff" ) );
		oMember.mMailList.Add( oMail );

		return new byte[0];
	}

	// Gives what the mail holds and removes it.
	byte[] MailGetItem( Account oAccount, ulong lMailIndex )
	{
		ReceiveMail oMail = oAccount.mMailList.Find( o => o.mlMailIndex == lMailIndex );
		if ( oMail == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}
		if ( oMail.mBRewardType == (byte)RewardType.Item && IsInventoryFull( oAccount ) )
		{
			return Error( ERROR_INVENTORY_FULL );
		}

		AddReward( oAccount, null, MakeReward( oMail.mBRewardType, oMail.miItemCode, oMail.miValue ) );
		oAccount.mMailList.Remove( oMail );

		return new byte[0];
	}

	byte[] MissionUpdate( Account oAccount, SendMissionUpdate oSend )
	{
		if ( mRefData.mMissionTable.Get( oSend.miMissionCode ) == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		GetMission( oAccount, oSend.miMissionCode ).miValue = oSend.miValue;
		return new byte[0];
	}

	// A mission that reached its target value is marked rewarded (the table holds no reward).
	byte[] MissionReward( Account oAccount, uint iMissionCode )
	{
		MissionData oMissionData = mRefData.mMissionTable.Get( iMissionCode );
		if ( oMissionData == null )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		ReceiveMission oMission = GetMission( oAccount, iMissionCode );
		if ( oMission.miValue < oMissionData.miTargetValue || oMission.mBReward != 0 )
		{
			return Error( ERROR_NOT_NOW );
		}

		oMission.mBReward = 1;
		return new byte[0];
	}

	////////////////////////////////////////////////////////////////
	/// 결제 서버
	////////////////////////////////////////////////////////////////

	// A cash purchase begins: a check key and the interval of the checks.
	byte[] SetCheckInfo( SendSetCheckInfo oSend )
	{
		if ( !mAccountDic.ContainsKey( oSend.miUserIndex ) )
		{
			return Error( ERROR_UNKNOWN_ID );
		}
		if ( !IsCashShopItem( oSend.miShopItemCode ) )
		{
			return Error( ERROR_UNKNOWN_CODE );
		}

		byte[] BaKey = new byte[8];
		mRandom.NextBytes( BaKey );

		ReceiveSetCheckInfo oReply = new ReceiveSetCheckInfo();
		oReply.mlCheckKey = BitConverter.ToUInt64( BaKey, 0 ) | 1;
		oReply.miCheckIntervalTime = CHECK_INTERVAL_TIME;
		return Packet.StructureToByte( oReply );
	}

	// For tests only: the store has been paid for this order (as Billing.AnswerNextPurchasePaid).
	public void AnswerOrderPaid( string sOrderID )
	{
		mStorePaidOrderSet.Add( sOrderID );
	}

	// Paid (InApp.CHECK_PAY_OK, the goods' cubic given) only for a cash item with an order that the
	// store was paid for and a receipt, once per order; otherwise not paid (miRet 0).
	byte[] GetCheckInfo( SendGetCheckInfo oSend )
	{
		Account oAccount;
		if ( !mAccountDic.TryGetValue( oSend.miUserIndex, out oAccount ) )
		{
			return Error( ERROR_UNKNOWN_ID );
		}

		ReceiveGetCheckInfo oReply = new ReceiveGetCheckInfo();
		if ( IsCashShopItem( oSend.miShopItemCode ) && mStorePaidOrderSet.Contains( oSend.mOrderID ) && !string.IsNullOrEmpty( oSend.mReceipt ) && !oAccount.mPaidOrderSet.Contains( oSend.mOrderID ) )
		{
			int iCubic = (int)mRefData.mShopItemTable.Get( oSend.miShopItemCode ).miCubic;
			oAccount.mPaidOrderSet.Add( oSend.mOrderID );
			oAccount.miCubic += iCubic;
			oAccount.miBuyCubic += iCubic;

			oReply.miRet = InApp.CHECK_PAY_OK;
			oReply.miCubic = (uint)iCubic;
		}

		return Packet.StructureToByte( oReply );
	}

	////////////////////////////////////////////////////////////////
	/// 도움 함수
	////////////////////////////////////////////////////////////////

	byte[] Error( short sErrorCode )
	{
		msErrorCode = sErrorCode;
		return null;
	}

	// Takes the gold, else the cubic; false (msErrorCode) when the account has too little.
	bool Pay( Account oAccount, int iGold, int iCubic )
	{
		if ( oAccount.miGold < iGold )
		{
			Error( ERROR_LACK_GOLD );
			return false;
		}
		if ( oAccount.miCubic < iCubic )
		{
			Error( ERROR_LACK_CUBIC );
			return false;
		}

		oAccount.miGold -= iGold;
		oAccount.miCubic -= iCubic;
		return true;
	}

	static ReceiveReward MakeReward( byte BRewardType, uint iItemCode, uint iValue )
	{
		ReceiveReward oReward = new ReceiveReward();
		oReward.mBRewardType = BRewardType;
		oReward.miItemCode = iItemCode;
		oReward.miValue = iValue;
		return oReward;
	}

	// RewardType / DEF.REWARD_TYPE: 1 item, 2 gold, 3 cubic, 4 hero exp (to oHero).
	static void AddReward( Account oAccount, AccountHero oHero, ReceiveReward oReward )
	{
		if ( oReward.mBRewardType == (byte)RewardType.Item )
		{
			oAccount.AddItem( oReward.miItemCode, (int)oReward.miValue );
		}
		else if ( oReward.mBRewardType == (byte)RewardType.AddGold )
		{
			oAccount.miGold += (int)oReward.miValue;
		}
		else if ( oReward.mBRewardType == (byte)RewardType.AddCubic )
		{
			oAccount.miCubic += (int)oReward.miValue;
		}
		else if ( oReward.mBRewardType == (byte)DEF.REWARD_TYPE.HeroExp && oHero != null )
		{
			oHero.miExp += (int)oReward.miValue;
		}
	}

	// The hero holds its weapons (the REFDATA weapon items).
	AccountHero AddHero( Account oAccount, uint iHeroCode )
	{
		AccountHero oHero = new AccountHero();
		oHero.mlHeroIndex = mlNextHeroIndex++;
		oHero.miCode = iHeroCode;
		ReceiveRefHero oRefHero;
		if ( mRefData.mHeroRefDic.TryGetValue( iHeroCode, out oRefHero ) )
		{
			oHero.miaEquipCode[0] = oRefHero.miWeapon01Item;
			oHero.miaEquipCode[1] = oRefHero.miWeapon02Item;
			oHero.miaEquipCode[2] = oRefHero.miWeapon03Item;
		}
		oAccount.mHeroList.Add( oHero );
		return oHero;
	}

	// As GameManager.IsInventoryFull: full past the base count.
	bool IsInventoryFull( Account oAccount )
	{
		return oAccount.GetInventoryCount( USE_ITEM_OVERLAP ) > INVEN_BASE_COUNT;
	}

	static bool IsEquipCode( uint iCode )
	{
		return iCode / 100000000 >= 1 && iCode / 100000000 < (uint)DEF.ITEM_TYPE_CODE.Consum;
	}

	bool IsCashShopItem( uint iShopItemCode )
	{
		ShopItemData oShopItemData = mRefData.mShopItemTable.Get( iShopItemCode );
		return oShopItemData != null && oShopItemData.miPriceCash > 0;
	}

	// The slot (1-6) of an item type on the hero, as Hero.GetEquipItemIndex; 0 if it has none.
	int GetEquipSlot( AccountHero oHero, ItemType eItemType )
	{
		HeroData oHeroData = mRefData.mHeroTable.Get( oHero.miCode );
		for ( int i = 0; oHeroData != null && i < oHeroData.meWeaponTypeList.Length; i++ )
		{
			if ( oHeroData.meWeaponTypeList[i] == eItemType )
			{
				return i + 1;
			}
		}

		if ( eItemType == ItemType.Armor )		return 4;
		if ( eItemType == ItemType.Nacklace )	return 5;
		if ( eItemType == ItemType.Ring )		return 6;
		return 0;
	}

	// Code -> total count of a request's item arrays (code 0 ends nothing, it is skipped).
	static Dictionary<uint, int> GetCountDic( uint[] iaCode, ushort[] saCount )
	{
		Dictionary<uint, int> CountDic = new Dictionary<uint, int>();
		for ( int i = 0; i < iaCode.Length; i++ )
		{
			if ( iaCode[i] != 0 && saCount[i] > 0 )
			{
				CountDic[iaCode[i]] = GetCount( CountDic, iaCode[i] ) + saCount[i];
			}
		}

		return CountDic;
	}

	static int GetCount( Dictionary<uint, int> CountDic, uint iCode )
	{
		int iCount;
		CountDic.TryGetValue( iCode, out iCount );
		return iCount;
	}

	static bool HasItems( Account oAccount, Dictionary<uint, int> CountDic )
	{
		foreach ( KeyValuePair<uint, int> oPair in CountDic )
		{
			if ( oAccount.GetItemCount( oPair.Key ) < oPair.Value )
			{
				return false;
			}
		}

		return true;
	}

	ReceiveMission GetMission( Account oAccount, uint iCode )
	{
		ReceiveMission oMission;
		if ( !oAccount.mMissionDic.TryGetValue( iCode, out oMission ) )
		{
			oMission = new ReceiveMission();
			oMission.miCode = iCode;
			oAccount.mMissionDic[iCode] = oMission;
		}

		return oMission;
	}

	bool IsExploreDungeonOpen( Account oAccount, ExploreDungeonData oDungeon )
	{
		// A dungeon with no open price is open from the start (the client never opens it).
		return oAccount.mOpenExploreSet.Contains( oDungeon.miCode ) || ( oDungeon.miOpenGold <= 0 && oDungeon.miOpenCubic <= 0 );
	}

	static AccountHero GetExploreHero( Account oAccount, uint iDungeonCode )
	{
		foreach ( AccountHero oHero in oAccount.mHeroList )
		{
			if ( oHero.miExploreDungeonCode == iDungeonCode )
			{
				return oHero;
			}
		}

		return null;
	}

	// As ExploreDungeonUI.GetSuccessPercent: the equipment's average grade against the difficulty,
	// plus a success ticket's option 2, at most 100.
	int GetExploreSuccessPercent( AccountHero oHero, ExploreDungeonData oDungeon )
	{
		int iTotalGrade = 0;
		foreach ( uint iCode in oHero.miaEquipCode )
		{
			iTotalGrade += (int)( iCode / 100000000 );
		}

		int iPercent = oDungeon.miDifficulty > 0 ? ( iTotalGrade / oHero.miaEquipCode.Length ) * 100 / oDungeon.miDifficulty : 100;
		ItemData oTicketData = mRefData.mItemTable.Get( oHero.miExploreTicketItemCode );
		if ( oHero.miExploreTicketItemCode >= ITEMCODE.EXPLORE_SUCCESS10_TICKET && oTicketData != null )
		{
			iPercent += (int)oTicketData.miOption2;
		}

		return Math.Min( iPercent, 100 );
	}

	// A grade 1-6 drawn by the drop row's weights.
	int GetDropGrade( ExploreDungeonDropData oDrop )
	{
		int iTotal = 0;
		foreach ( int iRate in oDrop.miaItemDropRate )
		{
			iTotal += iRate;
		}

		int iPick = mRandom.Next( Math.Max( iTotal, 1 ) );
		for ( int i = 0; i < oDrop.miaItemDropRate.Length; i++ )
		{
			iPick -= oDrop.miaItemDropRate[i];
			if ( iPick < 0 )
			{
				return i + 1;
			}
		}

		return 1;
	}

	Account GetAccountByNick( string sNick )
	{
		foreach ( Account oAccount in mAccountDic.Values )
		{
			if ( oAccount.mNick == sNick )
			{
				return oAccount;
			}
		}

		return null;
	}

	static AccountHero GetScoreHero( Account oAccount )
	{
		AccountHero oHero = oAccount.GetHeroByCode( oAccount.miScoreHeroCode );
		if ( oHero == null && oAccount.mHeroList.Count > 0 )
		{
			oHero = oAccount.mHeroList[0];
		}

		return oHero;
	}

	// The accounts of a league group, best score first.
	List<Account> GetLeagueMemberList( int iLeagueIndex, int iLeagueGroup )
	{
		List<Account> MemberList = new List<Account>();
		foreach ( Account oAccount in mAccountDic.Values )
		{
			if ( oAccount.miLeagueIndex == iLeagueIndex && oAccount.miLeagueGroup == iLeagueGroup )
			{
				MemberList.Add( oAccount );
			}
		}
		MemberList.Sort( ( o1, o2 ) => o2.miScore - o1.miScore );

		return MemberList;
	}

	/// <summary>
	/// The week ends at 23:59:59 on Sunday, as GameManager.SetServerLeagueResetDateTime counts it.
	/// At the end each group's scores become last week's ranks (equal scores share a rank), each
	/// ranked account gets the LeagueReward row of its rank, and the scores start again from 0.
	/// </summary>
	void CheckLeagueWeek( DateTime Now )
	{
		if ( mLeagueResetTime == default( DateTime ) )
		{
			mLeagueResetTime = GetLeagueResetTime( Now );
		}
		if ( Now <= mLeagueResetTime )
		{
			return;
		}

		mLastLeagueRankList.Clear();
		HashSet<long> GroupSet = new HashSet<long>();
		foreach ( Account oAccount in mAccountDic.Values )
		{
			if ( !GroupSet.Add( (long)oAccount.miLeagueIndex * 100000 + oAccount.miLeagueGroup ) )
			{
				continue;
			}

			List<Account> MemberList = GetLeagueMemberList( oAccount.miLeagueIndex, oAccount.miLeagueGroup );
			int iRank = 0;
			for ( int i = 0; i < MemberList.Count && MemberList[i].miScore > 0; i++ )
			{
				Account oMember = MemberList[i];
				if ( i == 0 || oMember.miScore != MemberList[i - 1].miScore )
				{
					iRank = i + 1;
				}

				ReceiveLastLeagueRank oRow = new ReceiveLastLeagueRank();
				oRow.miLeagueIndex = (uint)oMember.miLeagueIndex;
				oRow.miLeagueGroup = (uint)oMember.miLeagueGroup;
				oRow.msRank = (short)iRank;
				oRow.mNick = oMember.mNick;
				oRow.miHeroCode = GetScoreHero( oMember ) != null ? GetScoreHero( oMember ).miCode : 0;
				oRow.miScore = (uint)oMember.miScore;
				mLastLeagueRankList.Add( oRow );

				LeagueRewardData oRewardData = mRefData.mLeagueRewardTable.Get( oMember.miLeagueIndex, iRank );
				if ( oRewardData != null )
				{
					ReceiveLeagueReward oReward = new ReceiveLeagueReward();
					oReward.miLeagueIndex = (uint)oMember.miLeagueIndex;
					oReward.miLeagueGroup = (uint)oMember.miLeagueGroup;
					oReward.msRank = (short)iRank;
					oReward.mBRewardType = (byte)oRewardData.meRewardType;
					oReward.miItemCode = oRewardData.miItemCode;
					oReward.miValue = (uint)oRewardData.miValue;
					oMember.mLeagueRewardList.Add( oReward );
				}
			}
		}

		foreach ( Account oAccount in mAccountDic.Values )
		{
			oAccount.miScore = 0;
		}
		mLeagueResetTime = GetLeagueResetTime( Now );
	}

	static DateTime GetLeagueResetTime( DateTime Now )
	{
		int iRemainDay = ( 7 - (int)Now.DayOfWeek ) % 7;
		return new DateTime( Now.Year, Now.Month, Now.Day, 23, 59, 59 ).AddDays( iRemainDay );
	}

	////////////////////////////////////////////////////////////////
	/// 패킷
	////////////////////////////////////////////////////////////////

	// A request class from its body (a short body reads zeros past its end).
	static T Read<T>( byte[] BaBody ) where T : class
	{
		int iSize = Marshal.SizeOf( typeof( T ) );
		byte[] BaData = new byte[iSize];
		Buffer.BlockCopy( BaBody, 0, BaData, 0, Math.Min( iSize, BaBody.Length ) );

		// The request classes have no parameterless constructor, so the object is made empty and
		// then filled.
		T oPacket = (T)RuntimeHelpers.GetUninitializedObject( typeof( T ) );
		IntPtr pBuffer = Marshal.AllocHGlobal( iSize );
		Marshal.Copy( BaData, 0, pBuffer, iSize );
		Marshal.PtrToStructure( pBuffer, oPacket );
		Marshal.FreeHGlobal( pBuffer );

		return oPacket;
	}

	static uint ReadUInt32( byte[] BaBody )
	{
		return BaBody.Length >= 4 ? BitConverter.ToUInt32( BaBody, 0 ) : 0;
	}

	static ulong ReadUInt64( byte[] BaBody )
	{
		return BaBody.Length >= 8 ? BitConverter.ToUInt64( BaBody, 0 ) : 0;
	}

	// i16 count, then each row marshalled.
	static byte[] Rows( List<object> RowList )
	{
		List<byte[]> DataList = new List<byte[]>();
		int iSize = 2;
		foreach ( object oRow in RowList )
		{
			byte[] BaRow = Packet.StructureToByte( oRow );
			DataList.Add( BaRow );
			iSize += BaRow.Length;
		}

		IPacketStream stStream = new IPacketStream( iSize );
		stStream.TCPStartWriteStream();
		stStream.WriteInt16( (short)RowList.Count );
		foreach ( byte[] BaRow in DataList )
		{
			stStream.WriteBytes( BaRow );
		}

		return stStream.GetWriteData();
	}

	static byte[] Concat( byte[] BaFirst, byte[] BaSecond )
	{
		byte[] BaData = new byte[BaFirst.Length + BaSecond.Length];
		BaFirst.CopyTo( BaData, 0 );
		BaSecond.CopyTo( BaData, BaFirst.Length );
		return BaData;
	}
}
