using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Feeds exp potions to heroes (ItemPopupUI's Use on an item with option 301). The three potion
/// kinds are rows of UseExpPotionItemUI, the open heroes rows of UseExpPotionHeroItemUI. A tap
/// (or a held button) on a hero's row uses one of the chosen potion on that hero; this is only
/// kept in the hero's HeroExpPostionUseData until the popup is closed. Closing takes the
/// potions from the inventory, adds the exp and sends one PT_G_TCP_ITEM_USE per fed hero.
/// </summary>
public class UseExpPotionPopupUI : MonoBehaviour
{
	public delegate void CloseUpdateCallback();
	private CloseUpdateCallback mCloseUpdateCallback = null;

	// 물약 종류, HeroExpPostionUseData.maUseItemCount 의 순서
	private uint[] miaExpPotionCode = new uint[3];
	private int miCurItemIndex = 0;

	private List<HeroExpPostionUseData> mHeroExpPostionUseDataList = new List<HeroExpPostionUseData>();
	private List<GameObject> mHeroItemGObjList = new List<GameObject>();

	void Awake()
	{
		miaExpPotionCode[0] = ITEMCODE.EXPPOTION_NORMAL;
		miaExpPotionCode[1] = ITEMCODE.EXPPOTION_LARGE;
		miaExpPotionCode[2] = ITEMCODE.EXPELIXIR_NORMAL;

		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "경험치 물약" );

		oLabel = transform.FindChild( "CloseButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "확인" );
	}

	void Update()
	{
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickCloseButton();
		}
	}

	public void Show( Item oStartExpPotionItem, CloseUpdateCallback deCloseUpdateCallback )
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		mCloseUpdateCallback = deCloseUpdateCallback;

		// 물약 목록 : ItemList/Item01 - Item03
		for ( int i = 0; i < miaExpPotionCode.Length; i++ )
		{
			UseExpPotionItemUI oItemUI = transform.FindChild( "ItemList/Item0" + (i + 1) ).GetComponent<UseExpPotionItemUI>();
			oItemUI.mUseExpPotionPopupUI = this;
			oItemUI.miIndex = i;

			// The potion the popup was opened with is chosen first.
			if ( miaExpPotionCode[i] == oStartExpPotionItem.miCode )
			{
				miCurItemIndex = i;
			}
		}

		// 영웅 목록 : the open heroes, in hero table order
		GameObject HeroItemPrefab = Resources.Load<GameObject>( "UI/Prefab/UseExpPotionHeroItem" );
		GameObject ScrollViewGObj = transform.FindChild( "HeroList/ScrollView" ).gameObject;
		GameObject GridGObj = ScrollViewGObj.transform.FindChild( "Grid" ).gameObject;
		for ( int i = 0; i < GameManager.Instance.mHeroTable.miCount; i++ )
		{
			HeroData oHeroData = GameManager.Instance.mHeroTable.GetByIndex( i );
			if ( oHeroData.mbOpen != true )
			{
				continue;
			}

			HeroExpPostionUseData oUseData = new HeroExpPostionUseData();
			oUseData.mHeroData = oHeroData;
			oUseData.miStoredExp = 0;
			oUseData.Reset();

			GameObject HeroItemGObj = (GameObject)Instantiate( HeroItemPrefab );
			HeroItemGObj.transform.parent = GridGObj.transform;
			HeroItemGObj.transform.localPosition = Vector3.zero;
			HeroItemGObj.transform.localScale = Vector3.one;

			UseExpPotionHeroItemUI oHeroItemUI = HeroItemGObj.GetComponent<UseExpPotionHeroItemUI>();
			oHeroItemUI.mUseExpPotionPopupUI = this;
			oHeroItemUI.miIndex = mHeroExpPostionUseDataList.Count;
			oHeroItemUI.miHeroIndex = i;

			mHeroExpPostionUseDataList.Add( oUseData );
			mHeroItemGObjList.Add( HeroItemGObj );
			UpdateHeroItem( mHeroExpPostionUseDataList.Count - 1 );
		}
		GridGObj.GetComponent<UIGrid>().Reposition();
		ScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();

		SelectItem( miCurItemIndex );
	}

	/// <summary>
	/// Chooses the potion kind that the hero rows use.
	/// </summary>
	public void SelectItem( int iIndex )
	{
		miCurItemIndex = iIndex;
		UpdateItemList();
	}

	/// <summary>
	/// Uses one of the chosen potion on the hero of row iIndex (hero table index iHeroIndex), if
	/// one is left. The potion's exp is its item option 2.
	/// </summary>
	public void HeroExpUp( int iIndex, int iHeroIndex )
	{
		if ( GetRemainItemCount( miCurItemIndex ) <= 0 )
		{
			return;
		}

		ItemData oItemData = GameManager.Instance.mItemTable.Get( miaExpPotionCode[miCurItemIndex] );
		HeroExpPostionUseData oUseData = mHeroExpPostionUseDataList[iIndex];
		oUseData.maUseItemCount[miCurItemIndex]++;
		oUseData.miStoredExp += (int)oItemData.miOption2;

		UpdateHeroItem( iIndex );
		UpdateItemList();
	}

	/// <summary>
	/// Applies what was used. As in GameManager.SendMissionValue, one request is waited for by
	/// itself and several by a LIVE queued after them; the callback runs when the wait ends.
	/// </summary>
	public void ClickCloseButton()
	{
		int iSendCount = 0;
		foreach ( HeroExpPostionUseData oUseData in mHeroExpPostionUseDataList )
		{
			if ( oUseData.miStoredExp == 0 )
			{
				continue;
			}

			SendItemUse oSendItemUse = new SendItemUse( oUseData.mHeroData.mlHeroIndex );
			for ( int i = 0; i < miaExpPotionCode.Length; i++ )
			{
				oSendItemUse.miaItemCodeArray[i] = miaExpPotionCode[i];
				oSendItemUse.msaItemCountArray[i] = (ushort)oUseData.maUseItemCount[i];
				if ( oUseData.maUseItemCount[i] > 0 )
				{
					GameManager.Instance.UseItem( miaExpPotionCode[i], oUseData.maUseItemCount[i] );
				}
			}
			oUseData.mHeroData.miExp += oUseData.miStoredExp;

			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ITEM_USE, oSendItemUse );
			iSendCount++;
		}

		GameManager.Instance.HideUseExpPotionPopup();

		if ( iSendCount == 0 )
		{
			EndUseItem();
		}
		else if ( iSendCount == 1 )
		{
			GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_ITEM_USE, EndUseItem );
		}
		else
		{
			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LIVE, null );
			GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LIVE, EndUseItem );
		}
	}

	private void EndUseItem()
	{
		if ( mCloseUpdateCallback != null )
		{
			mCloseUpdateCallback();
		}
	}

	/// <summary>
	/// What the inventory holds of potion iIndex less what the rows have used so far.
	/// </summary>
	private int GetRemainItemCount( int iIndex )
	{
		int iCount = GameManager.Instance.GetUseItemTotalCount( miaExpPotionCode[iIndex] );
		foreach ( HeroExpPostionUseData oUseData in mHeroExpPostionUseDataList )
		{
			iCount -= oUseData.maUseItemCount[iIndex];
		}

		return iCount;
	}

	private void UpdateItemList()
	{
		for ( int i = 0; i < miaExpPotionCode.Length; i++ )
		{
			Transform ItemTransform = transform.FindChild( "ItemList/Item0" + (i + 1) );
			int iRemainCount = GetRemainItemCount( i );

			Item oItem = new Item();
			oItem.SetItemData( miaExpPotionCode[i], iRemainCount );

			GameObject IconGObj = ItemTransform.FindChild( "Item" ).gameObject;
			if ( iRemainCount > 0 )
			{
				GameManager.Instance.SetItemIcon( IconGObj, oItem, GameManager.SetItemIconEnableType.Enable );
			}
			else
			{
				GameManager.Instance.SetItemIcon( IconGObj, oItem, GameManager.SetItemIconEnableType.Disable );
			}

			UILabel oLabel = IconGObj.transform.FindChild( "StatusLabel" ).GetComponent<UILabel>();
			oLabel.text = "[ffff00]" + iRemainCount + "[-]";

			oLabel = ItemTransform.FindChild( "NameLabel" ).GetComponent<UILabel>();
			oLabel.text = LM.GetDic( oItem.mItemData.mName );

			ItemTransform.FindChild( "Select" ).gameObject.SetActive( i == miCurItemIndex );
		}
	}

	/// <summary>
	/// The hero's level and exp gauge as they will be with the exp kept so far.
	/// </summary>
	private void UpdateHeroItem( int iIndex )
	{
		HeroExpPostionUseData oUseData = mHeroExpPostionUseDataList[iIndex];
		Transform HeroItemTransform = mHeroItemGObjList[iIndex].transform;
		int iExp = oUseData.mHeroData.miExp + oUseData.miStoredExp;

		UITexture oIcon = HeroItemTransform.FindChild( "Icon" ).GetComponent<UITexture>();
		oIcon.mainTexture = Resources.Load<Texture>( "UI/Static Sprite/Unit_Photo/" + oUseData.mHeroData.mPrefabName );

		UILabel oLabel = HeroItemTransform.FindChild( "NameLabel" ).GetComponent<UILabel>();
		oLabel.text = oUseData.mHeroData.mName;

		oLabel = HeroItemTransform.FindChild( "LevelLabel" ).GetComponent<UILabel>();
		oLabel.text = "Lv." + GameManager.Instance.mExpTable.GetHeroLevel( iExp );

		UIProgressBar oExpGauge = HeroItemTransform.FindChild( "ExpGauge" ).GetComponent<UIProgressBar>();
		oExpGauge.value = GameManager.Instance.mExpTable.GetHeroExpGauge( iExp );
		oLabel = HeroItemTransform.FindChild( "ExpGauge/Thumb/Label" ).GetComponent<UILabel>();
		oLabel.text = Mathf.FloorToInt( oExpGauge.value * 100.0f ) + "%";

		oLabel = HeroItemTransform.FindChild( "AddExpLabel" ).GetComponent<UILabel>();
		if ( oUseData.miStoredExp > 0 )
		{
			oLabel.text = "+" + oUseData.miStoredExp;
		}
		else
		{
			oLabel.text = string.Empty;
		}
	}
}
