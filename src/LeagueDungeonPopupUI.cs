/*
 * Lets the player choose instant items and a relay hero, then starts an infinity battle. Each
 * toggle adds or removes an Item in the shared GameManager.mInstantUseItemList. Show clears that
 * list so every opening starts empty, and UpdateInstantItemList redraws the three slots and the
 * relay hero row from it. On start, each chosen item is spent once locally and reported in a
 * single item-use packet, then the game-start packet is queued and the battle field loaded.
 */
using UnityEngine;

/// <summary>
/// This week's league before going into the league (infinity) dungeon: the time left until the
/// league resets, the player's best score and place; the instant items that the battle takes
/// (GameManager.mInstantUseItemList) and, with the relay item, the relay hero.
/// </summary>
public class LeagueDungeonPopupUI : MonoBehaviour
{
	/// <summary>
	/// Slot order: entry i fills the child "InstantItem/Item0(i+1)", so this array and the slot
	/// objects must stay in the same order.
	/// </summary>
	static readonly uint[] miaInstantItemCode = { ITEMCODE.RELAY_BATTLE, ITEMCODE.MAGNET, ITEMCODE.HPPOTION };

	public void ClickCloseButton()
	{
		GameManager.Instance.HideLeagueDungeonPopup();
	}

	// 장착한 아이템은 전투가 하나씩 가져간다 ( 인벤토리와 서버에서 )
	public void ClickStartButton()
	{
		GameManager oGame = GameManager.Instance;
		// With nothing chosen no item-use packet is sent. The loop writes the packet arrays by
		// index, and this popup adds each of its codes at most once.
		if ( oGame.mInstantUseItemList.Count > 0 )
		{
			SendItemUse oSendItemUse = new SendItemUse( oGame.mUIHero.mHeroData.mlHeroIndex );
			for ( int i = 0; i < oGame.mInstantUseItemList.Count; i++ )
			{
				oSendItemUse.miaItemCodeArray[i] = oGame.mInstantUseItemList[i].miCode;
				oSendItemUse.msaItemCountArray[i] = 1;
				// The local inventory spends the same single count that the packet reports.
				oGame.UseItem( oGame.mInstantUseItemList[i].miCode, 1 );
			}
			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ITEM_USE, oSendItemUse );
		}

