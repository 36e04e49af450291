/*
 * Runs an exploration-dungeon screen. It builds one list entry per row of GameManager's explore
 * dungeon table and shows the selected dungeon's details. Through a shared select popup the player
 * picks a hero and a ticket, and the screen sends start, reward and open requests to the server.
 * Selection lives in three indices (dungeon, hero, ticket). SetCurExploreDungeonData resets the
 * hero and ticket indices to -1 and redraws the panel, and each server-reply callback calls it
 * again. Update rewrites every list entry's status text each frame. Init depends on the grid
 * references found in Awake, builds the grid on its first call and only relabels it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExploreDungeonUI : MonoBehaviour {

	/// <summary>
	/// Loaded once in Awake; Init instantiates one copy per dungeon table row under the grid.
	/// </summary>
	private GameObject mExploreDungeonItemPrefab;

	private GameObject mExploreDungeonScrollView;
	private GameObject mExploreDungeonGridGObj;

	/// <summary>
	/// Row index into mExploreDungeonTable. EndRewardExploreDungeon also uses it, plus one, to
	/// build the per-dungeon mission key.
	/// </summary>
	private int miCurExploreDungeonIndex;
	/// <summary>
	/// Replaced from the table by SetCurExploreDungeonData. The start, reward and open flows read
	/// and write its hero, ticket, timer and open fields.
	/// </summary>
	public ExploreDungeonData mCurExploreDungeonData;

	/// <summary>
	/// Hero table index, or -1 when no hero is chosen. HeroSelectItem sets it from
	/// SelectItemUI.miValue, which holds the table index rather than the popup row.
	/// </summary>
	private int miCurHeroIndex;

	/// <summary>
	/// Index into mTicketItemList, or -1 when no ticket is chosen. It only matches the list as
	/// MakeTicketItemList last built it.
	/// </summary>
	private int miCurTicketIndex;
	/// <summary>
	/// Ticket codes in the order MakeTicketItemList scans them, which is also the order they appear
	/// in the ticket popup.
	/// </summary>
	private uint[] miaTicketCode = new uint[5];
	/// <summary>
	/// Rebuilt from inventory counts each time the ticket button is pressed. Held items with a zero
	/// count are never added.
	/// </summary>
	public List<Item> mTicketItemList = new List<Item>();

	void Awake()
	{
		mExploreDungeonItemPrefab = (GameObject)Resources.Load("UI/Prefab/ExploreDungeonItem");

		// These FindChild paths must match the prefab hierarchy. A missing child returns null, and
		// the .gameObject access then throws a NullReferenceException.
		mExploreDungeonScrollView = transform.FindChild("DungeonList/ScrollView").gameObject;
		mExploreDungeonGridGObj = mExploreDungeonScrollView.transform.FindChild("Grid").gameObject;

		// Slots 0 to 3 hold the success tickets and slot 4 holds the time ticket. TicketSelectItem
		// treats only EXPLORE_TIME50_TICKET as the time ticket.
		miaTicketCode[0] = ITEMCODE.EXPLORE_SUCCESS100_TICKET;
		miaTicketCode[1] = ITEMCODE.EXPLORE_SUCCESS50_TICKET;
		miaTicketCode[2] = ITEMCODE.EXPLORE_SUCCESS25_TICKET;
		miaTicketCode[3] = ITEMCODE.EXPLORE_SUCCESS10_TICKET;
		miaTicketCode[4] = ITEMCODE.EXPLORE_TIME50_TICKET;
	}

	// Use this for initialization
	void Start () {

	
	}

	// Update is called once per frame
	void Update () {

		// Checked every frame, so the back key leaves the screen the same way the back button
		// does.
		if(GameManager.Instance.GetBackKeyDown(gameObject) == true) {

			ClickBackButton();

		}


		// 남은 탐험시간 표시
		for(int i = 0 ; i < mExploreDungeonGridGObj.transform.childCount ; i++) {

			// Pairs grid child i with table row i. This matches the order in which Init creates
			// the children.
			ExploreDungeonData oExploreDungeonData = GameManager.Instance.mExploreDungeonTable.GetByIndex(i);
			Transform oGridChild = mExploreDungeonGridGObj.transform.GetChild(i);

			// Locked dungeons are skipped here, so they keep the lock sprite and cost label that
			// Init set.
			if(oExploreDungeonData.mbOpen == true) {

				oGridChild.FindChild("LockSprite").gameObject.SetActive(false);
				oGridChild.FindChild("OpenResLabel").gameObject.SetActive(false);
				oGridChild.FindChild("StatusLabel").gameObject.SetActive(true);

				UILabel oStatusLabel = oGridChild.FindChild("StatusLabel").gameObject.GetComponent<UILabel> ();

				// No assigned hero means the dungeon is free to explore.
				if(oExploreDungeonData.mHeroData == null) {
					oStatusLabel.text = LM.GetDic("탐험 가능");
				}
				else
				{
					// Exactly zero shows the finished text. A negative remaining time matches
					// neither branch, so the label keeps whatever it showed before.
					if(oExploreDungeonData.mfRemainExploreTime == 0) {
						oStatusLabel.text = LM.GetDic("탐험 완료");
					}
					else if(oExploreDungeonData.mfRemainExploreTime > 0) {
						// Remaining seconds are truncated to an int before SecToMinute converts
						// them for formatting. For example, 125.7 becomes 125.
						oStatusLabel.text = GameManager.GetTimeString(GameManager.SecToMinute((int)oExploreDungeonData.mfRemainExploreTime));
					}

				}

			}

			
			

		}

	}

	/// <summary>
	/// Click the back button.
	/// </summary>
	public void ClickBackButton()
	{
        // Returns to the lobby by way of MainRootUI, which hides the other screens.
        MainRootUI.HideAllShowUI(MainRootUI.UIType.Lobby);
	}

	/// <summary>
	/// oHeroData : oTicketItem 계산 식
	/// 0보다 클수 있는 경우 : oHeroData가 null이고 oTicketItemData가 null이 아니라면
	/// 
	/// </summary>
	/// <returns>The success percent.</returns>
	/// <param name="oHeroData">O hero data.</param>
	/// <param name="oTicketItem">O ticket item data.</param>
	public int GetSuccessPercent(HeroData oHeroData, Item oTicketItem)
	{

		// 기본 확률 : 영웅 장비의 평균 등급에 따라 난이도에서한 비율로 확률을 계산한다.
		int iSuccessPercent = 0;


		// The base chance is the average equipment grade times 100, divided by the current
		// dungeon's difficulty with integer division. For example, grade 3 at difficulty 5 gives
		// 300 / 5 = 60. With no hero the base stays 0, so only a ticket can raise it. A difficulty
		// of 0 would throw a DivideByZeroException.
		if(oHeroData != null) {
			iSuccessPercent = (oHeroData.GetEquipItemAverageGrade() * 100 / mCurExploreDungeonData.miDifficulty);
		}


		// 확률표에 따른 추가 확률을 계산한다.
		if(oTicketItem != null && oTicketItem.miCode >= ITEMCODE.EXPLORE_SUCCESS10_TICKET)
		{
			// The ticket's miOption2 is added as bonus points, for example 60 + 25 = 85. The gate
			// compares numeric item codes, so which tickets add a bonus depends on the ITEMCODE
			// values.
			iSuccessPercent += (int)oTicketItem.mItemData.miOption2;
		}

		// Capped at 100; for example, 90 + 25 = 115 becomes 100. There is no lower clamp.
		if(iSuccessPercent > 100) {
			iSuccessPercent = 100;
		}

		return iSuccessPercent;

	}


	/// <summary>
	/// 영웅 선택 아이템 리스트를 만든다.
	/// </summary>
	/// <param name="GridGObj">Grid GObj.</param>
	public void MakeHeroSelectItemList(SelectItemPopupUI oSelectItemPopupUI, GameObject GridGObj)
	{

		// Loaded again on each popup build. The SelectItemPopupUI passes in the grid to fill.
		GameObject HeroItemPrefab = (GameObject)Resources.Load("UI/Prefab/ExploreHeroItem");

		UILabel oLabel = oSelectItemPopupUI.transform.FindChild("TitleLabel").GetComponent<UILabel> ();
		oLabel.text = LM.GetDic("영웅 선택");

		int iHeroIndex = 0;

		// Applies the same filter as ClickHeroSelectButton: it skips heroes that are not open or
		// are already assigned to any dungeon.
		for(int i = 0 ; i < GameManager.Instance.mHeroTable.miCount ; i++)
		{

			HeroData oHeroData = GameManager.Instance.mHeroTable.GetByIndex(i);

			// 이미 탐험 영웅으로 선택된 영웅은 리스팅 하지 않는다.
			if(oHeroData.mbOpen != true || GameManager.Instance.mExploreDungeonTable.GetInHero(oHeroData.miCode) != null) {
				continue;
			}

			var heroItem = (GameObject)Instantiate(HeroItemPrefab);

			// After reparenting, local position and scale are reset so the instance sits at the
			// grid's origin at unit scale.
			heroItem.transform.parent = GridGObj.transform;
			heroItem.transform.localPosition = Vector3.zero;
			heroItem.transform.localScale = Vector3.one;

			// 프리뷰 인덱스
			UITexture oPreviewTexture = heroItem.transform.FindChild("Icon").GetComponent<UITexture>();
			oPreviewTexture.mainTexture = Resources.Load ("UI/Static Sprite/Unit_Photo/" + oHeroData.mPrefabName) as Texture;


			oLabel = heroItem.transform.FindChild("Name").GetComponent<UILabel>();
			oLabel.text = oHeroData.mName;

			oLabel = heroItem.transform.FindChild("SuccessPercentText").GetComponent<UILabel>();
			oLabel.text = LM.GetDic("탐험 성공 확률");

			oLabel = heroItem.transform.FindChild("SuccessPercentText/Text").GetComponent<UILabel>();
			// The chance is shown without a ticket, against the currently selected dungeon's
			// difficulty.
			oLabel.text = GetSuccessPercent(oHeroData, null) + "%";

			SelectItemUI oSelectItemUI = heroItem.GetComponent<SelectItemUI>();

			oSelectItemUI.mSelectItemPopupUI = oSelectItemPopupUI;
			// miIndex counts only the listed rows, while miValue keeps the hero table index that
			// the popup hands back to HeroSelectItem. For example, if hero 1 is skipped, heroes 0
			// and 2 get miIndex 0 and 1 but miValue 0 and 2.
			oSelectItemUI.miIndex = iHeroIndex;
			oSelectItemUI.miValue = i;

			iHeroIndex++;

		}

	}

	/// <summary>
	/// 영웅을 선택했을 때의 콜백
	/// </summary>
	/// <param name="iValue">I value.</param>
	public void HeroSelectItem(int iValue)
	{
		// The value is a hero table index, set through the miValue assigned in
		// MakeHeroSelectItemList.
		miCurHeroIndex = iValue;

		HeroData oHeroData = GameManager.Instance.mHeroTable.GetByIndex(miCurHeroIndex);

		Item oTicketItem = null;

		// Keeps any ticket already chosen, so the shown percent combines both selections.
		if(miCurTicketIndex != -1)
		{ 
			oTicketItem = mTicketItemList[miCurTicketIndex];
		}

		UILabel oPercentLabel = transform.FindChild("DungeonData/SuccessPercentText/Text").GetComponent<UILabel>();
		oPercentLabel.text = GetSuccessPercent(oHeroData, oTicketItem) + "%";
		
		// preview 인덱스
		UITexture oHeroSelectBtnSprite = transform.FindChild("DungeonData/HeroSelectBtn/Icon").GetComponent<UITexture>();
		oHeroSelectBtnSprite.mainTexture = Resources.Load ("UI/Static Sprite/Unit_Photo/" + oHeroData.mPrefabName) as Texture;

	}


	public void ClickHeroSelectButton()
	{
		// Ignored for a locked dungeon or one that already has a hero exploring.
		if(mCurExploreDungeonData.mbOpen != true || mCurExploreDungeonData.mHeroData != null) {
			return;
		}

		// Counts selectable heroes with the same filter that MakeHeroSelectItemList uses to list
		// them.
		int iExploreHeroCount = 0;
		for(int i = 0 ; i < GameManager.Instance.mHeroTable.miCount ; i++)
		{

			HeroData oHeroData = GameManager.Instance.mHeroTable.GetByIndex(i);

			// 이미 탐험 영웅으로 선택된 영웅은 리스팅 하지 않는다.
			if(oHeroData.mbOpen != true || GameManager.Instance.mExploreDungeonTable.GetInHero(oHeroData.miCode) != null) {
				continue;
			}

			iExploreHeroCount++;
		}

		// The popup opens only when two or more heroes pass the filter. With one or none, the
		// message popup is shown instead.
		if(iExploreHeroCount >= 2) {

			// Passes MakeHeroSelectItemList as the builder and HeroSelectItem as the callback for
			// the picked row.
			GameManager.Instance.ShowSelectItemPopup(MakeHeroSelectItemList, HeroSelectItem, null);
		}
		else
		{
			GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.EXPLOREDUNGEON_NOMORE_HERO);
		}
	}





	/// <summary>
	/// 아이템에 티켓의 목록을 만든다.
	/// </summary>
	public void MakeTicketItemList()
	{

		// Clearing before the rebuild means any stored ticket index now refers to positions in the
		// new list.
		mTicketItemList.Clear();

		// 보유하고 있는 티켓의 아이템 리스트를 만든다.
		for(int i = 0 ; i < miaTicketCode.Length ; i++) {

			// A code the player does not hold, or holds zero of, gets no entry.
			int iTicketItemCount = GameManager.Instance.GetUseItemTotalCount(miaTicketCode[i]);

			if(iTicketItemCount > 0) {
				
				Item oTicketItem = new Item();
				// Each list entry carries the player's total count for that code, which the ticket
				// popup shows.
				oTicketItem.SetItemData(miaTicketCode[i], iTicketItemCount);
				mTicketItemList.Add(oTicketItem);

			}

		}

	}


	/// <summary>
	/// Makes the ticket select item list.
	/// </summary>
	/// <param name="oSelectItemPopupUI">O select item popup UI.</param>
	/// <param name="GridGObj">Grid G object.</param>
	public void MakeTicketSelectItemList(SelectItemPopupUI oSelectItemPopupUI, GameObject GridGObj)
	{

		GameObject TicketItemPrefab = (GameObject)Resources.Load("UI/Prefab/ExploreTicketItem");
		
		UILabel oLabel = oSelectItemPopupUI.transform.FindChild("TitleLabel").GetComponent<UILabel> ();
		oLabel.text = LM.GetDic("티켓 선택");

		int iTicketIndex = 0;

		// Rows follow mTicketItemList order, which is the miaTicketCode order filtered by
		// ownership.
		for(int i = 0 ; i < mTicketItemList.Count ; i++)
		{
			
			var oTicketItemObj = (GameObject)Instantiate(TicketItemPrefab);
			

			oTicketItemObj.transform.parent = GridGObj.transform;
			oTicketItemObj.transform.localPosition = Vector3.zero;
			oTicketItemObj.transform.localScale = Vector3.one;
			
			Item oTicketItem = mTicketItemList[i];

			GameObject oItem = oTicketItemObj.transform.FindChild("Item").gameObject;
			GameManager.Instance.SetItemIcon(oItem, mTicketItemList[i], GameManager.SetItemIconEnableType.Keep);

			oLabel = oItem.transform.FindChild("StatusLabel").GetComponent<UILabel>();
			// The count is wrapped in NGUI color markup so it shows in yellow.
			oLabel.text = "[ffff00]" + oTicketItem.miCount + "[-]";

			oLabel = oTicketItemObj.transform.FindChild("Name").GetComponent<UILabel>();
			oLabel.text = LM.GetDic(oTicketItem.mItemData.mName);
			
			SelectItemUI oSelectItemUI = oTicketItemObj.GetComponent<SelectItemUI>();
			
			oSelectItemUI.mSelectItemPopupUI = oSelectItemPopupUI;
			oSelectItemUI.miIndex = iTicketIndex;
			// miValue is the list position that TicketSelectItem uses to index mTicketItemList.
			oSelectItemUI.miValue = i;

			iTicketIndex++;
			
		}



	}


	public void TicketSelectItem(int iValue)
	{
		miCurTicketIndex = iValue;

		// The index comes from the popup just built from the current list.
		Item oTicketItem = mTicketItemList[miCurTicketIndex];

		HeroData oHeroData = null;

		// A hero chosen earlier in this selection is included in the recomputed percent.
		if(miCurHeroIndex != -1)
		{
			oHeroData = GameManager.Instance.mHeroTable.GetByIndex(miCurHeroIndex);
		}

		UILabel oPercentLabel = transform.FindChild("DungeonData/SuccessPercentText/Text").GetComponent<UILabel>();
		oPercentLabel.text = GetSuccessPercent(oHeroData, oTicketItem) + "%";


		// With the time ticket the label shows half the clear time, using integer division; for
		// example, 45 minutes shows as 22.
		if(oTicketItem.miCode == ITEMCODE.EXPLORE_TIME50_TICKET) {

			oPercentLabel = transform.FindChild("DungeonData/TimeText").GetComponent<UILabel>();
			oPercentLabel.text = LM.GetDic("탐험 시간") + " : " + GameManager.GetTimeString(mCurExploreDungeonData.miClearMinute / 2);

		}

		GameObject oBtn = transform.FindChild("DungeonData/TicketSelectBtn").gameObject;
		// Puts the chosen ticket's icon onto the ticket button.
		GameManager.Instance.SetItemIcon(oBtn, oTicketItem, GameManager.SetItemIconEnableType.Keep);

	}


	public void ClickTicketSelectButton()
	{

		// Uses the same guard as the hero button: the dungeon must be open and have no hero
		// assigned.
		if(mCurExploreDungeonData.mbOpen != true || mCurExploreDungeonData.mHeroData != null) {
			return;
		}

		// 티켓 리스트를 만든다.
		MakeTicketItemList();

		// With no tickets held there is nothing to pick, so a message popup is shown instead.
		if(mTicketItemList.Count > 0) {

			GameManager.Instance.ShowSelectItemPopup(MakeTicketSelectItemList, TicketSelectItem, null);

		}
		else {

			GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.EXPLOREDUNGEON_NOMORE_TICKET);
		}

	}


	/// <summary>
	/// Explore dungeon start callback.
	/// </summary>
	public void EndStartExploreDungeon()
	{
		// Runs when the start packet is answered. The ticket is read before
		// SetCurExploreDungeonData, because that call resets miCurTicketIndex to -1.
		Item oTicketItem = null;

		if(miCurTicketIndex != -1) {
			oTicketItem = mTicketItemList[miCurTicketIndex];
		}

        SetCurExploreDungeonData(miCurExploreDungeonIndex);

		// Uses the hero that ClickExploreDungeonButton stored on the dungeon data, not the
		// now-reset hero index.
		int iSuccessPercent = GetSuccessPercent(mCurExploreDungeonData.mHeroData, oTicketItem);

		// Only the extremes report a mission value: 100 or more, or exactly 0. Anything in between
		// sends nothing.
		if(iSuccessPercent >= 100) {
			GameManager.Instance.ResetMissionChangeValueFlag();
			GameManager.Instance.SetMissionValue("EXPDUN_100P_GO", 1, MissionGroupTable.ValueSetType.GreatEqual);
			GameManager.Instance.SendMissionValue(null, null);
		}
		else if(iSuccessPercent == 0) {
			GameManager.Instance.ResetMissionChangeValueFlag();
			GameManager.Instance.SetMissionValue("EXPDUN_0P_GO", 1, MissionGroupTable.ValueSetType.GreatEqual);
			GameManager.Instance.SendMissionValue(null, null);
		}
	}

	/// <summary>
	/// Ends the reward explore dungeon.
	/// </summary>
	public void EndRewardExploreDungeon()
	{


		// Every reward item from the server reply is added to the inventory.
		for(int i = 0 ; i < GameManager.Instance.mExploreDungeonReward.mItemList.Count ; i++)
		{

			Item oItem = GameManager.Instance.mExploreDungeonReward.mItemList[i];
			GameManager.Instance.AddInventory(oItem);

		}


		// 골드 획득
		if(GameManager.Instance.mExploreDungeonReward.miGold > 0) {
			GameManager.Instance.AddGold(GameManager.Instance.mExploreDungeonReward.miGold);
		}

		// 영웅 경험치 획득
		if(GameManager.Instance.mExploreDungeonReward.miHeroExp > 0) {
			// Must run before the reset below clears mHeroData, since the experience goes to the
			// hero stored on the dungeon.
			mCurExploreDungeonData.mHeroData.miExp += GameManager.Instance.mExploreDungeonReward.miHeroExp;
		}



		// 최종적인 탐험 보상리스트를 팝업으로 보여준다.
		GameManager.Instance.ShowExploreRewardPopup(mCurExploreDungeonData, GameManager.Instance.mExploreDungeonReward);

		// 탐험 정보 초기화
		mCurExploreDungeonData.mHeroData = null;
		mCurExploreDungeonData.mTicketItem = null;
		mCurExploreDungeonData.mfRemainExploreTime = 0;
		
		SetCurExploreDungeonData(miCurExploreDungeonIndex);

		// A reply with at least one item counts as a success; an empty item list counts as a
		// failure.
		if(GameManager.Instance.mExploreDungeonReward.mItemList.Count > 0) {
			GameManager.Instance.ResetMissionChangeValueFlag();
			int iMissionValue = GameManager.Instance.GetMissionValue("EXPDUN_SUCCESS");
			iMissionValue += 1;
			GameManager.Instance.SetMissionValue("EXPDUN_SUCCESS", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);

			// The key uses the 1-based dungeon position; for example, index 2 gives
			// "EXPDUN3_SUCCESS".
			string sMissionName = "EXPDUN" + (miCurExploreDungeonIndex + 1) + "_SUCCESS";
			iMissionValue = GameManager.Instance.GetMissionValue(sMissionName);
			iMissionValue++;
			GameManager.Instance.SetMissionValue(sMissionName, iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
			GameManager.Instance.SendMissionValue(null, null);
		}
		else {
			GameManager.Instance.ResetMissionChangeValueFlag();
			int iMissionValue = GameManager.Instance.GetMissionValue("EXPDUN_FAIL");
			iMissionValue += 1;
			GameManager.Instance.SetMissionValue("EXPDUN_FAIL", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
			GameManager.Instance.SendMissionValue(null, null);
		}

	}


	public void EndOpenExploreDungeon()
	{
		
		// Set locally after the server replies, before the redraw, so the panel switches from the
		// Open button to Explore.
		mCurExploreDungeonData.mbOpen = true;
		SetCurExploreDungeonData(miCurExploreDungeonIndex);
		
	}



	/// <summary>
	/// Handles the explore dungeon button.
	/// </summary>
	public void ClickExploreDungeonButton()
	{

		// SetCurExploreDungeonData activates exactly one child of this button. Checking which
		// child is active picks the action, and the checks run in this order.
		Transform oExploreDungeonBtn = transform.FindChild("DungeonData/ExploreDungeonBtn");

		// 탐험시키기
		if(oExploreDungeonBtn.FindChild("Explore").gameObject.activeSelf == true) {

			// Starting requires a chosen hero. Without one, the message at the bottom of this
			// branch is shown.
			if(miCurHeroIndex != -1) {

				HeroData oHeroData = GameManager.Instance.mHeroTable.GetByIndex(miCurHeroIndex);


				// The hero, optional ticket and timer are written before the packet is sent. The
				// timer is the clear time in seconds, for example 30 minutes becomes 1800.
				mCurExploreDungeonData.mHeroData = oHeroData;

				if(miCurTicketIndex != -1) {
					mCurExploreDungeonData.mTicketItem = mTicketItemList[miCurTicketIndex];
				}
					
				mCurExploreDungeonData.mfRemainExploreTime = (mCurExploreDungeonData.miClearMinute * 60);

				// Stays 0 when no ticket is chosen, and is sent as such in the start packet.
				uint iTicketCode = 0;

				if(miCurTicketIndex != -1) {
					Item oTicketItem = mTicketItemList[miCurTicketIndex];
					iTicketCode = oTicketItem.miCode;

					
					// One ticket is consumed locally before the request goes out.
					GameManager.Instance.UseItem(iTicketCode, 1);

				}

				// check mission start
				{
					// Increments the send counter by one from its current value and sends it.
					GameManager.Instance.ResetMissionChangeValueFlag();
					int iMissionValue = GameManager.Instance.GetMissionValue("EXPLOREDUNGEON_SEND");
					iMissionValue += 1;
					GameManager.Instance.SetMissionValue("EXPLOREDUNGEON_SEND", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
                    GameManager.Instance.SendMissionValue(null, null);
				}

				// 던전 탐험 서버로 보내기
				NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_EXPLOREDUNGEON_START, new SendExploreDungeonStart(mCurExploreDungeonData.miCode, oHeroData.mlHeroIndex, iTicketCode));

				// The waiting popup is tied to the start packet type and calls
				// EndStartExploreDungeon when it completes.
				GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_EXPLOREDUNGEON_START, EndStartExploreDungeon);
				
			}
			else {
				GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.EXPLOREDUNGEON_SELECT_HERO);
			}
		
		}
		// 보상받기
		else if(oExploreDungeonBtn.FindChild("Reward").gameObject.activeSelf == true) {

			// A full inventory blocks every reward path, because the reward items are added to the
			// inventory in EndRewardExploreDungeon.
			if(GameManager.Instance.IsInventoryFull() == false) {

				// The reward packet's first argument differs by branch: 1 here, 3 after the
				// completion ticket and 2 after spending cubic.
				HeroData oHeroData = mCurExploreDungeonData.mHeroData;

				// 던전 보상 서버로 보내기
				NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD, new SendExploreDungeonReward(1, oHeroData.mlHeroIndex));

				GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD, EndRewardExploreDungeon);
			}
			else {
				GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.EXPLOREDUNGEON_CANNOT_REWARD_INVENTORYFULL); // 보상받지 못함 인벤토리 꽉참
			}

		}
		// 즉시완료 증표 받기
		else if(oExploreDungeonBtn.FindChild("ClearTicket").gameObject.activeSelf == true) {
			
			// 보상받지 못함 인벤토리 꽉참
			if(GameManager.Instance.IsInventoryFull() == false) {

				// 즉시 완료 증표 사용
				GameManager.Instance.UseItem(ITEMCODE.EXPLORE_TIME100_TICKET, 1);


				// The completion ticket is spent locally before the request is sent.
				HeroData oHeroData = mCurExploreDungeonData.mHeroData;
				
				// 던전 보상 서버로 보내기
				NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD, new SendExploreDungeonReward(3, oHeroData.mlHeroIndex));

				GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD, EndRewardExploreDungeon);
			}
			else {
				GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.EXPLOREDUNGEON_CANNOT_REWARD_INVENTORYFULL); // 보상받지 못함 인벤토리 꽉참
			}
		}
		// 결정 사용하여 즉시 완료
		else if(oExploreDungeonBtn.FindChild("ClearCubic").gameObject.activeSelf == true) {
			
			// 보상받지 못함 인벤토리 꽉참
			if(GameManager.Instance.IsInventoryFull() == false) {

				// 결정 사용하기
				if (GameManager.Instance.UseCubic(mCurExploreDungeonData.miClearCubic))
				{

					// The request is sent only when UseCubic reports the cost was spent. Otherwise
					// a purchase prompt is shown.
					HeroData oHeroData = mCurExploreDungeonData.mHeroData;
					
					// 던전 보상 서버로 보내기
					NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD, new SendExploreDungeonReward(2, oHeroData.mlHeroIndex));
					GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD, EndRewardExploreDungeon);

				}
				else
				{
					GameManager.Instance.ShowMsgPopup(MsgPopupType.OKCancel, LM.INSUFFICIENCY_CUBIC, GameManager.Instance.BuyCubicCallback);
				}

			}
			else {
				GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.EXPLOREDUNGEON_CANNOT_REWARD_INVENTORYFULL); // 보상받지 못함 인벤토리 꽉참
			}
		}
		// 개척
		else if(oExploreDungeonBtn.FindChild("Open").gameObject.activeSelf == true) {

			// Becomes true only after the cost is actually spent. Gold takes precedence when both
			// costs are set; if neither is above 0, nothing is sent.
			bool bPossible = false;
			
			if(mCurExploreDungeonData.miOpenGold > 0) {

				// 골드 사용 가능한지 체크한 후 개척을 시도한다.
				if(GameManager.Instance.UseGold (mCurExploreDungeonData.miOpenGold)) {
					bPossible = true;
				}
				else
				{
					GameManager.Instance.ShowMsgPopup(MsgPopupType.OKCancel, LM.INSUFFICIENCY_GOLD, GameManager.Instance.BuyGoldCallback);
				}
				
			}
			else if(mCurExploreDungeonData.miOpenCubic > 0)
			{

				// 결정 사용 가능한지 체크한 후 개척을 시도한다.
				if(GameManager.Instance.UseCubic (mCurExploreDungeonData.miOpenCubic)) {
					bPossible = true;
				}
				else
				{
					GameManager.Instance.ShowMsgPopup(MsgPopupType.OKCancel, LM.INSUFFICIENCY_CUBIC, GameManager.Instance.BuyCubicCallback);
				}
			}


			// Success is applied in EndOpenExploreDungeon once the server replies.
			if(bPossible == true) {

				// 던전 개척 서버로 보내기
				NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_EXPLOREDUNGEON_OPEN, new SendExploreDungeonOpen(mCurExploreDungeonData.miCode));
				
				GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_EXPLOREDUNGEON_OPEN, EndOpenExploreDungeon);
			}
		}


	}
	
	public void SelectDungeonItem(int iIndex)
	{
		
		// Shows the Select marker on child iIndex only. An out-of-range index clears every marker.
		for(int i = 0 ; i < mExploreDungeonGridGObj.transform.childCount ; i++) {
			
			Transform oChild = mExploreDungeonGridGObj.transform.GetChild(i);
		
			if(i == iIndex) {
				oChild.transform.FindChild("Select").gameObject.SetActive(true);
			}
			else {
				oChild.transform.FindChild("Select").gameObject.SetActive(false);
			}
		
		}


	}

	public void SetCurExploreDungeonData(int iIndex)
	{

		miCurExploreDungeonIndex = iIndex;

		// Changing or redrawing the dungeon discards any pending hero and ticket choice.
		miCurHeroIndex = -1;
		miCurTicketIndex = -1;

		SelectDungeonItem(iIndex);

		mCurExploreDungeonData = GameManager.Instance.mExploreDungeonTable.GetByIndex(iIndex);


		UILabel oExploreDungeonName = transform.FindChild("DungeonData/NameText").GetComponent<UILabel>();
		oExploreDungeonName.text = mCurExploreDungeonData.mName;




		UILabel oSelectPercentLabel = transform.FindChild("DungeonData/SuccessPercentText/Text").GetComponent<UILabel>();

		UITexture oHeroSelectBtnSprite = transform.FindChild("DungeonData/HeroSelectBtn/Icon").GetComponent<UITexture>();


		// A dungeon already being explored shows the percent from its stored hero and ticket.
		if(mCurExploreDungeonData.mHeroData != null) {

			// 탐험 성공 확률 보여줌
			oSelectPercentLabel.text = GetSuccessPercent(mCurExploreDungeonData.mHeroData, mCurExploreDungeonData.mTicketItem) + "%";

			// preview 인덱스
			oHeroSelectBtnSprite.mainTexture = Resources.Load ("UI/Static Sprite/Unit_Photo/" + mCurExploreDungeonData.mHeroData.mPrefabName) as Texture;
		}
		else
		{
			// With no hero assigned, the percent label and the hero icon are cleared.
			oSelectPercentLabel.text = string.Empty;
			oHeroSelectBtnSprite.mainTexture = null;
		}


		UILabel oTimeLabel = transform.FindChild("DungeonData/TimeText").GetComponent<UILabel>();
		// Always shows the full clear time, replacing any halved time that TicketSelectItem
		// displayed.
		oTimeLabel.text = LM.GetDic("탐험 시간") + " : " + GameManager.GetTimeString(mCurExploreDungeonData.miClearMinute);

		
		GameObject oBtn = transform.FindChild("DungeonData/TicketSelectBtn").gameObject;
		if(mCurExploreDungeonData.mTicketItem != null) {
			// Shows the stored ticket's icon, or passes null to SetItemIcon for a dungeon with no
			// ticket.
			GameManager.Instance.SetItemIcon(oBtn, mCurExploreDungeonData.mTicketItem, GameManager.SetItemIconEnableType.Keep);
		}
		else {
			GameManager.Instance.SetItemIcon(oBtn, null, GameManager.SetItemIconEnableType.Keep);
		}


		Transform oItemGrid = transform.FindChild("DungeonData/RewardItemGrid");

		// RewardItem01 ~ 07
		for(int i = 0 ; i < mCurExploreDungeonData.mExploreDungeonDropData.miaItemDropRate.Length ; i++) {

			// One grid child per drop-rate entry, so the grid needs at least that many children.
			// Grade strings are 1-based, hence i+1.
			Transform oRewardItemGrade = oItemGrid.GetChild(i);


			oSelectPercentLabel = oRewardItemGrade.FindChild("EnhanceLabel").GetComponent<UILabel>();
			oSelectPercentLabel.text = Item.GetItemGradeString(i+1);

			oSelectPercentLabel = oRewardItemGrade.FindChild("StatusLabel").GetComponent<UILabel>();
			oSelectPercentLabel.text = mCurExploreDungeonData.GetItemDropPercent(i) + "%";

		}

		// The experience-potion slot is addressed by name outside the grid loop.
		Transform oRewardItem07 = transform.FindChild("DungeonData/RewardItem07");
		oSelectPercentLabel = oRewardItem07.FindChild("EnhanceLabel").GetComponent<UILabel>();
		oSelectPercentLabel.text = LM.GetDic("경험치 물약");


		oSelectPercentLabel = transform.FindChild("DungeonData/RewardGoldText").GetComponent<UILabel>();
		oSelectPercentLabel.text = LM.GetDic("보상 골드") + " : " + mCurExploreDungeonData.miRewardGold;

		
		oSelectPercentLabel = transform.FindChild("DungeonData/RewardExpText").GetComponent<UILabel>();
		oSelectPercentLabel.text = LM.GetDic("보상 경험치") + " : " + mCurExploreDungeonData.miRewardExp;


		Transform oExploreDungeonBtn = transform.FindChild("DungeonData/ExploreDungeonBtn");

		// Hides every action button so that the branches below activate exactly one.
		for(int i = 0 ; i < oExploreDungeonBtn.childCount ; i++)
		{
			oExploreDungeonBtn.GetChild(i).gameObject.SetActive(false);
		}

		// 개척되어 있는 던전이라면
		if(mCurExploreDungeonData.mbOpen == true) {

			// 미탐험 상태
			if(mCurExploreDungeonData.mHeroData == null)
			{
				oExploreDungeonBtn.FindChild("Explore").gameObject.SetActive(true);
			}
			// 탐험 영웅이 있다면
			else
			{
				// 탐험 완료 상태
				if(mCurExploreDungeonData.mfRemainExploreTime <= 0)
				{
					// A remaining time of zero or below means the exploration has finished and the
					// reward can be claimed.
					oExploreDungeonBtn.FindChild("Reward").gameObject.SetActive(true);
				}
				// 탐험 진행중 상태
				else
				{

					// Holding a completion ticket offers ClearTicket; otherwise ClearCubic is
					// offered with its cubic cost.
					int iTicketCount = GameManager.Instance.GetUseItemTotalCount(ITEMCODE.EXPLORE_TIME100_TICKET);

					// 보유 즉시 완료 증표
					if(iTicketCount > 0) {
						oExploreDungeonBtn.FindChild("ClearTicket").gameObject.SetActive(true);
					}
					// 보유 즉시 완료 증표 없음
					else
					{
						oExploreDungeonBtn.FindChild("ClearCubic").gameObject.SetActive(true);
						oSelectPercentLabel = oExploreDungeonBtn.FindChild("ClearCubic/Text").GetComponent<UILabel>();
						oSelectPercentLabel.text = "C" + mCurExploreDungeonData.miClearCubic;
					}
				}
			}
		}
		// 개척되어 있지 않은 던전이라면
		else {
			
			oExploreDungeonBtn.FindChild("Open").gameObject.SetActive(true);
			
			oSelectPercentLabel = oExploreDungeonBtn.FindChild("Open/Text").GetComponent<UILabel>();
			
			// Gold cost is shown when set, otherwise cubic. If neither is above 0, the label is
			// left unchanged.
			if(mCurExploreDungeonData.miOpenGold > 0) {
				oSelectPercentLabel.text = "G" + mCurExploreDungeonData.miOpenGold;
			}
			else if(mCurExploreDungeonData.miOpenCubic > 0) {
				oSelectPercentLabel.text = "C" + mCurExploreDungeonData.miOpenCubic;
			}

		}

	}

	public void SetLanguageUI()
	{
		UILabel oNameLabel = transform.FindChild("Title/Name").GetComponent<UILabel> ();
		// Applies localized text to every fixed label. Init calls this each time the screen opens.
		oNameLabel.text = LM.GetDic("탐험 던전");

		oNameLabel = transform.FindChild("DungeonData/SuccessPercentText").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("탐험 성공 확률"); 


		oNameLabel = transform.FindChild("DungeonData/SuccessPercentText/InfoText").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetMsg(LM.EXPLOREDUNGEON_ITEMRANK_MSG); 

		oNameLabel = transform.FindChild("DungeonData/HeroSelectLabel").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("영웅 선택");

		oNameLabel = transform.FindChild("DungeonData/TicketSelectLabel").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("티켓 선택");


		oNameLabel = transform.FindChild("DungeonData/ExploreDungeonBtn/Explore/Text").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("탐험 시작");

		oNameLabel = transform.FindChild("DungeonData/ExploreDungeonBtn/Reward/Text").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("보상 받기");

		oNameLabel = transform.FindChild("DungeonData/ExploreDungeonBtn/ClearCubic").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("즉시 완료"); 

		oNameLabel = transform.FindChild("DungeonData/ExploreDungeonBtn/ClearTicket").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("즉시 완료"); 
		
		oNameLabel = transform.FindChild("DungeonData/ExploreDungeonBtn/Open").GetComponent<UILabel> ();
		oNameLabel.text = LM.GetDic("던전 개척");

	}

	public void Init()
	{
		// Labels are refreshed on every Init, so a language change applies when the screen
		// reopens.
		SetLanguageUI();

		GameManager.TweenPlay(transform);

		// 처음 들어갔을 때 mExploreDungeonGridGObj에 차일드가 없다면
		if(mExploreDungeonGridGObj.transform.childCount == 0) {

			// First call only: one list entry is created per table row, in table order, which
			// Update and the relabel branch depend on.
			for(int i = 0 ; i < GameManager.Instance.mExploreDungeonTable.miCount ; i++)
			{

				ExploreDungeonData oExploreDungeonData = GameManager.Instance.mExploreDungeonTable.GetByIndex(i);
				
				var itemObj = (GameObject)Instantiate(mExploreDungeonItemPrefab);
				
				itemObj.transform.parent = mExploreDungeonGridGObj.transform;
				itemObj.transform.localScale = Vector3.one;
				
				UITexture oBackTexture = itemObj.transform.FindChild("BackImage").GetComponent<UITexture>();
				
				oBackTexture.mainTexture = Resources.Load ("UI/Static Sprite/Stage_Btn/" + oExploreDungeonData.mBackImage) as Texture;

				itemObj.transform.FindChild("Select").gameObject.SetActive(false);
				
				UILabel oNameLabel = itemObj.transform.FindChild("Name").GetComponent<UILabel>();
				oNameLabel.text = oExploreDungeonData.mName;
				
				UISprite oRankSprite = itemObj.transform.FindChild("Rank").GetComponent<UISprite>();
				// The rank sprite is 60 units wide per grade; for example, grade 3 gives a width
				// of 180.
				oRankSprite.width = (60 * oExploreDungeonData.miGrade);


				// 개척된 던전이라면
				if(oExploreDungeonData.mbOpen == true) {

					itemObj.transform.FindChild("LockSprite").gameObject.SetActive(false);
					itemObj.transform.FindChild("OpenResLabel").gameObject.SetActive(false);
					itemObj.transform.FindChild("StatusLabel").gameObject.SetActive(true);

				}
				// 개척 전의 던전이라면
				else
				{

					itemObj.transform.FindChild("LockSprite").gameObject.SetActive(true);
					itemObj.transform.FindChild("OpenResLabel").gameObject.SetActive(true);
					itemObj.transform.FindChild("StatusLabel").gameObject.SetActive(false);

					oNameLabel = itemObj.transform.FindChild("OpenResLabel").GetComponent<UILabel>();
					if(oExploreDungeonData.miOpenGold > 0) {
						oNameLabel.text = "G" + oExploreDungeonData.miOpenGold;
					}
					else if(oExploreDungeonData.miOpenCubic > 0)
					{
						oNameLabel.text = "C" + oExploreDungeonData.miOpenCubic;
					}

				}
				
				ExploreDungeonItemUI oExploreDungeonItemUI = itemObj.GetComponent<ExploreDungeonItemUI>();
				oExploreDungeonItemUI.mExploreDungeonUI = this;
				// The entry keeps this screen and its row index so it can report the dungeon it
				// represents.
				oExploreDungeonItemUI.miIndex = i;
			}
			
			
			// Repositioning runs after all children are added, so the grid lays them out in one
			// pass.
			mExploreDungeonGridGObj.GetComponent<UIGrid> ().Reposition ();
			mExploreDungeonScrollView.GetComponent<UIScrollView>().ResetPosition();
			
			
			// 첫번째 아이템을 선택되도록 한다.
			SetCurExploreDungeonData(0);

		}
		else
		{

			// Later opens only relabel names, assuming the grid still has one child per table row.
			for(int i = 0 ; i < GameManager.Instance.mExploreDungeonTable.miCount ; i++)
			{
				
				ExploreDungeonData oExploreDungeonData = GameManager.Instance.mExploreDungeonTable.GetByIndex(i);

				GameObject oItemObj = mExploreDungeonGridGObj.transform.GetChild(i).gameObject;
				
				UILabel oNameLabel = oItemObj.transform.FindChild("Name").GetComponent<UILabel>();
				oNameLabel.text = oExploreDungeonData.mName;

			}

			// Restores the previously viewed dungeon, but clears the hero and ticket choices.
			SetCurExploreDungeonData(miCurExploreDungeonIndex);

		}
	}

}
