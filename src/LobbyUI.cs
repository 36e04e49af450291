using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lobby screen: the user, the chosen UI hero with its equipped items, the hero cards, and the
/// league ranks of this or last week; this week's rows open the rank hero info, where a present
/// can be sent. Back from a battle it shows a new record, and while the server holds last week's
/// reward, the league reward popup.
/// </summary>
public class LobbyUI : MonoBehaviour
{
	GameObject mRankItemPrefab;
	GameObject mHeroItemPrefab;

	GameObject mRankScrollViewGObj;
	GameObject mRankGridGObj;
	GameObject mHeroScrollViewGObj;
	GameObject mHeroGridGObj;
	GameObject mRankHeroInfoGObj;
	LeagueWeekType meRankWeekType = LeagueWeekType.ThisWeek;

	public void Init()
	{
		SetLanguageUI();
		GameManager.TweenPlay( transform );

		// 히어로 카드( HeroItemEvent )로 고른 히어로가 바뀌었으면 UI 히어로를 다시 읽는다
		if ( GameManager.Instance.mUIHero == null || GameManager.Instance.mUIHero.mHeroData.miCode != GameManager.Instance.miHeroCode )
		{
			GameManager.Instance.LoadUIHero();
		}
		GameManager.Instance.mUIHero.CalcStatus();
		GameManager.Instance.SetUIHeroTransform( transform.FindChild( "HeroPos" ), Vector3.zero, 1.0f );

		mRankHeroInfoGObj.SetActive( false );

		UpdateUserInfo();
		UpdateEquipItemList();
		UpdateHeroList();

		// 전투에서 이번 주 최고 점수를 넘었으면 내 줄이 그 점수가 되고, 신기록 팝업이 내 줄과 넘어선 줄을 보여준다
		bool bNewRecord = GameManager.Instance.SetMyLeagueRankScore();
		UpdateRankList();
		if ( bNewRecord )
		{
			GameManager.Instance.SortLeagueRankList( LeagueWeekType.ThisWeek );
			GameManager.Instance.ShowNewRecordPopup( GameManager.Instance.GetMyLeagueRank( 0 ), GameManager.Instance.GetMyLeagueRank( 1 ) );
		}

		// 지난 주 리그 보상이 있으면 : 보상 목록, 지난 주 순위, 그리고 리그 보상 팝업
		if ( GameManager.Instance.miLeagueRewardCount > 0 )
		{
			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LEAGUE_REWARD_LIST, null );
			SendLeagueRankList( LeagueWeekType.LastWeek, EndReceiveLeagueRewardList );
		}

