using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inventory screen: a grid of miInventoryMaxCount slots, the items first, then empty slots. In
/// sell mode a tap picks items for selling, and the sell button sells them for their price.
/// </summary>
public class InventoryUI : MonoBehaviour
{
	public enum AddSellItemResult
	{
		AlreadyAddItem,
		MaxSellCount,
		OK,
	}

	// 한번에 판매할수 있는 개수 ( SendItemSell 의 배열 크기 )
	public const int MAX_SELL_COUNT = 30;

	GameObject mItemPrefab;
	GameObject mScrollViewGObj;
	GameObject mGridGObj;
	GameObject mSellGObj;

	bool mbSellMode = false;
	List<ItemCellData> mItemCellDataList = new List<ItemCellData>();
	List<Item> mSellItemList = new List<Item>();

	public void Init()
	{
		SetLanguageUI();
		GameManager.TweenPlay( transform );

		mbSellMode = false;
		mSellItemList.Clear();

		UpdateCurInventoryItemList();
	}

	void SetLanguageUI()
	{
		UILabel oLabel = transform.FindChild( "Top/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "인벤토리" );

		oLabel = transform.FindChild( "SellModeButton/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "판매" );
		oLabel = mSellGObj.transform.FindChild( "SellButton/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "판매" );
		oLabel = mSellGObj.transform.FindChild( "CancelButton/Text" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "취소" );
	}

	////////////////////////////////////////////////////////////////
	/// 버튼처리
	////////////////////////////////////////////////////////////////

	public void ClickBackButton()
	{
		MainRootUI.HideAllShowUI( MainRootUI.UIType.Lobby );
	}

	public void ClickSellModeButton()
	{
		mbSellMode = true;
		mSellItemList.Clear();

		UpdateCurInventoryItemList();
	}

	public void ClickSellCancelButton()
	{
		mbSellMode = false;
		mSellItemList.Clear();

		UpdateCurInventoryItemList();
	}

	// 고른 아이템을 판매한다. 골드와 인벤토리는 응답이 오면 EndItemSell 에서 바뀐다
	public void ClickSellButton()
	{
		if ( mSellItemList.Count == 0 )
		{
			return;
		}

		SendItemSell oSendItemSell = new SendItemSell();
		for ( int i = 0; i < mSellItemList.Count; i++ )
		{
			oSendItemSell.miaItemCodeArray[i] = mSellItemList[i].miCode;
			oSendItemSell.msaItemCountArray[i] = (ushort)mSellItemList[i].miCount;
		}

		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ITEM_SELL, oSendItemSell );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_ITEM_SELL, EndItemSell );
	}

	/// <summary>
	/// The sell reply: each sold item gives its price times its count in gold and leaves the
	/// inventory.
	/// </summary>
	public void EndItemSell()
	{
		GameManager.Instance.AddGold( GetSellPrice() );

		foreach ( Item oItem in mSellItemList )
		{
			GameManager.Instance.ReleaseInventory( oItem );
		}

		mbSellMode = false;
		mSellItemList.Clear();

		UpdateCurInventoryItemList();
	}

	////////////////////////////////////////////////////////////////
	/// 판매 목록
	////////////////////////////////////////////////////////////////

	/// <summary>
	/// Rules: an item already picked is refused (the cell then takes it out), and so is any item
	/// past MAX_SELL_COUNT.
	/// </summary>
	public void AddSellItem( Item oItem, out AddSellItemResult eResult )
	{
		if ( mSellItemList.Contains( oItem ) )
		{
			eResult = AddSellItemResult.AlreadyAddItem;
			return;
		}

		if ( mSellItemList.Count >= MAX_SELL_COUNT )
		{
			eResult = AddSellItemResult.MaxSellCount;
			return;
		}

		mSellItemList.Add( oItem );
		eResult = AddSellItemResult.OK;

		UpdateSellInfo();
	}

	public void DeleteSellItem( Item oItem )
	{
		mSellItemList.Remove( oItem );

		UpdateSellInfo();
	}

	int GetSellPrice()
	{
		int iGold = 0;
		foreach ( Item oItem in mSellItemList )
		{
			iGold += oItem.mItemData.miPrice * oItem.miCount;
		}

		return iGold;
	}

	void UpdateSellInfo()
	{
		mSellGObj.SetActive( mbSellMode );
		transform.FindChild( "SellModeButton" ).gameObject.SetActive( !mbSellMode );

		UILabel oLabel = mSellGObj.transform.FindChild( "PriceLabel" ).GetComponent<UILabel>();
		oLabel.text = "G" + GetSellPrice();
		oLabel = mSellGObj.transform.FindChild( "CountLabel" ).GetComponent<UILabel>();
		oLabel.text = mSellItemList.Count + "/" + MAX_SELL_COUNT;
	}

	////////////////////////////////////////////////////////////////
	/// 인벤토리 그리드
	////////////////////////////////////////////////////////////////

	/// <summary>
	/// Rebuilds the grid for the present mode: an Item cell per inventory item (Inventory popup,
	/// or Sell in sell mode), then empty slots up to miInventoryMaxCount; the last
	/// DEF.EXTRA_INVENTORY_COUNT of them show disabled.
	/// </summary>
	public void UpdateCurInventoryItemList()
	{
		List<Item> oInvenItemList = GameManager.Instance.mInvenItemList;

		mItemCellDataList.Clear();
		int iSlotCount = Mathf.Max( GameManager.Instance.miInventoryMaxCount, oInvenItemList.Count );
		for ( int i = 0; i < iSlotCount; i++ )
		{
			ItemCellData oCellData = new ItemCellData();
			oCellData.Index = i;
			oCellData.mItemPopupType = mbSellMode ? ItemPopupType.Sell : ItemPopupType.Inventory;
			oCellData.meBackUIType = MainRootUI.UIType.Inventory;
			if ( i < oInvenItemList.Count )
			{
				oCellData.mItem = oInvenItemList[i];
				oCellData.meItemType = HeroManageUI.SetEquipableItem( oCellData.mItem );
				oCellData.mbSelect = mSellItemList.Contains( oCellData.mItem );
			}
			else
			{
				oCellData.meItemType = ItemType.None;
			}
			mItemCellDataList.Add( oCellData );
		}

		for ( int i = 0; i < mItemCellDataList.Count; i++ )
		{
			GameObject oItemGObj;
			if ( i < mGridGObj.transform.childCount )
			{
				oItemGObj = mGridGObj.transform.GetChild( i ).gameObject;
			}
			else
			{
				oItemGObj = (GameObject)Instantiate( mItemPrefab );
				oItemGObj.transform.parent = mGridGObj.transform;
				oItemGObj.transform.localScale = Vector3.one;
			}
			oItemGObj.SetActive( true );
			oItemGObj.GetComponent<ItemUI>().UpdateData( mItemCellDataList[i] );
		}

		for ( int i = mItemCellDataList.Count; i < mGridGObj.transform.childCount; i++ )
		{
			mGridGObj.transform.GetChild( i ).gameObject.SetActive( false );
		}

		mGridGObj.GetComponent<UIGrid>().Reposition();
		mScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();

		// 예) 12/20
		UILabel oLabel = transform.FindChild( "CountLabel" ).GetComponent<UILabel>();
		oLabel.text = oInvenItemList.Count + "/" + (GameManager.Instance.miInventoryMaxCount - DEF.EXTRA_INVENTORY_COUNT);

		UpdateSellInfo();
	}

	void Awake()
	{
		mItemPrefab = Resources.Load<GameObject>( "UI/Prefab/Item" );

		mScrollViewGObj = transform.FindChild( "ScrollView" ).gameObject;
		mGridGObj = mScrollViewGObj.transform.FindChild( "Grid" ).gameObject;
		mSellGObj = transform.FindChild( "Sell" ).gameObject;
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
