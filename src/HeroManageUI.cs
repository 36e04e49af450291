using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero screen of the UI hero: stats, equipped items, and an equipment tab (inventory grid) and a
/// skill tab. In the HeroManageEnhance/Combine/Evolve modes the tabs give way to the upgrade panel
/// of mItem, and the grid lists the materials.
/// </summary>
public class HeroManageUI : MonoBehaviour
{
	public enum AddEnhanceItemResult
	{
		AlreadyAddItem,
		MaxEnhanceCount,
		MaxEnhanceValue,
		OK,
	}

	// 강화 재료 최대 개수 ( SendItemEnhance 와 강화 연출의 슬롯 수 )
	public const int MAX_ENHANCE_COUNT = 30;

	// 합성/진화 ( SendItemEvolution.mBType )
	public const byte ITEM_COMBINE = 1;
	public const byte ITEM_EVOLVE = 2;

	//강화/합성/진화 대상 아이템
	public Item mItem = null;
	//합성/진화 재료 아이템
	public Item mMaterialItem = null;
	//강화/합성/진화 후 돌아갈 UI
	public MainRootUI.UIType meBackUIType = MainRootUI.UIType.HeroManage;

	MainRootUI.UIType meUIType = MainRootUI.UIType.HeroManage;
	ItemType meEquipTabItemType = ItemType.None;
	int miCurSkillIndex = 0;

	GameObject mItemPrefab;
	GameObject mSkillItemPrefab;

	GameObject mInventoryScrollViewGObj;
	GameObject mInventoryGridGObj;
	GameObject mSkillScrollViewGObj;
	GameObject mSkillGridGObj;
	GameObject mItemUpgradeGObj;

	List<ItemCellData> mInventoryCellDataList = new List<ItemCellData>();
	List<Item> mEnhanceItemList = new List<Item>();

	// 서버 응답 후 연출이 끝나면 적용할 값
	List<Item> mUpgradeMaterialItemList = null;
	int miUpgradeEnhance = 0;
	uint miUpgradeCombineItemCode = 0;

	/// <summary>
	/// eUIType is HeroManage (equip tab first) or one of the upgrade modes, whose target mItem and
	/// meBackUIType the caller has set.
	/// </summary>
	public void Init( MainRootUI.UIType eUIType )
	{
		meUIType = eUIType;
		mEnhanceItemList.Clear();

		SetLanguageUI();
		GameManager.TweenPlay( transform );

		GameManager.Instance.mUIHero.CalcStatus();
		GameManager.Instance.SetUIHeroTransform( transform.FindChild( "HeroInfo/HeroPos" ), Vector3.zero, 1.0f );

		UpdateHeroInfo();
		UpdateEquipItemList();

		bool bUpgrade = (meUIType != MainRootUI.UIType.HeroManage);
		transform.FindChild( "EquipItemList" ).gameObject.SetActive( !bUpgrade );
		transform.FindChild( "Tab" ).gameObject.SetActive( !bUpgrade );
		mItemUpgradeGObj.SetActive( bUpgrade );

		if ( bUpgrade )
		{
			mSkillScrollViewGObj.transform.parent.gameObject.SetActive( false );
			mInventoryScrollViewGObj.transform.parent.gameObject.SetActive( true );

			UpdateItemUpgradeItem();
			UpdateInventoryItemList();
		}
		else
		{
			ClickEquipTabButton( ItemType.None );
		}
	}

