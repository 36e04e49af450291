/*
 * Drives the shop screen: a left-hand list of shops built from GameManager's shop table, and a
 * right-hand grid of the selected shop's goods filled by one of three refresh routines chosen from
 * the shop's type and code. Init either requests the item list from the server, whose reply runs
 * EndReceiveShopItemList, or redraws from tables already held; both paths call UpdateShopList and
 * then SetCurShopData. SetCurShopData sets mCurShopData, which later clicks, purchases and the
 * per-frame timers read. Purchases charge gold or cubic locally, then queue a packet and show a
 * waiting popup whose callback continues the flow; treasure boxes reply through
 * EndTreasureBoxOpen, which plays a coroutine animation of the box opening and the rewards flying
 * out. Update redraws the reload timers of one-time shops and re-requests the list once any
 * reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopUI : MonoBehaviour {
	/// <summary>
	/// miCurShopIndex takes its default of 0 from CubicShop; the refresh routines choose their
	/// layout from the ShopData type and the code constants below.
	/// </summary>
	public enum ShopType	//상점 종류
	{
		CubicShop = 0,
		GoldShop = 1,
		ItemShop = 2,	
        EquipmentShop = 3,

		TreasureChest = 4,
    }

    /// <summary>
    /// Prefabs loaded in Awake: ShopItem rows go into the shop list, ShopItem02 rows into the goods
    /// grid, and Item is the icon cloned for each treasure-box reward.
    /// </summary>
    GameObject mShopItemPrefab;
    GameObject mShopItem02Prefab;
    GameObject mItemPrefab;

    GameObject mShopListScrollViewGObj;		//좌측 상점들이 표시되는 스크룰뷰
    GameObject mShopListGridGObj;			//샵 리스트
    GameObject mRemoveAdLabelGObj;
    GameObject mItemListScrollViewGObj;		//우측 구매물품들이 표시되는 스크룰뷰
    GameObject mItemListGridGObj;			//아이템 리스트
    GameObject mTreasureBoxResultGObj;		//보물상자 결과

    /// <summary>
    /// The box last chosen in BuyShopItem; TreasureBoxOpenCoroutine reads its price fields to pick
    /// the closed and open box sprites, so it has to be set before the open reply is handled.
    /// </summary>
    TreasureBoxData mTreasureBoxData;
    AudioClip mOpenBoxAudioClip;			//보물상자 효과음
    AudioClip mItemMoveAudioClip;			//아이템 이동시 효과음

    /// <summary>
    /// Codes compared with ShopData.miCode to tell the cubic, gold and treasure-box shops apart;
    /// each picks its own refresh routine and label rules.
    /// </summary>
    static uint CUBICSHOP_CODE = 10000001;
    static uint GOLDSHOP_CODE = 10000002;
    static uint TREASUREBOXSHOP_CODE = 10000005;


    /// <summary>
    /// Shop currently shown, set only by SetCurShopData; reload, purchase and Update all read it,
    /// so SetCurShopData has to run before any of them.
    /// </summary>
    ShopData mCurShopData;

	/// <summary>
	/// Index into GameManager's shop table, kept across visits so Init and EndReceiveShopItemList
	/// reopen the same shop.
	/// </summary>
	public int miCurShopIndex = (int)ShopType.CubicShop;

	public void ClickBackButton()		//백버튼 클릭
	{
		// Also called from Update when the back key is pressed for this object.
		MainRootUI.HideAllShowUI (MainRootUI.UIType.Lobby);
	}

	/// <summary>
	/// Reply handler for the reload request: it doesn't redraw directly but asks for the full item
	/// list again, whose reply runs EndReceiveShopItemList to rebuild both panels.
	/// </summary>
	public void EndReceiveShopReload ()		//샵 새로고침 결과
	{
		NetworkInGame.AddSendPacket (PacketType.PT_G_TCP_SHOP_ITEM_LIST, null);
		GameManager.Instance.ShowWaitingPopup ("Waiting...", PacketType.PT_G_TCP_SHOP_ITEM_LIST, EndReceiveShopItemList);
	}

	/// <summary>
	/// Only one-time shops can be reloaded. Gold is checked first, so a shop with both a gold and a
	/// cubic reload price is charged gold only; if UseGold or UseCubic returns false a popup offers
	/// the matching purchase and nothing is sent. If both prices are zero bReload stays false and
	/// the click does nothing.
	/// </summary>
	public void ClickReloadButton ()		//샵 새로고침 버튼 클릭
	{
		//구매 가능한 샵인지 검사
		if(mCurShopData.meShopType == ShopData.Type.BuyOne )
		{
			bool bReload = false;

			//미리 가격을 검사해 보낼것인지 처리를 한다
			if(mCurShopData.miReloadGold > 0)
			{
				if(GameManager.Instance.UseGold (mCurShopData.miReloadGold) == true)
				{
					bReload = true;
				}
				else
				{
					//골드 부족을 알리는 팝업을 출력한다
					GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.INSUFFICIENCY_GOLD, GameManager.Instance.BuyGoldCallback);
				}
			}
			else if(mCurShopData.miReloadCubic > 0)
			{
				if(GameManager.Instance.UseCubic (mCurShopData.miReloadCubic) == true)
				{
					bReload = true;
				}
				else
				{
					//큐빅 부족을 알리는 팝업을 출력한다
					GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.INSUFFICIENCY_CUBIC, GameManager.Instance.BuyCubicCallback);
				}
			}

			//샵 리로드가 가능하면 리로드 신호를 보낸다
			if(bReload == true)
			{
				// The request carries the shop code; the waiting popup calls EndReceiveShopReload
				// when the reply of that packet type arrives.
				NetworkInGame.AddSendPacket (PacketType.PT_G_TCP_SHOP_RELOAD, new SendShopReload(mCurShopData.miCode));
				GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_SHOP_RELOAD, EndReceiveShopReload);
			}
		}
	}

	/// <summary>
	/// Turns on the Select child of the row at iIndex and turns it off on every other row; an index
	/// outside the list clears all highlights.
	/// </summary>
	public void SelectShop(int iIndex)				//상점목록에서 상점을 선택하였을 때 Select 표시
	{
		for (int i = 0; i < mShopListGridGObj.transform.childCount; i++)
		{
			Transform oTransform = mShopListGridGObj.transform.GetChild(i);
			if(i == iIndex)
				oTransform.transform.FindChild("Select").gameObject.SetActive (true);
			else
				oTransform.transform.FindChild("Select").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Fills the goods grid for the cubic or gold shop, whose rows sell currency rather than items,
	/// so ShopItem02UI.mItem is left null.
	/// </summary>
	void UpdateInfinityShop()					//무한 족보 상점 갱신
	{
		//레이드 던전 AD제거 라벨 비활성화
		if(mCurShopData.miCode == CUBICSHOP_CODE)
		{
			if(NetworkManager.Instance.mBServerNo == 0)
			{
				mRemoveAdLabelGObj.SetActive (false);
			}
			else if(GameManager.Instance.miBuyCubic > 0)
			{
				mRemoveAdLabelGObj.SetActive (false);
			}
			else
			{
				mRemoveAdLabelGObj.SetActive (true);
			}
		}
		else if(mCurShopData.miCode == GOLDSHOP_CODE)
		{
			mRemoveAdLabelGObj.SetActive (false);
        }

        //다음 갱신시간, 즉시 갱신 비활성화
        Transform oTransform = transform.FindChild ("ItemList/Top/RemainReloadTime");
		oTransform.gameObject.SetActive (false);
		oTransform = transform.FindChild ("ItemList/Top/ReloadButton");
		oTransform.gameObject.SetActive (false);

		// Relies on SetCurShopData having resized the grid to miItemCount children, since
		// GetChild(i) is used for every item.
		for (int i = 0; i < mCurShopData.miItemCount; i++)
		{
			//shop 정보
			GameObject oShopItem00GObj = mItemListGridGObj.transform.GetChild (i).gameObject;
			ShopItemData oShopItemData = GameManager.Instance.mShopItemTable.Get (mCurShopData.miaShopItemCode[i]);
			
			oShopItem00GObj.SetActive (true);
			
			//폰트 이름
			UILabel oLabel = oShopItem00GObj.transform.FindChild("NameSprite/Text").GetComponent<UILabel>();
			if(mCurShopData.miCode == CUBICSHOP_CODE)
			{
				oLabel.text = oShopItemData.miCubic + " " + LM.GetDic("큐빅");
			}
			else if(mCurShopData.miCode == GOLDSHOP_CODE)
			{
				// Gold offered scales with the user's level gold: with GetUserLevelGold() at 50
				// and miPriceCubic at 3 the row reads 50 * 3 * 10 = 1500 gold; BuyShopItem grants
				// the same amount.
				int iGold = GameManager.Instance.GetUserLevelGold () * (int)oShopItemData.miPriceCubic * 10;
				oLabel.text = iGold + " " + LM.GetDic("골드");
			}
			
			//물품 아이콘 표시
			GameObject oIconGObj = oShopItem00GObj.transform.FindChild("Item").gameObject;				//보물상자 표시를 위해 뒤쪽에 배치
			// Currency icons are drawn larger and without a frame.
			oIconGObj.transform.localScale = new Vector3 (1.7f, 1.7f, 1.7f);
			oIconGObj.transform.FindChild("Frame").gameObject.SetActive (false);
			GameObject oIconTextureGObj = oIconGObj.transform.FindChild("Icon").gameObject;
			// Textures are numbered from 1: row 0 loads ShopCubic001 or ShopGold001, row 1 the
			// ...002 texture, and so on.
			if(mCurShopData.miCode == CUBICSHOP_CODE)
			{
				oIconTextureGObj.GetComponent<UITexture>().mainTexture = Resources.Load ("UI/Static Sprite/Item/ShopCubic00" + (i + 1)) as Texture;
			}
			else if(mCurShopData.miCode == GOLDSHOP_CODE)
			{
				oIconTextureGObj.GetComponent<UITexture>().mainTexture = Resources.Load ("UI/Static Sprite/Item/ShopGold00" + (i + 1)) as Texture;
			}
			
			//아이템 설명 표시
			oIconGObj.transform.FindChild("Back").GetComponent<UITexture>().mainTexture = null;
			oIconGObj.transform.FindChild("StatusLabel").gameObject.SetActive(false);
			
			//품절 Sprite
			oShopItem00GObj.transform.FindChild ("SoldOutSprite").gameObject.SetActive(false);
			
			//세일
			GameObject oSaleGObj = oShopItem00GObj.transform.FindChild ("Sale").gameObject;
			
			//구매버튼 type, price
			UISprite oTypeSprite = oShopItem00GObj.transform.FindChild("BuyButton/Type").GetComponent<UISprite>();
			
			// Price type is picked in order gold, cubic, cash; only cash prices can show a sale
			// badge, whose text is mBGrade followed by a percent sign, so 20 shows 20%.
			if(oShopItemData.miPriceGold > 0)
			{
				oSaleGObj.SetActive (false);
				
				oTypeSprite.spriteName = "Img_Gold";
				oLabel = oShopItem00GObj.transform.FindChild("BuyButton/Price").GetComponent<UILabel>();
				oLabel.text = oShopItemData.miPriceGold.ToString();
			}
			else if(oShopItemData.miPriceCubic > 0)
			{
				oSaleGObj.SetActive (false);
				
				oTypeSprite.spriteName = "Img_Cubic";
				oLabel = oShopItem00GObj.transform.FindChild("BuyButton/Price").GetComponent<UILabel>();
				oLabel.text = oShopItemData.miPriceCubic.ToString();
			}
			else if(oShopItemData.miPriceCash > 0)
			{
				if(oShopItemData.mBGrade > 0)
				{
					oSaleGObj.SetActive (true);
					oLabel = oSaleGObj.transform.FindChild ("Text").GetComponent<UILabel> ();
					oLabel.text = oShopItemData.mBGrade + "%";
				}
				else
				{
					oSaleGObj.SetActive (false);
				}
				
				// Country code kr selects Img_Cash; every other country gets Img_Cash2.
				if(GameManager.Instance.mCountryStr == "kr")
				{
					oTypeSprite.spriteName = "Img_Cash";
				}
				else
				{
					oTypeSprite.spriteName = "Img_Cash2";
				}
				
				
				// The amount plus a currency suffix is passed to LM.GetDicByCountry, and its
				// result is shown as the price.
				string strPriceCash = oShopItemData.miPriceCash + "원";
				oLabel = oShopItem00GObj.transform.FindChild("BuyButton/Price").GetComponent<UILabel>();
				oLabel.text = LM.GetDicByCountry (strPriceCash);
			}
			
			//샵 아이템 컴포넌트 값 초기화
			ShopItem02UI oShopItem = oShopItem00GObj.GetComponent<ShopItem02UI>();
			oShopItem.mItem = null;
			oShopItem.mShopUI = this;
			oShopItem.miIndex = i;
		}
	}

	/// <summary>
	/// Fills the grid for a one-time shop: each slot holds a real item built from miaItemCode,
	/// shows a sold-out mark from mBaShopItemBuyable, and the header shows the reload countdown and
	/// price.
	/// </summary>
	void UpdateBuyOneShop()						//원타임 구매 상점 갱신
	{
		//레이드 던전 AD제거 라벨 비활성화
		if(GameManager.Instance.miBuyCubic > 0)
		{
			mRemoveAdLabelGObj.SetActive (false);
		}
		else
		{
			mRemoveAdLabelGObj.SetActive (false);
		}

		//다음 갱신시간, 즉시 갱신 표시
		Transform oTransform = transform.FindChild ("ItemList/Top/RemainReloadTime");
		oTransform.gameObject.SetActive (true);
		oTransform = transform.FindChild ("ItemList/Top/ReloadButton");
		oTransform.gameObject.SetActive (true);

		UILabel oLabel = transform.FindChild("ItemList/Top/RemainReloadTime/TimeText").GetComponent<UILabel>();
		// mfRemainReloadTime is truncated to whole seconds before SecToMinute; Update keeps
		// rewriting this label every frame.
		oLabel.text = GameManager.GetTimeString (GameManager.SecToMinute ((int)(mCurShopData.mfRemainReloadTime)));
		// oTransform still points at ReloadButton here, so this is the price label on that button:
		// G or C followed by the reload cost, with gold taking precedence; if both are zero the
		// old text stays.
		oLabel = oTransform.FindChild("GoldCubic").GetComponent<UILabel>();
		if(mCurShopData.miReloadGold > 0)
		{
			oLabel.text = "G" + mCurShopData.miReloadGold;
		}
		else if(mCurShopData.miReloadCubic > 0)
		{
			oLabel.text = "C" + mCurShopData.miReloadCubic;
		}

		for (int i = 0; i < mCurShopData.miItemCount; i++)
		{
			//shop 정보
			GameObject oShopItem02GObj = mItemListGridGObj.transform.GetChild (i).gameObject;
			ShopItemData oShopItemData = GameManager.Instance.mShopItemTable.Get (mCurShopData.miaShopItemCode[i]);

			oShopItem02GObj.SetActive (true);

			//폰트 이름
			Item oItem = new Item ();
			oItem.SetItemData (mCurShopData.miaItemCode[i], 1);
			oLabel = oShopItem02GObj.transform.FindChild("NameSprite/Text").GetComponent<UILabel>();
			oLabel.text = LM.GetDic (oItem.mItemData.mName);

			//물품 아이콘 표시
			GameObject oIconGObj = oShopItem02GObj.transform.FindChild("Item").gameObject;
			oIconGObj.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
			
			oIconGObj.transform.FindChild("Frame").gameObject.SetActive (true);
			GameManager.Instance.SetItemIcon (oIconGObj, oItem, GameManager.SetItemIconEnableType.Enable);

			//갯수 표시
			oLabel = oIconGObj.transform.FindChild("StatusLabel").GetComponent<UILabel>();
			oLabel.gameObject.SetActive(true);
			// Only bundles show a count: 5 renders as a yellow 5 using NGUI color tags, while 1
			// leaves the label empty.
			if(oShopItemData.miItemCount > 1)
			{
				oLabel.text = "[ffff00]" + oShopItemData.miItemCount + "[-]";
			}
			else
			{
				oLabel.text = string.Empty;
			}
			//구매가능여부
			if(mCurShopData.mBaShopItemBuyable[i] == 1)
			{
				oShopItem02GObj.transform.FindChild ("SoldOutSprite").gameObject.SetActive(false);
			}
			else
			{
				oShopItem02GObj.transform.FindChild ("SoldOutSprite").gameObject.SetActive(true);
			}

			//세일
			GameObject oSaleGObj = oShopItem02GObj.transform.FindChild ("Sale").gameObject;
			oSaleGObj.SetActive (false);

			//구매버튼 type, price
			UISprite oTypeSprite = oShopItem02GObj.transform.FindChild("BuyButton/Type").GetComponent<UISprite>();
			oLabel = oShopItem02GObj.transform.FindChild("BuyButton/Price").GetComponent<UILabel>();
			// Only gold or cubic prices are drawn here; with neither set, the row keeps the price
			// text and sprite it had.
			if(oShopItemData.miPriceGold > 0)
			{
				oTypeSprite.spriteName = "Img_Gold";
				oLabel.text = oShopItemData.miPriceGold.ToString();
			}
			else if(oShopItemData.miPriceCubic > 0)
			{
				oTypeSprite.spriteName = "Img_Cubic";
				oLabel.text = oShopItemData.miPriceCubic.ToString();
			}

			//샵 아이템 컴포넌트 값 초기화
			ShopItem02UI oShopItem = oShopItem02GObj.GetComponent<ShopItem02UI>();
			oShopItem.mItem = oItem;
			oShopItem.mShopUI = this;
			oShopItem.miIndex = i;
		}
	}

	/// <summary>
	/// Fills the grid from the treasure-box table rather than from mCurShopData, so slot i here is
	/// a table index that BuyShopItem uses to fetch the same box.
	/// </summary>
	void UpdateTreasureBoxShop()					//보물상자 상점 갱신
	{
		//레이드 던전 AD제거 라벨 비활성화
		mRemoveAdLabelGObj.SetActive (false);

		//갱신시간, 즉시 갱신 표시 : 보물 상자는 갱신이 없다.
		Transform oTransform = transform.FindChild ("ItemList/Top/RemainReloadTime");
		oTransform.gameObject.SetActive (false);
		oTransform = transform.FindChild ("ItemList/Top/ReloadButton");
		oTransform.gameObject.SetActive (false);

		// Rows whose box count is 0 are hidden and skipped.
		for (int i = 0; i < GameManager.Instance.mTreasureBoxTable.GetCount (); i++)
		{
			GameObject oShopItem01GObj = mItemListGridGObj.transform.GetChild (i).gameObject;
			TreasureBoxData oTreasureBoxData = GameManager.Instance.mTreasureBoxTable.Get (i);
	
			if(oTreasureBoxData.miCount == 0)
			{
				oShopItem01GObj.SetActive (false);
				continue;
			}
			
			oShopItem01GObj.SetActive (true);
			UILabel oLabel = oShopItem01GObj.transform.FindChild("NameSprite/Text").GetComponent<UILabel>();
			// If both prices are set the cubic name wins because the checks are not chained; a
			// count above 1 is appended, so a count of 10 adds " 10" to the name.
			if(oTreasureBoxData.miPriceGold > 0)
			{
				oLabel.text = LM.GetDic ("일반 상자");
			}
			if(oTreasureBoxData.miPriceCubic > 0)
			{
				oLabel.text = LM.GetDic ("고급 상자");
			}
			if(oTreasureBoxData.miCount > 1)
			{
				oLabel.text = oLabel.text + " " + oTreasureBoxData.miCount;
			}

			//물품 아이콘 표시
			GameObject oIconGObj = oShopItem01GObj.transform.FindChild("Item").gameObject;			//보물상자 표시를 위해 뒤쪽에 배치
			oIconGObj.transform.localScale = new Vector3 (1.7f, 1.7f, 1.7f);
			oIconGObj.transform.FindChild("Frame").gameObject.SetActive (false);
			GameObject oTreasureBoxGObj = oIconGObj.transform.FindChild("Icon").gameObject;
			// Icons follow the table index: box 0 loads ShopTreasureBox001.
			oTreasureBoxGObj.GetComponent<UITexture>().mainTexture = Resources.Load ("UI/Static Sprite/Item/ShopTreasureBox00" + (i + 1)) as Texture;
			
			//아이템 설명 표시
			oIconGObj.transform.FindChild("Back").GetComponent<UITexture>().mainTexture = null;
			oIconGObj.transform.FindChild("StatusLabel").gameObject.SetActive(false);

			
			//품절 Sprite
			oShopItem01GObj.transform.FindChild ("SoldOutSprite").gameObject.SetActive(false);
			
			//세일
			oShopItem01GObj.transform.FindChild ("Sale").gameObject.SetActive (false);
			
			//구매버튼 type, price
			UISprite oTypeSprite = oShopItem01GObj.transform.FindChild("BuyButton/Type").GetComponent<UISprite>();
			oLabel = oShopItem01GObj.transform.FindChild("BuyButton/Price").GetComponent<UILabel>();
			// Unlike the name above, the price prefers gold when both are set.
			if(oTreasureBoxData.miPriceGold > 0)
			{
				oTypeSprite.spriteName = "Img_Gold";
				oLabel.text = oTreasureBoxData.miPriceGold.ToString();
			}
			else if(oTreasureBoxData.miPriceCubic > 0)
			{
				oTypeSprite.spriteName = "Img_Cubic";
				oLabel.text = oTreasureBoxData.miPriceCubic.ToString();
			}
			
			//샵 아이템 컴포넌트 값 초기화
			ShopItem02UI oShopItem = oShopItem01GObj.GetComponent<ShopItem02UI>();
			oShopItem.mItem = null;
			oShopItem.mShopUI = this;
			oShopItem.miIndex = i;
		}
	}

	/// <summary>
	/// Highlights the shop in the list, loads its data and name, resizes the goods grid, dispatches
	/// to the refresh routine, then re-lays out the grid.
	/// </summary>
	public void SetCurShopData(int iIndex)							//보여줄 상점 번호 설정	index로 처리하였다
	{
		miCurShopIndex = iIndex;
		SelectShop (iIndex);
		
		mCurShopData = GameManager.Instance.mShopTable.GetByIndex (iIndex);
		
		//상점 이름 세팅
		UILabel oLabel = transform.FindChild("ItemList/Top/ShopName").GetComponent<UILabel>();
		oLabel.text = mCurShopData.mName;

		// Grid children are added or removed to match miItemCount: with 6 items and 8 rows iDelta
		// is -2 and the children at indexes 7 and 6 are destroyed; with 8 items and 6 rows two
		// ShopItem02 rows are added at scale 1.
		int iDelta = mCurShopData.miItemCount - mItemListGridGObj.transform.childCount;
		if(iDelta > 0)		//아이템이 부족하다
		{
			for(int i=0; i<iDelta; i++)
			{
				GameObject oShopItem02GObj = UnityEngine.Object.Instantiate (mShopItem02Prefab) as GameObject;
				oShopItem02GObj.transform.parent = mItemListGridGObj.transform;
				oShopItem02GObj.transform.localScale = Vector3.one;
			}
		}
		else if(iDelta < 0)
		{
			int iLimit = mItemListGridGObj.transform.childCount;
			for(int i=0; i<-iDelta ; i++)
			{
				UnityEngine.Object.DestroyObject(mItemListGridGObj.transform.GetChild (iLimit - i - 1).gameObject);
			}
		}
		
		//상점종류
		if(mCurShopData.meShopType == ShopData.Type.Infinity)	//무한 상점
		{
			if(mCurShopData.miCode == CUBICSHOP_CODE || mCurShopData.miCode == GOLDSHOP_CODE)
			{
				UpdateInfinityShop ();
			}
			else if(mCurShopData.miCode == TREASUREBOXSHOP_CODE)
			{
				UpdateTreasureBoxShop ();
			}
		}
		else if(mCurShopData.meShopType == ShopData.Type.BuyOne)	//원타임 구매 상점
		{
			UpdateBuyOneShop ();
		}
		
		//아이템 리스트 초기화
		mItemListGridGObj.GetComponent<UIGrid>().Reposition();
		mItemListScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();
	}

	public void ClickTresureBoxResultOKButton()		//보물상자 결과대화주자에서 OK버튼 클릭
	{
		mTreasureBoxResultGObj.SetActive (false);
	}

	/// <summary>
	/// Flies one reward icon from the box to EndPos in 10 steps of 0.03 s, rotating 36 degrees per
	/// step for one full turn, then squares it up. Each step adds one tenth of the distance: from
	/// (0,0,0) to (0,-50,0) it moves 5 units down per step.
	/// </summary>
	IEnumerator OpenTreasureBoxCoroutine(Vector3 StartPos, Vector3 EndPos, uint iItemCode)
	{
		GameObject ItemGObj = UnityEngine.Object.Instantiate (mItemPrefab) as GameObject;
		ItemGObj.transform.parent = transform.FindChild ("TreasureBoxResult/TreasureBoxItem");
		ItemGObj.transform.localPosition = StartPos;
		ItemGObj.transform.localRotation = Quaternion.identity;
		ItemGObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		Item oItem = new Item();
		oItem.SetItemData (iItemCode, 1);
		GameManager.Instance.SetItemIcon (ItemGObj, oItem, GameManager.SetItemIconEnableType.Enable);

		SoundManager.Instance.PlayEffectWave (mItemMoveAudioClip);

		//물품은 이동을 하면서 회전 한다
		Vector3 DPos = EndPos - StartPos;
		DPos = DPos / 10;
		for(int i=0; i<10; i++)
		{
			ItemGObj.transform.localPosition += DPos;
			ItemGObj.transform.Rotate (new Vector3 (0, 0, 36));
			yield return new WaitForSeconds (0.03f);
		}
		
		ItemGObj.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Clears old reward icons, shakes the closed box, swaps in the open sprite and light, launches
	/// one flight coroutine per reward in miaTreasureBoxItem, and only then shows the OK button.
	/// </summary>
	IEnumerator TreasureBoxOpenCoroutine()
	{
		mTreasureBoxResultGObj.SetActive (true);

		//초기화, 아이템 결과창 초기화, 상자는 초기화 되어있다
		GameObject TreasureBoxItemGObj = transform.FindChild ("TreasureBoxResult/TreasureBoxItem").gameObject;
		// Icons from an earlier opening are destroyed so rewards don't pile up between purchases.
		foreach(Transform oTransform in TreasureBoxItemGObj.transform)
		{
			UnityEngine.Object.DestroyObject (oTransform.gameObject);
		}

		SoundManager.Instance.PlayEffectWave (mOpenBoxAudioClip);

		//상자가 열리는 연출
		GameObject TreasureBoxGObj = transform.FindChild ("TreasureBoxResult/TreasureBox").gameObject;
		GameObject TreasureBoxLightGObj = TreasureBoxGObj.transform.FindChild ("Light").gameObject;
		TreasureBoxLightGObj.gameObject.SetActive (false);
		UISprite oUISprite = TreasureBoxGObj.GetComponent<UISprite> ();
		// Gold boxes use the Nor sprites and cubic boxes the Pre sprites, matched by the open
		// sprites set later.
		if(mTreasureBoxData.miPriceGold > 0)
		{
			oUISprite.spriteName = "Icon_Box_Nor01";
		}
		else if(mTreasureBoxData.miPriceCubic > 0)
		{
			oUISprite.spriteName = "Icon_Box_Pre01";
		}
        
		//한번 흔들리는 Frame
		float fShakeIntensity = 0.1f;
		float fShakeDecay = 0.01f;
		Vector3 OriginalPos = TreasureBoxGObj.transform.position;
		while (true)
		{
			if (fShakeIntensity > 0)
			{
				Vector2 ShakeVec = UnityEngine.Random.insideUnitCircle * fShakeIntensity;
				TreasureBoxGObj.transform.position = OriginalPos + new Vector3(ShakeVec.x, ShakeVec.y, 0);
				fShakeIntensity -= fShakeDecay;
			}
			else
			{
				//정위치
				TreasureBoxGObj.transform.position = OriginalPos;
				break;
			}
			yield return new WaitForSeconds (0.05f);
		}
		
		//상자 열리고 선물이 튀어나오기
		TreasureBoxLightGObj.gameObject.SetActive (true);
		if(mTreasureBoxData.miPriceGold > 0)
		{
			oUISprite.spriteName = "Icon_Box_Nor02";
		}
		else if(mTreasureBoxData.miPriceCubic > 0)
		{
			oUISprite.spriteName = "Icon_Box_Pre02";
		}

		//물품이 튀어나온다
		int iItemCount = GameManager.Instance.miaTreasureBoxItem.Length;
		if(iItemCount == 1)
		{
			uint iItemCode = GameManager.Instance.miaTreasureBoxItem[0];
			StartCoroutine (OpenTreasureBoxCoroutine(TreasureBoxGObj.transform.localPosition, new Vector3(0, -50, 0), iItemCode));
		}
		else
		{
			uint iItemCode = GameManager.Instance.miaTreasureBoxItem[0];
			StartCoroutine (OpenTreasureBoxCoroutine(TreasureBoxGObj.transform.localPosition, new Vector3(-450, -70, 0), iItemCode));
			
			yield return new WaitForSeconds (0.2f);
			int iX = 0;
			int iY = 0;
			
			for(int i=1;i<iItemCount;i++)
			{
				iItemCode = GameManager.Instance.miaTreasureBoxItem[i];
				StartCoroutine (OpenTreasureBoxCoroutine(TreasureBoxGObj.transform.localPosition, new Vector3((float)(-250 + iX * 180), (float)(20 - iY * 180), 0), iItemCode));
				
				iX++;
				if(iX == 5)
				{
					iY++;
					iX = 0;
				}
				yield return new WaitForSeconds (0.2f);
			}
		}
		
		// Shown once every launch has started; the last flights may still be moving.
		transform.FindChild ("TreasureBoxResult/OKButton").gameObject.SetActive (true);
	}

	/// <summary>
	/// Waiting-popup callback for the treasure-box open packet. The animation runs as a coroutine,
	/// so the inventory and mission updates below happen right away rather than after it.
	/// </summary>
	public void EndTreasureBoxOpen ()					//보물상자 오픈 결과
	{
		//OK버튼 잠시 감추기
		transform.FindChild ("TreasureBoxResult/OKButton").gameObject.SetActive (false);

		//상자 여는 연출
		StartCoroutine(TreasureBoxOpenCoroutine ());

		//아이템 생성
		for (int i = 0; i < GameManager.Instance.miaTreasureBoxItem.Length; i++)
		{
			uint iItemCode = GameManager.Instance.miaTreasureBoxItem[i];
			Item oItem = new Item ();
			oItem.SetItemData(iItemCode, 1);
			GameManager.Instance.AddInventory (oItem);
		}

		//미션 초기화
		GameManager.Instance.ResetMissionChangeValueFlag ();
		// The TREASUREBOX_OPEN mission grows by the number of rewards, so 3 rewards raise 12 to
		// 15, and is set with the GreatEqual mode before being sent.
		int iMissionValue = GameManager.Instance.GetMissionValue ("TREASUREBOX_OPEN") + GameManager.Instance.miaTreasureBoxItem.Length;
		GameManager.Instance.SetMissionValue ("TREASUREBOX_OPEN", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
		GameManager.Instance.SendMissionValue (null, null);
	}

	/// <summary>
	/// iIndex is a treasure-box table index in the box shop and a slot in mCurShopData elsewhere.
	/// </summary>
	public void BuyShopItem(int iIndex)			//상점아이템 구매시도
	{
		//보물상자 형태의 상점이다. 갱신 기능이 없다
		if(mCurShopData.miCode == TREASUREBOXSHOP_CODE)
		{
			mTreasureBoxData = GameManager.Instance.mTreasureBoxTable.Get (iIndex);

			//인벤토리 부족 검사 ( 값을 치르기 전에 )
			if(GameManager.Instance.IsInventoryFull () == true)
			{
				GameManager.Instance.ShowMsgPopup (MsgPopupType.OK, LM.SHOP_CANNOT_BUYSHOPITEM_INVENTORYFULL, null);
				return;
			}

			//Gold or Cubic 여부 검사
			bool BCanBuy = false;
			// Gold price is tried first; a box with neither price set sends nothing.
			if(mTreasureBoxData.miPriceGold > 0)
			{
				if(GameManager.Instance.UseGold (mTreasureBoxData.miPriceGold) == true)
				{
					BCanBuy = true;
				}
				else
				{
					//골드 부족을 알리는 팝업을 출력한다
					GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.INSUFFICIENCY_GOLD, GameManager.Instance.BuyGoldCallback);
				}
			}
			else if(mTreasureBoxData.miPriceCubic > 0)
			{
				if(GameManager.Instance.UseCubic (mTreasureBoxData.miPriceCubic) == true)
				{
					BCanBuy = true;
				}
				else
				{
					//큐빅 부족을 알리는 팝업을 출력한다
					GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.INSUFFICIENCY_CUBIC, GameManager.Instance.BuyCubicCallback);
				}
			}
			
			//구매 가능시 신호를 보내고 결과를 기다림
			if(BCanBuy == true)
			{
				// Requests one box by its buy code; EndTreasureBoxOpen runs when the reply
				// arrives.
				NetworkInGame.AddSendPacket (PacketType.PT_G_TCP_TREASURE_BOX_OPEN, new SendTreasureBoxOpen(mTreasureBoxData.miBuyCode, 1));
				GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_TREASURE_BOX_OPEN, EndTreasureBoxOpen);
			}
		}
		else
		{
			ShopItemData oShopItem = GameManager.Instance.mShopItemTable.Get (mCurShopData.miaShopItemCode[iIndex]);

			//buyable을 검사
			if(mCurShopData.mBaShopItemBuyable[iIndex] == 1)
			{
				//inventor 부족 검사 ( 값을 치르기 전에 )
				if(mCurShopData.meShopType == ShopData.Type.BuyOne && GameManager.Instance.IsInventoryFull () == true)
				{
					GameManager.Instance.ShowMsgPopup (MsgPopupType.OK, LM.SHOP_CANNOT_BUYSHOPITEM_INVENTORYFULL, null);
					return;
				}

				//Gold or Cubic 여부 검사
				bool BCanBuy = false;
				if(oShopItem.miPriceGold > 0)
				{
					if(GameManager.Instance.UseGold ((int)(oShopItem.miPriceGold)) == true)
					{
						BCanBuy = true;
					}
					else
					{
						//골드 부족을 알리는 팝업을 출력한다
						GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.INSUFFICIENCY_GOLD, GameManager.Instance.BuyGoldCallback);
					}
				}
				else if(oShopItem.miPriceCubic > 0)
				{
					if(GameManager.Instance.UseCubic ((int)(oShopItem.miPriceCubic)) == true)
					{
						BCanBuy = true;
					}
					else
					{
						//큐빅 부족을 알리는 팝업을 출력한다
						GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.INSUFFICIENCY_CUBIC, GameManager.Instance.BuyCubicCallback);
					}
				}
				else if(oShopItem.miPriceCash > 0)
				{
					//캐쉬형 인앱결제
					InApp.Instance.Buy (oShopItem.miShopItemCode, iIndex);
					return;
				}
				
				//구매 가능시 신호를 보내고 결과를 기다림
				if(BCanBuy == true)
				{
					// The slot is sent 1-based as a byte, so slot 0 goes as 1. No reply callback
					// is given, so the local updates below apply at once.
					NetworkInGame.AddSendPacket (PacketType.PT_G_TCP_SHOP_ITEM_BUY, new SendShopItemBuy(mCurShopData.miCode, oShopItem.miShopItemCode, (byte)(iIndex + 1)));
					GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_SHOP_ITEM_BUY, null);
					
					if(mCurShopData.meShopType == ShopData.Type.Infinity)
					{
						// Gold packs grant the same level-scaled amount shown on the row label,
						// and the GOLD_BUY mission counts one purchase.
						if(oShopItem.miGold > 0)		//Gold를 구매했다
						{
							int iGold = GameManager.Instance.GetUserLevelGold () * (int)oShopItem.miPriceCubic * 10;
							GameManager.Instance.AddGold (iGold);
							
							//퀘스트 초기화
							GameManager.Instance.ResetMissionChangeValueFlag ();
							int iMissionValue = GameManager.Instance.GetMissionValue ("GOLD_BUY") + 1;
							GameManager.Instance.SetMissionValue ("GOLD_BUY", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
							GameManager.Instance.SendMissionValue (null, null);
						}
					}
					else if(mCurShopData.meShopType == ShopData.Type.BuyOne)
					{
						//1회 구매 가능 상품 상태 갱신
						mCurShopData.mBaShopItemBuyable[iIndex] = 0;
						Transform oTransform = mItemListGridGObj.transform.GetChild (iIndex);
						oTransform.FindChild("SoldOutSprite").gameObject.SetActive (true);
						
						//인벤토리에 아이템 추가
						Item oItem = new Item ();
						oItem.SetItemData (mCurShopData.miaItemCode[iIndex], (int)oShopItem.miItemCount);
						GameManager.Instance.AddInventory (oItem);
						
						//퀘스트 초기화
						GameManager.Instance.ResetMissionChangeValueFlag ();
						int iMissionValue = GameManager.Instance.GetMissionValue ("SHOPITEM_BUY") + 1;
						GameManager.Instance.SetMissionValue ("SHOPITEM_BUY", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
						GameManager.Instance.SendMissionValue (null, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds ShopItem rows until the list matches the shop table count without ever removing rows,
	/// then writes icon, name, Info visibility and index into each row before re-laying out the
	/// list.
	/// </summary>
	public void UpdateShopList()
	{
		//상점 이동 버튼 목록
		int iDiffCount = GameManager.Instance.mShopTable.miCount - mShopListGridGObj.transform.childCount;
		for(int i=0;i<iDiffCount;i++)
		{
			GameObject oShopItemGObj = UnityEngine.Object.Instantiate (mShopItemPrefab) as GameObject;
			oShopItemGObj.transform.parent = mShopListGridGObj.transform;
			oShopItemGObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);			//크기를 줄였기 때문에 크기도 재조정
		}
		
		//상점 정보 갱신
		for (int i = 0; i < GameManager.Instance.mShopTable.miCount; i++)
		{
			ShopData oShopData = GameManager.Instance.mShopTable.GetByIndex (i);
			GameObject ShopGObj = mShopListGridGObj.transform.GetChild (i).gameObject;

			UISprite oUISprite = ShopGObj.transform.FindChild ("Icon").GetComponent<UISprite> ();
			oUISprite.spriteName = oShopData.mIcon;
			
			UILabel oUILabel = ShopGObj.transform.FindChild ("NameSprite/Text").GetComponent<UILabel> ();
			oUILabel.text = oShopData.mName;

			// Info holds the reload time that Update refreshes; only one-time shops show it.
			if(oShopData.meShopType == ShopData.Type.Infinity)
			{
				ShopGObj.transform.FindChild ("Info").gameObject.SetActive (false);
			}
			else if(oShopData.meShopType == ShopData.Type.BuyOne)
			{
				ShopGObj.transform.FindChild ("Info").gameObject.SetActive (true);
			}
			
			ShopItemUI oShopItemUI = ShopGObj.GetComponent <ShopItemUI> ();
			oShopItemUI.mShopUI = this;
			oShopItemUI.miIndex = i;
		}
		mShopListGridGObj.GetComponent<UIGrid>().Reposition ();
		mShopListScrollViewGObj.GetComponent<UIScrollView>().ResetPosition ();
	}

	/// <summary>
	/// Reply handler for the item list: redraws both panels, then resends any in-app receipt left
	/// in PlayerPrefs.
	/// </summary>
	public void EndReceiveShopItemList()
	{
		UpdateShopList ();
		SetCurShopData (miCurShopIndex);

		
		// InAPP 영수증 체크.
		if( PlayerPrefs.HasKey("InAppParam1") && PlayerPrefs.HasKey("InAppParam2") )
		{
			// The stored order ID and receipt are read and all related keys deleted before
			// SendBuyData, so the same receipt isn't resent the next time the list arrives. A
			// missing item ID reads as 0.
			string strOrderID = PlayerPrefs.GetString("InAppParam1", string.Empty);
			string strReceipt = PlayerPrefs.GetString("InAppParam2", string.Empty);
			uint uiItemID = (uint)PlayerPrefs.GetInt("InAppItemID", 0);
			
			PlayerPrefs.DeleteKey("InAppParam1");
			PlayerPrefs.DeleteKey("InAppParam2");
			PlayerPrefs.DeleteKey("InAppItemID");
			PlayerPrefs.DeleteKey("InAppCheckIntervalTime");
			PlayerPrefs.DeleteKey("InAppCheckKey");
			
			InApp.Instance.SendBuyData(string.Empty, strOrderID, strReceipt, uiItemID);
		}
	}

	/// <summary>
	/// Writes localized text into the static header labels; Init calls it on each opening.
	/// </summary>
	public void SetLanguageUI()						//다국어 지원을 위해 글자 변경
	{
		UILabel oLabel = transform.FindChild("Top/Text").GetComponent<UILabel>();
		oLabel.text = LM.GetDic ("상점");

		oLabel = transform.FindChild("ItemList/Top/RemoveAdLabel").GetComponent<UILabel>();
		oLabel.text = LM.GetMsg (LM.SHOP_REMOVE_LEGUEDUNGEON_AD);
		
		oLabel = transform.FindChild("ItemList/Top/RemainReloadTime").GetComponent<UILabel>();
		oLabel.text = LM.GetDic ("다음 갱신 시간");
		oLabel = transform.FindChild("ItemList/Top/ReloadButton/Text").GetComponent<UILabel>();
		oLabel.text = LM.GetDic ("즉시 갱신");
	}
	
	public void Init()
	{
		SetLanguageUI ();
		GameManager.TweenPlay (this.transform);

		//상점목록을 받지 않았으면 상점목록을 받는다. 이전에 받았으면 그 값을 가지고 Refresh
		if(GameManager.Instance.mbRecevieShopItemList == false)
		{
			NetworkInGame.AddSendPacket (PacketType.PT_G_TCP_SHOP_ITEM_LIST, null);
			GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_SHOP_ITEM_LIST, EndReceiveShopItemList);
			// The flag is set as soon as the request is queued, so later openings redraw from the
			// tables GameManager already holds.
			GameManager.Instance.mbRecevieShopItemList = true;
		}
		else
		{
			UpdateShopList ();
			SetCurShopData (miCurShopIndex);
		}
	}

	// Use this for initialization
	void Awake ()
    {
    		// Looks up prefabs, audio clips and child objects once by fixed path; the later
    		// methods assume these paths exist in the hierarchy.
    		mShopItemPrefab = Resources.Load ("UI/Prefab/ShopItem") as GameObject;
		mShopItem02Prefab = Resources.Load ("UI/Prefab/ShopItem02") as GameObject;
		mItemPrefab = Resources.Load ("UI/Prefab/Item") as GameObject;

		mShopListScrollViewGObj = transform.FindChild("ShopList/ScrollView").gameObject;
		mShopListGridGObj = mShopListScrollViewGObj.transform.FindChild ("Grid").gameObject;
		mRemoveAdLabelGObj = transform.FindChild("ItemList/Top/RemoveAdLabel").gameObject;
		mItemListScrollViewGObj = transform.FindChild("ItemList/ScrollView").gameObject;
		mItemListGridGObj = mItemListScrollViewGObj.transform.FindChild("Grid").gameObject;
		mTreasureBoxResultGObj = transform.FindChild ("TreasureBoxResult").gameObject;
		// The result panel stays hidden until the treasure-box open reply shows it.
		mTreasureBoxResultGObj.SetActive (false);

		mOpenBoxAudioClip = Resources.Load ("Sound/Wave/Box_Open01") as AudioClip;
		mItemMoveAudioClip = Resources.Load ("Sound/Wave/Dagger_Attack_01") as AudioClip;
		
	   	//서버 번호가 0이면 AD제거 라벨 비활성화
		if(NetworkManager.Instance.mBServerNo == 0)
		{
			mRemoveAdLabelGObj.SetActive (false);
		}
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
		if(GameManager.Instance.GetBackKeyDown(this.gameObject) == true)
		{
			ClickBackButton ();
		}

    		//원타임 상점의 갱신시간 표시
    		if(mShopListGridGObj.transform.childCount > 0)
        {
			// Every frame rewrites each one-time shop's list timer from mfRemainReloadTime; this
			// method changes the value only when it runs out. The enclosing childCount check keeps
			// these loops from running before UpdateShopList has built the rows they index.
			for(int i=0; i<GameManager.Instance.mShopTable.miCount; i++)
			{
				ShopData oShopData = GameManager.Instance.mShopTable.GetByIndex (i);
				if(oShopData.meShopType == ShopData.Type.BuyOne)
				{
					GameObject oShopItemGObj = mShopListGridGObj.transform.GetChild (i).gameObject;
					UILabel oLabel = oShopItemGObj.transform.FindChild ("Info/Time").GetComponent<UILabel>();
					oLabel.text = GameManager.GetTimeString (GameManager.SecToMinute ((int)(oShopData.mfRemainReloadTime)));
				}
			}
			
			//현재 상점의 갱신시간 표시 ShopItem02
			if(mCurShopData.meShopType == ShopData.Type.BuyOne)
			{
				UILabel oLabel = transform.FindChild ("ItemList/Top/RemainReloadTime/TimeText").GetComponent<UILabel>();
				oLabel.text = GameManager.GetTimeString (GameManager.SecToMinute ((int)(mCurShopData.mfRemainReloadTime)));
			}
			
			//리로드시간이 0인 상점이 있으면 서버에 요청을 보낸다.
			for(int i=0;i<GameManager.Instance.mShopTable.miCount;i++)
			{
				// When a one-time shop's time reaches 0 or less its timer is set to 59 and a
				// single item-list request is sent; break stops a second request in the same frame
				// if several shops ran out together.
				ShopData oShopData = GameManager.Instance.mShopTable.GetByIndex (i);
				if(oShopData.meShopType == ShopData.Type.BuyOne)
				{
					//재요청 -> 서버에 요청을 보내지 않을때는 리셋이 59가 유지
	        			if(oShopData.mfRemainReloadTime <= 0.0f)		//로컬 시간이 서버와 동일하게 진행되는지 약간 의심
	        			{
						//타이머 초기화
						oShopData.mfRemainReloadTime = 59.0f;

						//서버에 서 새로운 샵 목록을 읽어 온다
			    			NetworkInGame.AddSendPacket (PacketType.PT_G_TCP_SHOP_ITEM_LIST, null);
						GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_SHOP_ITEM_LIST, EndReceiveShopItemList);
						
						//갱신시간이 0인 상점이 여러개인 경우 여러번 요청을보내지 않도록 break
						break;
					}
				}
			}
		}
	}
}