		// The item-use packet is queued before game start. The battle field starts loading at
		// once, while the waiting popup covers the game-start reply.
		oGame.HideLeagueDungeonPopup();
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_GAMESTART, null );
		oGame.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_GAMESTART );
		oGame.LoadBattleField( BattleFieldType.Infinity, null, null );
	}

	public void ClickRelayBattleButton()
	{
		EquipInstantItem( ITEMCODE.RELAY_BATTLE );
	}

	public void ClickMagnetButton()
	{
		EquipInstantItem( ITEMCODE.MAGNET );
	}

	public void ClickHPPotionButton()
	{
		EquipInstantItem( ITEMCODE.HPPOTION );
	}

	public void ClickRelayHeroButton()
	{
		// Each click moves to the next eligible hero, wrapping around at the end; with no eligible
		// hero the code becomes 0.
		GameManager.Instance.miRelayHeroCode = GetNextRelayHeroCode();
		UpdateInstantItemList();
	}

	// 장착한 아이템은 해제, 가진 아이템은 장착. 릴레이는 이어 싸울 영웅이 있어야 한다
	void EquipInstantItem( uint iCode )
	{
		GameManager oGame = GameManager.Instance;
		// A second click on an equipped item removes it. Example: with two magnets owned, the
		// first click adds one and the next click removes it. With none owned and none equipped,
		// only the redraw runs.
		Item oItem = oGame.mInstantUseItemList.Find( o => o.miCode == iCode );
		if ( oItem != null )
		{
			oGame.mInstantUseItemList.Remove( oItem );
		}
		else if ( oGame.GetUseItemTotalCount( iCode ) > 0 )
		{
			if ( iCode == ITEMCODE.RELAY_BATTLE )
			{
				// The relay item is added only if another opened hero exists; otherwise the method
				// returns before adding it and before the redraw.
				oGame.miRelayHeroCode = GetNextRelayHeroCode();
				if ( oGame.miRelayHeroCode == 0 )
				{
					return;
				}
			}
			oGame.mInstantUseItemList.Add( new Item( iCode, 1 ) );
		}
		UpdateInstantItemList();
	}

	// 쓰는 영웅 외의 열린 영웅 중 지금 릴레이 영웅의 다음 ( 끝이면 처음, 없으면 0 )
	uint GetNextRelayHeroCode()
	{
		GameManager oGame = GameManager.Instance;
		uint iNextCode = 0;
		// The walk runs backwards, so iNextCode holds the hero that comes after in table order.
		// Example with eligible heroes A, B, C: current B returns C. Current C reaches C while
		// iNextCode is still 0, so the loop goes on and returns A. A current code of 0 or one not
		// in the list also returns A.
		for ( int i = oGame.mHeroTable.miCount - 1; i >= 0; i-- )
		{
			HeroData oHeroData = oGame.mHeroTable.GetByIndex( i );
			if ( oHeroData.mbOpen && oHeroData.miCode != oGame.miHeroCode )
			{
				if ( oHeroData.miCode == oGame.miRelayHeroCode && iNextCode != 0 )
				{
					return iNextCode;
				}
				iNextCode = oHeroData.miCode;
			}
		}
		return iNextCode;
	}

	void UpdateInstantItemList()
	{
		GameManager oGame = GameManager.Instance;
		for ( int i = 0; i < miaInstantItemCode.Length; i++ )
		{
			// The format gives "Item01" to "Item03" for i + 1 from 1 to 3.
			Transform oSlot = transform.FindChild( string.Format( "InstantItem/Item{0:00}", i + 1 ) );
			oSlot.FindChild( "NameLabel" ).GetComponent<UILabel>().text = LM.GetDic( oGame.mItemTable.Get( miaInstantItemCode[i] ).mName );
			oSlot.FindChild( "CountLabel" ).GetComponent<UILabel>().text = oGame.GetUseItemTotalCount( miaInstantItemCode[i] ).ToString();
			oSlot.FindChild( "EquipSprite" ).gameObject.SetActive( oGame.IsEquipInstantUseItem( miaInstantItemCode[i] ) );
		}

		GameObject RelayHeroGObj = transform.FindChild( "RelayHero" ).gameObject;
		// The relay hero row appears only while the relay item is in the list, and only then is
		// its name read.
		RelayHeroGObj.SetActive( oGame.IsEquipInstantUseItem( ITEMCODE.RELAY_BATTLE ) );
		if ( RelayHeroGObj.activeSelf )
		{
			RelayHeroGObj.transform.FindChild( "NameLabel" ).GetComponent<UILabel>().text = oGame.mHeroTable.Get( oGame.miRelayHeroCode ).mName;
		}
	}

	public void Show()
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		UILabel oLabel = transform.FindChild( "RemainTimeLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "남은 시간" ) + " : " + GameManager.Instance.GetServerLeagueRemainTimeStr();

		// The player's own row (this week's best); none until the rank list has been received.
		LeagueRank oMyLeagueRank = GameManager.Instance.GetMyLeagueRank( 0 );
		oLabel = transform.FindChild( "ScoreLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "최고 점수" ) + " : " + ( ( oMyLeagueRank != null ) ? oMyLeagueRank.miScore : 0 );

		oLabel = transform.FindChild( "RankLabel" ).GetComponent<UILabel>();
		if ( oMyLeagueRank != null )
		{
			oLabel.text = LM.GetDic( "순위" ) + " : " + oMyLeagueRank.miRank;
		}
		else
		{
			oLabel.text = LM.GetDic( "순위" ) + " : -";
		}

		// 전투마다 새로 고른다
		GameManager.Instance.mInstantUseItemList.Clear();
		// The slots are redrawn after the clear, so no equip mark is left from an earlier opening.
		UpdateInstantItemList();
	}

	void Awake()
	{
		UILabel oLabel;

		// Awake sets the fixed labels once; Show refills the data labels each time the popup
		// opens.
		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "리그 던전" );

		oLabel = transform.FindChild( "CloseButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "닫기" );

		oLabel = transform.FindChild( "StartButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "시작" );
	}

	void Update()
	{
		// The back key closes the popup like the close button and starts nothing.
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickCloseButton();
		}
	}
}