		// 로비가 열릴 때 유저 레벨에 맞는 튜토리얼 단계를 시작한다
		GameManager.Instance.PlayTutorial();
	}

	// 보상 팝업은 지난 주 내 순위를 보이고, 로비는 이번 주 순위를 그대로 보인다
	void EndReceiveLeagueRewardList()
	{
		meRankWeekType = LeagueWeekType.ThisWeek;
		GameManager.Instance.ShowLeagueRewardPopup();
	}

	void SetLanguageUI()
	{
		UILabel oLabel = transform.FindChild( "League/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "리그" );
		oLabel = mRankHeroInfoGObj.transform.FindChild( "CloseButton/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "확인" );
		oLabel = mRankHeroInfoGObj.transform.FindChild( "PresentButton/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "유저 선물" );
	}

	void UpdateUserInfo()
	{
		Hero oHero = GameManager.Instance.mUIHero;
		Transform oUserInfo = transform.FindChild( "UserInfo" );
		oUserInfo.FindChild( "NickLabel" ).GetComponent<UILabel>().text = GameManager.Instance.mUserNick;
		oUserInfo.FindChild( "LevelLabel" ).GetComponent<UILabel>().text = "Lv." + GameManager.Instance.miUserLevel;
		oUserInfo.FindChild( "HeroNameLabel" ).GetComponent<UILabel>().text = oHero.mHeroData.mName;
		oUserInfo.FindChild( "HeroLevelLabel" ).GetComponent<UILabel>().text = "Lv." + oHero.miLevel;
	}

	// 장착 슬롯 6개. 누르면 히어로 관리의 장비 탭으로 갈수 있는 팝업
	public void UpdateEquipItemList()
	{
		Hero oHero = GameManager.Instance.mUIHero;
		for ( int i = 0; i < oHero.mEquipItemList.Length; i++ )
		{
			ItemCellData oCellData = new ItemCellData();
			oCellData.Index = i;
			oCellData.mItem = oHero.mEquipItemList[i];
			oCellData.mItemPopupType = ItemPopupType.LobbyEquipHero;
			oCellData.meBackUIType = MainRootUI.UIType.Lobby;
			oCellData.meItemType = (oCellData.mItem != null) ? oCellData.mItem.mItemData.meItemType : ItemType.None;

			Transform oSlot = transform.FindChild( string.Format( "EquipItemList/Item{0:00}", i + 1 ) );
			oSlot.GetComponent<ItemUI>().UpdateData( oCellData );
		}
	}

	/// <summary>
	/// One card (prefab "UI/Prefab/HeroItem", HeroItemEvent) per hero of the table; the chosen
	/// one is marked and the ones not opened yet are locked.
	/// </summary>
	void UpdateHeroList()
	{
		HeroTable oHeroTable = GameManager.Instance.mHeroTable;
		for ( int i = 0; i < oHeroTable.miCount; i++ )
		{
			GameObject oHeroItemGObj;
			if ( i < mHeroGridGObj.transform.childCount )
			{
				oHeroItemGObj = mHeroGridGObj.transform.GetChild( i ).gameObject;
			}
			else
			{
				oHeroItemGObj = (GameObject)Instantiate( mHeroItemPrefab );
				oHeroItemGObj.transform.parent = mHeroGridGObj.transform;
				oHeroItemGObj.transform.localScale = Vector3.one;
			}

			HeroData oHeroData = oHeroTable.GetByIndex( i );
			oHeroItemGObj.GetComponent<HeroItemEvent>().miHeroCode = oHeroData.miCode;

			oHeroItemGObj.transform.FindChild( "NameLabel" ).GetComponent<UILabel>().text = oHeroData.mName;
			oHeroItemGObj.transform.FindChild( "Icon" ).GetComponent<UITexture>().mainTexture = Resources.Load<Texture>( "UI/Static Sprite/Unit_Photo/" + oHeroData.mPrefabName );
			oHeroItemGObj.transform.FindChild( "LockSprite" ).gameObject.SetActive( !oHeroData.mbOpen );
			oHeroItemGObj.transform.FindChild( "Select" ).gameObject.SetActive( oHeroData.miCode == GameManager.Instance.miHeroCode );
		}

		mHeroGridGObj.GetComponent<UIGrid>().Reposition();
		mHeroScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Ranks the shown week's league list and binds a RankItem cell to each row; also shows the
	/// user's score and the time left in the league week.
	/// </summary>
	public void UpdateRankList()
	{
		List<LeagueRank> oLeagueRankList = ( meRankWeekType == LeagueWeekType.ThisWeek ) ? GameManager.Instance.mLeagueRankList : GameManager.Instance.mLastLeagueRankList;
		if ( oLeagueRankList.Count > 0 )
		{
			GameManager.Instance.SortLeagueRankList( meRankWeekType );
		}

		for ( int i = 0; i < oLeagueRankList.Count; i++ )
		{
			GameObject oRankItemGObj;
			if ( i < mRankGridGObj.transform.childCount )
			{
				oRankItemGObj = mRankGridGObj.transform.GetChild( i ).gameObject;
			}
			else
			{
				oRankItemGObj = (GameObject)Instantiate( mRankItemPrefab );
				oRankItemGObj.transform.parent = mRankGridGObj.transform;
				oRankItemGObj.transform.localScale = Vector3.one;
			}
			oRankItemGObj.SetActive( true );

			RankItemCellData oCellData = new RankItemCellData();
			oCellData.Index = i;
			oCellData.miIndex = i;
			oCellData.mLeagueRank = oLeagueRankList[i];
			// 영웅 정보는 이번 주 순위만 ( GetSelectLeagueRank 가 mLeagueRankList 를 읽는다 )
			oCellData.mLobbyUI = ( meRankWeekType == LeagueWeekType.ThisWeek ) ? this : null;
			oRankItemGObj.GetComponent<RankItemUI>().UpdateData( oCellData );
		}

		for ( int i = oLeagueRankList.Count; i < mRankGridGObj.transform.childCount; i++ )
		{
			mRankGridGObj.transform.GetChild( i ).gameObject.SetActive( false );
		}

		mRankGridGObj.GetComponent<UIGrid>().Reposition();
		mRankScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();

		// 이번 주 최고 점수 ( 내 줄 )
		LeagueRank oMyLeagueRank = GameManager.Instance.GetMyLeagueRank( 0 );
		UILabel oLabel = transform.FindChild( "League/ScoreLabel" ).GetComponent<UILabel>();
		oLabel.text = ( ( oMyLeagueRank != null ) ? oMyLeagueRank.miScore : 0 ).ToString();
		oLabel = transform.FindChild( "League/RemainTimeLabel" ).GetComponent<UILabel>();
		oLabel.text = GameManager.Instance.GetServerLeagueRemainTimeStr();
	}

	/// <summary>
	/// iIndex is the row in GameManager.mLeagueRankList. It becomes the selected rank, whose hero
	/// info the reply (NetworkInGame.ReadLeagueHeroInfo) fills in.
	/// </summary>
	public void ShowRankHeroInfo( int iIndex )
	{
		GameManager.Instance.miSelectLeagueRankIndex = iIndex;
		LeagueRank oLeagueRank = GameManager.Instance.GetSelectLeagueRank();

		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LEAGUE_HERO_INFO, new SendLeagueHeroInfo( GameManager.Instance.miLeagueIndex, GameManager.Instance.miLeagueGroup, oLeagueRank.mNick ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LEAGUE_HERO_INFO, EndReceiveLeagueHeroInfo );
	}

	public void EndReceiveLeagueHeroInfo()
	{
		LeagueRank oLeagueRank = GameManager.Instance.GetSelectLeagueRank();
		HeroData oHeroData = GameManager.Instance.mHeroTable.Get( oLeagueRank.miHeroCode );

		mRankHeroInfoGObj.SetActive( true );
		mRankHeroInfoGObj.transform.FindChild( "RankLabel" ).GetComponent<UILabel>().text = oLeagueRank.miRank.ToString();
		mRankHeroInfoGObj.transform.FindChild( "NickLabel" ).GetComponent<UILabel>().text = oLeagueRank.mNick;
		mRankHeroInfoGObj.transform.FindChild( "ScoreLabel" ).GetComponent<UILabel>().text = oLeagueRank.miScore.ToString();
		mRankHeroInfoGObj.transform.FindChild( "HeroNameLabel" ).GetComponent<UILabel>().text = oHeroData.mName;
		mRankHeroInfoGObj.transform.FindChild( "Icon" ).GetComponent<UITexture>().mainTexture = Resources.Load<Texture>( "UI/Static Sprite/Unit_Photo/" + oHeroData.mPrefabName );
		mRankHeroInfoGObj.transform.FindChild( "InfoLabel" ).GetComponent<UILabel>().text = oLeagueRank.mHeroInfo;
	}

	/// <summary>
	/// A present (a user present box, by mail) to the user of the shown rank hero info: one a day to
	/// each user, and as many a day as the server value (GameManager.miLeagueUserPresentCount).
	/// </summary>
	public void ClickPresentButton()
	{
		LeagueRank oLeagueRank = GameManager.Instance.GetSelectLeagueRank();
		if ( GameManager.Instance.IsSendPresentLeagueUser( oLeagueRank.mNick ) )
		{
			return;
		}
		if ( GameManager.Instance.miLeagueUserPresentCount <= 0 )
		{
			GameManager.Instance.ShowMsgPopup( MsgPopupType.OK, LM.GetDic( "오늘은 더 이상 선물할 수 없습니다." ) );
			return;
		}

		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LEAGUE_PRESENT, new SendLeaguePresent( GameManager.Instance.miLeagueIndex, GameManager.Instance.miLeagueGroup, oLeagueRank.mNick ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LEAGUE_PRESENT, EndReceiveLeaguePresent );
	}

	public void EndReceiveLeaguePresent()
	{
		GameManager.Instance.AddLeagueUserPresentList( GameManager.Instance.GetSelectLeagueRank() );
		UpdateRankList();
	}

	// 리그 던전 팝업에서 즉시 사용 아이템을 고르고 무한 전투를 시작한다
	public void ClickBattleButton()
	{
		GameManager.Instance.ShowLeagueDungeonPopup();
	}

	// 고른 히어로 카드의 잠긴 히어로를 큐빅으로 연다
	public void ClickHeroOpenButton()
	{
		HeroData oHeroData = GameManager.Instance.mHeroTable.Get( GameManager.Instance.miHeroCode );
		if ( oHeroData.mbOpen )
		{
			return;
		}

		if ( GameManager.Instance.UseCubic( GameManager.Instance.mServerValue.miHeroOpenCubic ) == false )
		{
			GameManager.Instance.ShowMsgPopup( MsgPopupType.OKCancel, LM.INSUFFICIENCY_CUBIC, GameManager.Instance.BuyCubicCallback );
			return;
		}

		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_HERO_REGISTER, new SendHeroRegister( oHeroData.miCode ) );
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_HERO_LIST, null );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_HERO_LIST, Init );
	}

	public void ClickDailyDungeonButton()
	{
		MainRootUI.HideAllShowUI( MainRootUI.UIType.DailyDungeon );
	}

	public void ClickExploreDungeonButton()
	{
		MainRootUI.HideAllShowUI( MainRootUI.UIType.ExploreDungeon );
	}

	public void ClickHeroManageButton()
	{
		MainRootUI.HideAllShowUI( MainRootUI.UIType.HeroManage );
	}

	public void ClickInventoryButton()
	{
		MainRootUI.HideAllShowUI( MainRootUI.UIType.Inventory );
	}

	public void ClickShopButton()
	{
		MainRootUI.HideAllShowUI( MainRootUI.UIType.Shop );
	}

	public void ClickOptionButton()
	{
		GameManager.Instance.ShowOptionPopup();
	}

	public void ClickUserInfoButton()
	{
		GameManager.Instance.ShowUserInfoPopup();
	}

	public void ClickMailButton()
	{
		GameManager.Instance.ShowMailPopup();
	}

	public void ClickThisWeekRankButton()
	{
		SendLeagueRankList( LeagueWeekType.ThisWeek, UpdateRankList );
	}

	public void ClickLastWeekRankButton()
	{
		SendLeagueRankList( LeagueWeekType.LastWeek, UpdateRankList );
	}

	void SendLeagueRankList( LeagueWeekType eLeagueWeekType, GameManager.WaitingPopupCallback deEndCallback )
	{
		meRankWeekType = eLeagueWeekType;
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LEAGUERANK_LIST, new SendLeagueRankList( GameManager.Instance.miLeagueIndex, GameManager.Instance.miLeagueGroup, (byte)eLeagueWeekType ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LEAGUERANK_LIST, deEndCallback );
	}

	public void ClickRankHeroInfoCloseButton()
	{
		mRankHeroInfoGObj.SetActive( false );
	}

	void Awake()
	{
		mRankItemPrefab = Resources.Load<GameObject>( "UI/Prefab/RankItem" );
		mHeroItemPrefab = Resources.Load<GameObject>( "UI/Prefab/HeroItem" );

		mRankScrollViewGObj = transform.FindChild( "League/ScrollView" ).gameObject;
		mRankGridGObj = mRankScrollViewGObj.transform.FindChild( "Grid" ).gameObject;
		mHeroScrollViewGObj = transform.FindChild( "HeroList/ScrollView" ).gameObject;
		mHeroGridGObj = mHeroScrollViewGObj.transform.FindChild( "Grid" ).gameObject;
		mRankHeroInfoGObj = transform.FindChild( "RankHeroInfo" ).gameObject;
	}

	// Update is called once per frame
	void Update ()
	{
		// 로비에서 뒤로가기는 게임 종료 팝업
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			GameManager.Instance.ShowExitPopup();
		}
	}
}