	void SetLanguageUI()
	{
		UILabel oLabel = transform.FindChild( "Top/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "영웅 관리" );

		oLabel = transform.FindChild( "Tab/EquipTabButton/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "장비" );
		oLabel = transform.FindChild( "Tab/SkillTabButton/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "스킬" );

		string Str = LM.GetDic( "강화" );
		if ( meUIType == MainRootUI.UIType.HeroManageCombine )
		{
			Str = LM.GetDic( "합성" );
		}
		else if ( meUIType == MainRootUI.UIType.HeroManageEvolve )
		{
			Str = LM.GetDic( "진화" );
		}
		mItemUpgradeGObj.transform.FindChild( "TitleLabel" ).GetComponent<UILabel>().text = Str;
		mItemUpgradeGObj.transform.FindChild( "UpgradeButton/Text" ).GetComponent<UILabel>().text = Str;
	}

	////////////////////////////////////////////////////////////////
	/// 버튼처리
	////////////////////////////////////////////////////////////////

	public void ClickBackButton()
	{
		if ( meUIType == MainRootUI.UIType.HeroManage )
		{
			MainRootUI.HideAllShowUI( MainRootUI.UIType.Lobby );
		}
		else
		{
			MainRootUI.HideAllShowUI( meBackUIType );
		}
	}

	/// <summary>
	/// Shows the equipment tab with the inventory items of the type; ItemType.None lists every
	/// type the hero can wear.
	/// </summary>
	public void ClickEquipTabButton( ItemType eItemType )
	{
		meEquipTabItemType = eItemType;

		mInventoryScrollViewGObj.transform.parent.gameObject.SetActive( true );
		mSkillScrollViewGObj.transform.parent.gameObject.SetActive( false );
		transform.FindChild( "Tab/EquipTabButton/Select" ).gameObject.SetActive( true );
		transform.FindChild( "Tab/SkillTabButton/Select" ).gameObject.SetActive( false );

		UpdateInventoryItemList();
	}

	public void ClickSkillTabButton()
	{
		mInventoryScrollViewGObj.transform.parent.gameObject.SetActive( false );
		mSkillScrollViewGObj.transform.parent.gameObject.SetActive( true );
		transform.FindChild( "Tab/EquipTabButton/Select" ).gameObject.SetActive( false );
		transform.FindChild( "Tab/SkillTabButton/Select" ).gameObject.SetActive( true );

		UpdateSkillList();
		ShowSkillInfo( miCurSkillIndex );
	}

	/// <summary>
	/// The upgrade panel's button: sends the enhance of mItem with the chosen materials, or the
	/// combine/evolve of mItem with mMaterialItem, and waits for the reply.
	/// </summary>
	public void ClickUpgradeButton()
	{
		if ( meUIType == MainRootUI.UIType.HeroManageEnhance )
		{
			if ( mEnhanceItemList.Count == 0 )
			{
				return;
			}

			SendItemEnhance oSendItemEnhance = new SendItemEnhance();
			oSendItemEnhance.miSrcItemCode = mItem.miCode;
			// 장착중인 아이템이면 장착 슬롯 ( 1 부터 ), 아니면 0
			if ( mItem.mbEquip )
			{
				oSendItemEnhance.mBSlot = (byte)GameManager.Instance.mUIHero.GetEquipItemIndex( mItem.mItemData.meItemType );
			}
			oSendItemEnhance.mlHeroIndex = GameManager.Instance.mUIHero.mHeroData.mlHeroIndex;
			for ( int i = 0; i < mEnhanceItemList.Count; i++ )
			{
				oSendItemEnhance.miaMatItemCodeArray[i] = mEnhanceItemList[i].miCode;
				oSendItemEnhance.msaMatItemCountArray[i] = (ushort)mEnhanceItemList[i].miCount;
			}

			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ITEM_UPGRADE, oSendItemEnhance );
			GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_ITEM_UPGRADE, EndItemEnhance );
		}
		else if ( meUIType == MainRootUI.UIType.HeroManageCombine || meUIType == MainRootUI.UIType.HeroManageEvolve )
		{
			if ( mMaterialItem == null )
			{
				return;
			}

			byte BType = (meUIType == MainRootUI.UIType.HeroManageCombine) ? ITEM_COMBINE : ITEM_EVOLVE;
			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ITEM_EVOLUTION, new SendItemEvolution( BType, mItem.miCode, mMaterialItem.miCode ) );
			GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_ITEM_EVOLUTION, EndItemCombineEvolve );
		}
	}

	////////////////////////////////////////////////////////////////
	/// 강화 / 합성 / 진화
	////////////////////////////////////////////////////////////////

	/// <summary>
	/// The enhance reply: the materials leave the inventory and the popup plays. mItem is raised
	/// when the popup closes, as the popup counts up from mItem's present enhance.
	/// </summary>
	public void EndItemEnhance()
	{
		mUpgradeMaterialItemList = new List<Item>( mEnhanceItemList );
		miUpgradeEnhance = GetEnhanceValue();

		foreach ( Item oItem in mUpgradeMaterialItemList )
		{
			GameManager.Instance.ReleaseInventory( oItem );
		}
		mEnhanceItemList.Clear();

		GameManager.Instance.ShowItemUpgradePopup( mItem, mUpgradeMaterialItemList, null, 0, gameObject, EndItemEnhancePopup );
	}

	public void EndItemEnhancePopup()
	{
		mItem.miEnhance += miUpgradeEnhance;
		mItem.SetFullItemCode();

		// 장착중이면 히어로의 장착 코드와 능력치도 갱신
		if ( mItem.mbEquip )
		{
			GameManager.Instance.mUIHero.EquipItem( mItem );
			GameManager.Instance.mUIHero.CalcStatus();
			UpdateHeroInfo();
			UpdateEquipItemList();
		}

		mUpgradeMaterialItemList = null;
		miUpgradeEnhance = 0;

		UpdateItemUpgradeItem();
		UpdateInventoryItemList();
	}

	/// <summary>
	/// The combine/evolve reply: both items leave the inventory and the popup plays; a combine
	/// gives the item of GameManager.miCombineEvolveItemCode, an evolve raises mItem's grade.
	/// </summary>
	public void EndItemCombineEvolve()
	{
		miUpgradeCombineItemCode = 0;
		if ( meUIType == MainRootUI.UIType.HeroManageCombine )
		{
			miUpgradeCombineItemCode = GameManager.Instance.miCombineEvolveItemCode;
		}

		GameManager.Instance.ReleaseInventory( mItem );
		GameManager.Instance.ReleaseInventory( mMaterialItem );

		GameManager.Instance.ShowItemUpgradePopup( mItem, null, mMaterialItem, miUpgradeCombineItemCode, gameObject, EndItemCombineEvolvePopup );
	}

	public void EndItemCombineEvolvePopup()
	{
		if ( miUpgradeCombineItemCode > 0 )
		{
			GameManager.Instance.AddInventory( new Item( miUpgradeCombineItemCode ) );
		}
		else
		{
			mItem.miGrade++;
			mItem.SetFullItemCode();
			GameManager.Instance.AddInventory( mItem );
		}

		mMaterialItem = null;
		miUpgradeCombineItemCode = 0;

		MainRootUI.HideAllShowUI( meBackUIType );
	}

	/// <summary>
	/// Rules, in order: an item already in the list, the list full at MAX_ENHANCE_COUNT, and the
	/// materials already bringing mItem to 100% refuse the item; otherwise it joins the list.
	/// </summary>
	public void AddEnhanceItem( Item oItem, out AddEnhanceItemResult eResult )
	{
		if ( mEnhanceItemList.Contains( oItem ) )
		{
			eResult = AddEnhanceItemResult.AlreadyAddItem;
			return;
		}

		if ( mEnhanceItemList.Count >= MAX_ENHANCE_COUNT )
		{
			eResult = AddEnhanceItemResult.MaxEnhanceCount;
			return;
		}

		if ( mItem.GetEnhanceProgress( GetEnhanceValue() ) >= 1.0f )
		{
			eResult = AddEnhanceItemResult.MaxEnhanceValue;
			return;
		}

		mEnhanceItemList.Add( oItem );
		eResult = AddEnhanceItemResult.OK;

		UpdateItemUpgradeItem();
	}

	public void DeleteEnhanceItem( Item oItem )
	{
		mEnhanceItemList.Remove( oItem );

		UpdateItemUpgradeItem();
	}

	// 선택한 강화 재료가 주는 강화치의 합
	public int GetEnhanceValue()
	{
		return GameManager.Instance.mItemGradeTable.GetEnhanceValue( mEnhanceItemList );
	}

	public void SetMaterialItem( Item oItem )
	{
		mMaterialItem = oItem;

		UpdateItemUpgradeItem();
	}

	/// <summary>
	/// Fills the upgrade panel: the target, the enhance it will reach with the chosen materials
	/// and the stats then, or the combine/evolve material.
	/// </summary>
	public void UpdateItemUpgradeItem()
	{
		GameObject oTargetItemGObj = mItemUpgradeGObj.transform.FindChild( "TargetItem" ).gameObject;
		GameManager.Instance.SetItemIcon( oTargetItemGObj, mItem, GameManager.SetItemIconEnableType.Enable );

		UILabel oNameLabel = mItemUpgradeGObj.transform.FindChild( "NameLabel" ).GetComponent<UILabel>();
		oNameLabel.text = LM.GetDic( mItem.mItemData.mName );

		GameObject oEnhanceGObj = mItemUpgradeGObj.transform.FindChild( "Enhance" ).gameObject;
		GameObject oMaterialItemGObj = mItemUpgradeGObj.transform.FindChild( "MaterialItem" ).gameObject;

		if ( meUIType == MainRootUI.UIType.HeroManageEnhance )
		{
			oEnhanceGObj.SetActive( true );
			oMaterialItemGObj.SetActive( false );

			int iEnhance = GetEnhanceValue();

			// 예) 강화 40% -> 70%
			UILabel oLabel = oEnhanceGObj.transform.FindChild( "EnhanceLabel" ).GetComponent<UILabel>();
			oLabel.text = LM.GetDic( "강화" ) + " " + Mathf.FloorToInt( mItem.GetEnhanceProgress( 0 ) * 100 ) + "% -> " + 
						  Mathf.FloorToInt( mItem.GetEnhanceProgress( iEnhance ) * 100 ) + "%";

			oLabel = oEnhanceGObj.transform.FindChild( "CountLabel" ).GetComponent<UILabel>();
			oLabel.text = mEnhanceItemList.Count + "/" + MAX_ENHANCE_COUNT;

			// 강화 후 능력치 ( 0 인 능력치는 표시하지 않는다 )
			string Str = string.Empty;
			if ( mItem.GetATK() > 0 )
			{
				Str += "[ffff00]" + LM.GetDic( "공격력" ) + "[-]  " + mItem.GetATK() + " -> " + mItem.GetATK( iEnhance ) + "\n";
			}
			if ( mItem.GetDEF() > 0 )
			{
				Str += "[ffff00]" + LM.GetDic( "방어력" ) + "[-]  " + mItem.GetDEF() + " -> " + mItem.GetDEF( iEnhance ) + "\n";
			}
			if ( mItem.GetHP() > 0 )
			{
				Str += "[ffff00]" + LM.GetDic( "생명력" ) + "[-]  " + mItem.GetHP() + " -> " + mItem.GetHP( iEnhance ) + "\n";
			}
			oEnhanceGObj.transform.FindChild( "StatusLabel" ).GetComponent<UILabel>().text = Str;
		}
		else
		{
			oEnhanceGObj.SetActive( false );
			oMaterialItemGObj.SetActive( true );

			GameManager.Instance.SetItemIcon( oMaterialItemGObj, mMaterialItem, GameManager.SetItemIconEnableType.Enable );
		}
	}

	////////////////////////////////////////////////////////////////
	/// 히어로 정보 / 장착 아이템
	////////////////////////////////////////////////////////////////

	public void UpdateHeroInfo()
	{
		Hero oHero = GameManager.Instance.mUIHero;
		Transform oHeroInfo = transform.FindChild( "HeroInfo" );

		oHeroInfo.FindChild( "NameLabel" ).GetComponent<UILabel>().text = oHero.mHeroData.mName;
		oHeroInfo.FindChild( "LevelLabel" ).GetComponent<UILabel>().text = "Lv." + oHero.miLevel;
		oHeroInfo.FindChild( "ATKLabel" ).GetComponent<UILabel>().text = LM.GetDic( "공격력" ) + " " + oHero.miATK;
		oHeroInfo.FindChild( "DEFLabel" ).GetComponent<UILabel>().text = LM.GetDic( "방어력" ) + " " + oHero.miDEF;
		oHeroInfo.FindChild( "HPLabel" ).GetComponent<UILabel>().text = LM.GetDic( "생명력" ) + " " + oHero.miMaxHP;
		oHeroInfo.FindChild( "CriticalLabel" ).GetComponent<UILabel>().text = LM.GetDic( "치명타" ) + " " + oHero.miCritical;
		oHeroInfo.FindChild( "CDamageLabel" ).GetComponent<UILabel>().text = LM.GetDic( "치명타 데미지" ) + " " + oHero.miCDamage;
	}

	// 장착 슬롯 6개 ( 무기 3, 갑옷, 목걸이, 반지 ). 누르면 장착 아이템 팝업
	// The stats shown change with the equipment, so they are shown again too (the equip button
	// calls only this).
	public void UpdateEquipItemList()
	{
		Hero oHero = GameManager.Instance.mUIHero;
		for ( int i = 0; i < oHero.mEquipItemList.Length; i++ )
		{
			ItemCellData oCellData = new ItemCellData();
			oCellData.Index = i;
			oCellData.mItem = oHero.mEquipItemList[i];
			oCellData.mItemPopupType = ItemPopupType.EquipHero;
			oCellData.meBackUIType = MainRootUI.UIType.HeroManage;
			oCellData.meItemType = (oCellData.mItem != null) ? oCellData.mItem.mItemData.meItemType : ItemType.None;

			Transform oSlot = transform.FindChild( string.Format( "EquipItemList/Item{0:00}", i + 1 ) );
			oSlot.GetComponent<ItemUI>().UpdateData( oCellData );
		}

		UpdateHeroInfo();
	}

	////////////////////////////////////////////////////////////////
	/// 인벤토리 그리드
	////////////////////////////////////////////////////////////////

	/// <summary>
	/// Lists the inventory for the present mode: the equip tab's type, the enhance materials, or
	/// the combine/evolve materials of mItem's grade.
	/// </summary>
	public void UpdateInventoryItemList()
	{
		ClearAllInventoryItemList();

		if ( meUIType == MainRootUI.UIType.HeroManage )
		{
			AddInventoryItem( meEquipTabItemType, 0, true, ItemPopupType.EquipInventory );
		}
		else if ( meUIType == MainRootUI.UIType.HeroManageEnhance )
		{
			AddInventoryItem( ItemType.None, 0, false, ItemPopupType.Enhance );
		}
		else if ( meUIType == MainRootUI.UIType.HeroManageCombine )
		{
			AddInventoryItem( ItemType.None, mItem.miGrade, false, ItemPopupType.Combine );
		}
		else if ( meUIType == MainRootUI.UIType.HeroManageEvolve )
		{
			AddInventoryItem( ItemType.EvolveStone, mItem.miGrade, false, ItemPopupType.Evolve );
		}

		UpdateReuseGridCellData();
	}

	public void ClearAllInventoryItemList()
	{
		mInventoryCellDataList.Clear();
	}

	/// <summary>
	/// Adds a cell for each inventory item that passes: eItemType (ItemType.None: any equipment
	/// but evolve stones), iGrade (0: any grade), and with bEquipableOnly only what the hero can
	/// wear. In the upgrade modes mItem itself is left out.
	/// </summary>
	public void AddInventoryItem( ItemType eItemType, int iGrade, bool bEquipableOnly, ItemPopupType eItemPopupType )
	{
		foreach ( Item oItem in GameManager.Instance.mInvenItemList )
		{
			ItemType eType = oItem.mItemData.meItemType;

			if ( eItemType == ItemType.None )
			{
				if ( !oItem.IsEquipItem() || eType == ItemType.EvolveStone )
					continue;
			}
			else if ( eType != eItemType )
			{
				continue;
			}

			if ( iGrade > 0 && oItem.miGrade != iGrade )
				continue;

			ItemType eCellItemType = SetEquipableItem( oItem );
			if ( bEquipableOnly && !oItem.mbEquipable )
				continue;

			if ( eItemPopupType == ItemPopupType.Enhance || eItemPopupType == ItemPopupType.Combine || eItemPopupType == ItemPopupType.Evolve )
			{
				if ( oItem == mItem )
					continue;
			}

			ItemCellData oCellData = new ItemCellData();
			oCellData.mItem = oItem;
			oCellData.mItemPopupType = eItemPopupType;
			oCellData.meBackUIType = MainRootUI.UIType.HeroManage;
			oCellData.meItemType = eCellItemType;
			// 강화 재료로 고른 아이템, 합성/진화 재료로 고른 아이템은 선택 표시
			oCellData.mbSelect = mEnhanceItemList.Contains( oItem ) || (mMaterialItem != null && oItem == mMaterialItem);
			mInventoryCellDataList.Add( oCellData );
		}
	}

	/// <summary>
	/// Sets Item.mbEquipable for the UI hero (only weapons of another kind than the hero's are not)
	/// and returns the type its cell shows: RestEqipment marks "착용 불가".
	/// </summary>
	public static ItemType SetEquipableItem( Item oItem )
	{
		ItemType eType = oItem.mItemData.meItemType;

		oItem.mbEquipable = true;
		if ( eType >= ItemType.OneHandSword && eType <= ItemType.Rifle )
		{
			if ( GameManager.Instance.mUIHero.GetEquipItemIndex( eType ) == 0 )
			{
				oItem.mbEquipable = false;
				return ItemType.RestEqipment;
			}
		}

		return eType;
	}

	/// <summary>
	/// Binds one Item cell (prefab "UI/Prefab/Item") to each cell data, as the reuse grid does;
	/// cells left over are hidden for later use.
	/// </summary>
	public void UpdateReuseGridCellData()
	{
		for ( int i = 0; i < mInventoryCellDataList.Count; i++ )
		{
			GameObject oItemGObj;
			if ( i < mInventoryGridGObj.transform.childCount )
			{
				oItemGObj = mInventoryGridGObj.transform.GetChild( i ).gameObject;
			}
			else
			{
				oItemGObj = (GameObject)Instantiate( mItemPrefab );
				oItemGObj.transform.parent = mInventoryGridGObj.transform;
				oItemGObj.transform.localScale = Vector3.one;
			}
			oItemGObj.SetActive( true );

			mInventoryCellDataList[i].Index = i;
			oItemGObj.GetComponent<ItemUI>().UpdateData( mInventoryCellDataList[i] );
		}

		for ( int i = mInventoryCellDataList.Count; i < mInventoryGridGObj.transform.childCount; i++ )
		{
			mInventoryGridGObj.transform.GetChild( i ).gameObject.SetActive( false );
		}

		mInventoryGridGObj.GetComponent<UIGrid>().Reposition();
		mInventoryScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();
	}

	// 합성/진화 재료는 하나만 고르므로 모든 선택을 지운다
	public void UnselectAllInventoryItemList()
	{
		foreach ( ItemCellData oCellData in mInventoryCellDataList )
		{
			oCellData.mbSelect = false;
		}

		for ( int i = 0; i < mInventoryCellDataList.Count; i++ )
		{
			mInventoryGridGObj.transform.GetChild( i ).FindChild( "Select" ).gameObject.SetActive( false );
		}

		mMaterialItem = null;
	}

	// 그리드에서 아이템 코드의 셀 ( 튜토리얼이 가리킨다 ), 없으면 null
	public GameObject GetItemGridItemGObj( uint iCode )
	{
		for ( int i = 0; i < mInventoryCellDataList.Count; i++ )
		{
			if ( mInventoryCellDataList[i].mItem.miCode == iCode )
			{
				return mInventoryGridGObj.transform.GetChild( i ).gameObject;
			}
		}

		return null;
	}

	////////////////////////////////////////////////////////////////
	/// 스킬
	////////////////////////////////////////////////////////////////

	/// <summary>
	/// One SkillItem cell per skill of the hero: icon, name, level, and the level-up button with
	/// its price while the skill is open and below the last level of SkillTable.miPriceList.
	/// </summary>
	public void UpdateSkillList()
	{
		HeroData oHeroData = GameManager.Instance.mUIHero.mHeroData;

		for ( int i = 0; i < oHeroData.miaSkillCode.Length; i++ )
		{
			GameObject oSkillItemGObj;
			if ( i < mSkillGridGObj.transform.childCount )
			{
				oSkillItemGObj = mSkillGridGObj.transform.GetChild( i ).gameObject;
			}
			else
			{
				oSkillItemGObj = (GameObject)Instantiate( mSkillItemPrefab );
				oSkillItemGObj.transform.parent = mSkillGridGObj.transform;
				oSkillItemGObj.transform.localScale = Vector3.one;
			}

			SkillData oSkillData = GameManager.Instance.mSkillTable.Get( oHeroData.miaSkillCode[i] );
			if ( oSkillData == null )
			{
				oSkillItemGObj.SetActive( false );
				continue;
			}
			oSkillItemGObj.SetActive( true );

			SkillItemUI oSkillItemUI = oSkillItemGObj.GetComponent<SkillItemUI>();
			oSkillItemUI.mHeroManageUI = this;
			oSkillItemUI.miIndex = i;

			int iLevel = oHeroData.miaSkillLevel[i];
			bool bOpen = IsOpenSkill( oSkillData );

			oSkillItemGObj.transform.FindChild( "Icon" ).GetComponent<UISprite>().spriteName = oSkillData.mIcon;
			oSkillItemGObj.transform.FindChild( "NameLabel" ).GetComponent<UILabel>().text = oSkillData.mName;
			oSkillItemGObj.transform.FindChild( "LevelLabel" ).GetComponent<UILabel>().text = "Lv." + iLevel;
			oSkillItemGObj.transform.FindChild( "LockSprite" ).gameObject.SetActive( !bOpen );
			oSkillItemGObj.transform.FindChild( "Select" ).gameObject.SetActive( i == miCurSkillIndex );

			GameObject oSkillUpButtonGObj = oSkillItemGObj.transform.FindChild( "SkillUpButton" ).gameObject;
			int iPrice = GetSkillLevelUpPrice( iLevel );
			oSkillUpButtonGObj.SetActive( bOpen && iPrice >= 0 );
			if ( iPrice >= 0 )
			{
				oSkillUpButtonGObj.transform.FindChild( "PriceLabel" ).GetComponent<UILabel>().text = "G" + iPrice;
			}
		}

		mSkillGridGObj.GetComponent<UIGrid>().Reposition();
	}

	// 튜토리얼이 가리키는 스킬 셀
	public GameObject GetSkillGridSkillItemGObj( int iIndex )
	{
		return mSkillGridGObj.transform.GetChild( iIndex ).gameObject;
	}

	public void ShowSkillInfo( int iIndex )
	{
		miCurSkillIndex = iIndex;

		HeroData oHeroData = GameManager.Instance.mUIHero.mHeroData;
		SkillData oSkillData = GameManager.Instance.mSkillTable.Get( oHeroData.miaSkillCode[iIndex] );

		for ( int i = 0; i < mSkillGridGObj.transform.childCount; i++ )
		{
			mSkillGridGObj.transform.GetChild( i ).FindChild( "Select" ).gameObject.SetActive( i == iIndex );
		}

		GameObject oSkillInfoGObj = mSkillScrollViewGObj.transform.parent.FindChild( "SkillInfo" ).gameObject;
		if ( oSkillData == null )
		{
			oSkillInfoGObj.SetActive( false );
			return;
		}
		oSkillInfoGObj.SetActive( true );

		oSkillInfoGObj.transform.FindChild( "Icon" ).GetComponent<UISprite>().spriteName = oSkillData.mIcon;
		oSkillInfoGObj.transform.FindChild( "NameLabel" ).GetComponent<UILabel>().text = oSkillData.mName;
		oSkillInfoGObj.transform.FindChild( "LevelLabel" ).GetComponent<UILabel>().text = "Lv." + oHeroData.miaSkillLevel[iIndex];
		oSkillInfoGObj.transform.FindChild( "InfoLabel" ).GetComponent<UILabel>().text = oSkillData.mInfo;

		// 열리지 않은 스킬은 열리는 히어로 레벨을 보여준다
		UILabel oOpenLabel = oSkillInfoGObj.transform.FindChild( "OpenLabel" ).GetComponent<UILabel>();
		if ( IsOpenSkill( oSkillData ) )
		{
			oOpenLabel.text = string.Empty;
		}
		else
		{
			oOpenLabel.text = "Lv." + oSkillData.miOpenLv + " " + LM.GetDic( "오픈" );
		}
	}

	/// <summary>
	/// Pays the gold of the next level (SkillTable.miPriceList[level]) and sends the level up; the
	/// level rises when the reply comes.
	/// </summary>
	public void SkillLevelUp( int iIndex )
	{
		Hero oHero = GameManager.Instance.mUIHero;
		if ( !oHero.mHeroData.mbOpen )
		{
			GameManager.Instance.ShowMsgPopup( MsgPopupType.OK, LM.HEROMANAGE_OPEN_HERO_FIRST );
			return;
		}

		SkillData oSkillData = GameManager.Instance.mSkillTable.Get( oHero.mHeroData.miaSkillCode[iIndex] );
		int iPrice = GetSkillLevelUpPrice( oHero.mHeroData.miaSkillLevel[iIndex] );
		if ( oSkillData == null || !IsOpenSkill( oSkillData ) || iPrice < 0 )
		{
			return;
		}

		if ( GameManager.Instance.UseGold( iPrice ) == false )
		{
			//골드 부족을 알리는 팝업을 출력한다
			GameManager.Instance.ShowMsgPopup( MsgPopupType.OKCancel, LM.INSUFFICIENCY_GOLD, GameManager.Instance.BuyGoldCallback );
			return;
		}

		miCurSkillIndex = iIndex;
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_SKILL_LEVELUP, new SendSkillLevelUp( oHero.mHeroData.mlHeroIndex, (byte)iIndex ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_SKILL_LEVELUP, EndSkillLevelUp );
	}

	public void EndSkillLevelUp()
	{
		Hero oHero = GameManager.Instance.mUIHero;
		oHero.mHeroData.miaSkillLevel[miCurSkillIndex]++;
		oHero.CalcStatus();

		UpdateHeroInfo();
		UpdateSkillList();
		ShowSkillInfo( miCurSkillIndex );
	}

	// 히어로 레벨이 스킬의 오픈 레벨에 닿았는가
	bool IsOpenSkill( SkillData oSkillData )
	{
		return GameManager.Instance.mUIHero.miLevel >= oSkillData.miOpenLv;
	}

	// 다음 레벨의 가격, 마지막 레벨이면 -1
	int GetSkillLevelUpPrice( int iLevel )
	{
		int[] iaPriceList = GameManager.Instance.mSkillTable.miPriceList;
		if ( iaPriceList == null || iLevel >= iaPriceList.Length )
		{
			return -1;
		}

		return iaPriceList[iLevel];
	}

	void Awake()
	{
		mItemPrefab = Resources.Load<GameObject>( "UI/Prefab/Item" );
		mSkillItemPrefab = Resources.Load<GameObject>( "UI/Prefab/SkillItem" );

		mInventoryScrollViewGObj = transform.FindChild( "Inventory/ScrollView" ).gameObject;
		mInventoryGridGObj = mInventoryScrollViewGObj.transform.FindChild( "Grid" ).gameObject;
		mSkillScrollViewGObj = transform.FindChild( "Skill/ScrollView" ).gameObject;
		mSkillGridGObj = mSkillScrollViewGObj.transform.FindChild( "Grid" ).gameObject;
		mItemUpgradeGObj = transform.FindChild( "ItemUpgrade" ).gameObject;
	}

	// Update is called once per frame
	void Update ()
	{
		// 뒤로가기 버튼 처리
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickBackButton();
		}
	}
}
