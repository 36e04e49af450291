// 메시지 ( Message 테이블의 코드 ) and the lookups of the message and dictionary tables.
public static class LM
{
	/// <summary>
	/// Message table codes, read through GetMsg or passed to ShowMsgPopup as LobbyUI does with
	/// INSUFFICIENCY_CUBIC; they run from 1 to 35 with no gaps.
	/// </summary>
	public const uint ALREADY_TAKEN_NICK = 1;
	public const uint DAILYDUNGEON_CANNOT_GOFIELD_LESSHEROLEVEL = 2;
	public const uint DAILYDUNGEON_CANNOT_GOFIELD_SERVER_DAYRESET = 3;
	public const uint DAILYDUNGEON_RECHARGE_ENTER01 = 4;
	public const uint DAILYDUNGEON_RECHARGE_ENTER02 = 5;
	public const uint DAILYDUNGEON_RECHARGE_INSUFFICIENCY_CUBIC = 6;
	public const uint DAILYDUNGEON_SERVER_DAYRESET = 7;
	public const uint DAY1_MSG = 8;
	public const uint DAY3_MSG = 9;
	public const uint DAY7_MSG = 10;
	public const uint EXIT_MSG = 11;
	public const uint EXPLOREDUNGEON_CANNOT_REWARD_INVENTORYFULL = 12;
	public const uint EXPLOREDUNGEON_ITEMRANK_MSG = 13;
	public const uint EXPLOREDUNGEON_NOMORE_HERO = 14;
	public const uint EXPLOREDUNGEON_NOMORE_TICKET = 15;
	public const uint EXPLOREDUNGEON_SELECT_HERO = 16;
	public const uint EXPLORE_COMPLETE_MSG = 17;
	public const uint HEROMANAGE_CANNOT_COMBINE_100ENHANCE = 18;
	public const uint HEROMANAGE_CANNOT_COMBINE_EQUIP = 19;
	public const uint HEROMANAGE_CANNOT_COMBINE_EVOLVESTONE = 20;
	public const uint HEROMANAGE_CANNOT_EVOLVE_100ENHANCE = 21;
	public const uint HEROMANAGE_CANNOT_EVOLVE_EQUIP = 22;
	public const uint HEROMANAGE_MAX_ENHANCECOUNT = 23;
	public const uint HEROMANAGE_MAX_ENHANCEVALUE = 24;
	public const uint HEROMANAGE_OPEN_HERO_FIRST = 25;
	public const uint INSUFFICIENCY_CUBIC = 26;
	public const uint INSUFFICIENCY_GOLD = 27;
	public const uint INVENTORY_EXPLORETICKET_INFO = 28;
	public const uint INVENTORY_INSTANTITEM_INFO = 29;
	public const uint INVENTORY_MAX_SELLCOUNT = 30;
	public const uint MOVE_STORE_NEWVERSION = 31;
	public const uint NETWORK_BLOCK_USER = 32;
	public const uint NETWORK_RELOGIN = 33;
	public const uint SHOP_CANNOT_BUYSHOPITEM_INVENTORYFULL = 34;
	public const uint SHOP_REMOVE_LEGUEDUNGEON_AD = 35;

	public static string GetMsg( uint iCode )
	{
		// This only forwards the code to GameManager, and the code is not checked here.
		return GameManager.Instance.GetMessageStr( iCode );
	}

	// The text in the current language, looked up by its Korean text.
	public static string GetDic( string KorText )
	{
		return GameManager.Instance.GetDictionaryStr( KorText );
	}

	// The text for the device's country, looked up by its Korean text.
	public static string GetDicByCountry( string KorText )
	{
		// This takes the same Korean-text key as GetDic; only the GameManager lookup behind it
		// differs.
		return GameManager.Instance.GetDictionaryStrByCountry( KorText );
	}

	// The suffix of a language's table files.
	public static string GetLanguageTypeStr( LanguageType eLanguageType )
	{
		// Only English gets its own suffix; Korean and any other value fall back to "Kor", the
		// string that ItemOptionTable.SetLanguageData checks for the full-row layout.
		if ( eLanguageType == LanguageType.English )
		{
			return "Eng";
		}

		return "Kor";
	}
}
