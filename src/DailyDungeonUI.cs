/*
 * Drives the daily dungeon screen. Awake caches seven day markers and four difficulty buttons.
 * Init, called from outside after Awake, localizes labels, shows and places the boss model, keeps
 * or resets the difficulty choice, and fills in each button's required level and reward. Update
 * refreshes the time left in the server day. The difficulty handlers store the chosen row in
 * mCurDailyDungeonData, and the entry path reads its level requirement, cubic cost and code to
 * load the battle field, charge cubic or show a refusal popup.
 */
using UnityEngine;

public class DailyDungeonUI : MonoBehaviour
{
	/// <summary>
	/// Holds the row for the current day at the chosen difficulty. It is null until the first Init
	/// selects Easy, and it is kept between Init calls while its day still matches the game's
	/// current day.
	/// </summary>
	private DailyDungeonData mCurDailyDungeonData = null;	// 일일던전 선택 데이터
	/// <summary>
	/// Seven Select markers indexed by day minus one, so the game's miDay must lie between 1 and 7
	/// when Init runs.
	/// </summary>
	protected GameObject[] mDaySelectList = null;
	/// <summary>
	/// The click handlers map buttons 0 to 3 to Easy, Normal, Hard and Hero, while Init looks up
	/// button i with difficulty value i+1; the two agree only when those enum values are 1 to 4.
	/// </summary>
	protected GameObject[] mDiffBtnList = null;
	protected UILabel mRemainTimeLabel = null;

	////////////////////////////////////////////////////////////////
	/// UI 요소들 활성화/비활성화
	////////////////////////////////////////////////////////////////

	private void SetAllDayActive(bool bActive)
	{
		foreach (GameObject obj in mDaySelectList) {
			obj.SetActive (bActive);
		}
	}

	private void SetAllDiffBtnActive(bool bActive)
	{
		foreach (GameObject obj in mDiffBtnList) {
			// Each button's highlight is its child named Select; this hides all of them so the
			// caller can light one.
			obj.transform.FindChild ("Select").gameObject.SetActive (bActive);
		}
	}

	////////////////////////////////////////////////////////////////
	/// 버튼처리
	////////////////////////////////////////////////////////////////

	public void ClickBackButton()
	{
		GameManager.Instance.mUIBossGObj.SetActive (false);
		MainRootUI.HideAllShowUI (MainRootUI.UIType.Lobby);
	}

	public void ClickDiff01Button()
	{
		// The table returns null when no row matches today and this difficulty, so the selection
		// can become null here.
		mCurDailyDungeonData = GameManager.Instance.mDailyDungeonTable.Get(GameManager.Instance.miDay, DailyDungeonData.Difficulty.Easy );
		SetAllDiffBtnActive (false);
		mDiffBtnList[0].transform.FindChild ("Select").gameObject.SetActive (true);
	}

	public void ClickDiff02Button()
	{
		mCurDailyDungeonData = GameManager.Instance.mDailyDungeonTable.Get(GameManager.Instance.miDay, DailyDungeonData.Difficulty.Normal );
		SetAllDiffBtnActive (false);
		mDiffBtnList[1].transform.FindChild ("Select").gameObject.SetActive (true);
	}

	public void ClickDiff03Button()
	{
		mCurDailyDungeonData = GameManager.Instance.mDailyDungeonTable.Get(GameManager.Instance.miDay, DailyDungeonData.Difficulty.Hard );
		SetAllDiffBtnActive (false);
		mDiffBtnList[2].transform.FindChild ("Select").gameObject.SetActive (true);
	}

	public void ClickDiff04Button()
	{
		mCurDailyDungeonData = GameManager.Instance.mDailyDungeonTable.Get(GameManager.Instance.miDay, DailyDungeonData.Difficulty.Hero );
		SetAllDiffBtnActive (false);
		mDiffBtnList[3].transform.FindChild ("Select").gameObject.SetActive (true);
	}

	public void GoDungeon()
	{
		GameManager.Instance.mInstantUseItemList.Clear ();
		GameManager.Instance.LoadBattleField(BattleFieldType.DailyDungeon, mCurDailyDungeonData, null);
	}

	public void RechargeTicketGoDungeon()
	{
		// UseCubic reports whether the cost could be paid. Only then is the log packet sent, a
		// waiting popup shown, one ticket added and the dungeon loaded.
		if (GameManager.Instance.UseCubic (mCurDailyDungeonData.miCubic)) {
			// 네트웍 프로토콜을 보낸다. 던전입장 LOG 기록을 위해
			// TicketType(1-일일, 2-무한)
			NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_USE_CUBIC, new SendCubicUse(1, mCurDailyDungeonData.miCode, 0));
			GameManager.Instance.ShowWaitingPopup ("Waiting...", PacketType.PT_G_TCP_USE_CUBIC, null, null);
			GameManager.Instance.miDailyDungeonTicketCount++;
			GoDungeon ();
		} else {
			// When there is not enough cubic, confirming the popup runs the purchase callback
			// instead of entering.
			GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.DAILYDUNGEON_RECHARGE_INSUFFICIENCY_CUBIC, GameManager.Instance.BuyCubicCallback, null);
		}
	}

	public void ClickGoDungeonButton()
	{
		// 서버 기준 날짜로 체크한다.
		if (GameManager.Instance.IsServerDayResetTime () == true) {
			GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, LM.DAILYDUNGEON_CANNOT_GOFIELD_SERVER_DAYRESET, null, null);
		} else {
			// Checks run in order. A server day reset blocks entry. Next, the hero's level must
			// reach the row's miHeroLevel: a requirement of 30 with a level-25 hero shows the
			// level popup. Then a positive ticket count enters directly, and with no tickets the
			// player is offered entry for cubic.
			if (mCurDailyDungeonData.miHeroLevel <= GameManager.Instance.mUIHero.miLevel) {
				if (GameManager.Instance.miDailyDungeonTicketCount > 0) {
					GoDungeon ();
				} else {
					// The message places the row's cubic cost between two localized halves;
					// confirming calls RechargeTicketGoDungeon.
					string strMsg =
						LM.GetMsg (LM.DAILYDUNGEON_RECHARGE_ENTER01) + mCurDailyDungeonData.miCubic + LM.GetMsg (LM.DAILYDUNGEON_RECHARGE_ENTER02);
					GameManager.Instance.ShowMsgPopup (MsgPopupType.OKCancel, strMsg, RechargeTicketGoDungeon, null);
				}
			} else {
				GameManager.Instance.ShowMsgPopup (MsgPopupType.OK, LM.DAILYDUNGEON_CANNOT_GOFIELD_LESSHEROLEVEL, null, null);
			}
		}
	}

	private void SetLanguageUI()
	{
		// The Korean strings are keys passed to LM.GetDic. Labels are found by fixed child paths,
		// so renaming a child breaks these lookups.
		UILabel label = transform.Find ("Title/Name").GetComponent<UILabel> ();
		label.text = LM.GetDic ("일일 던전");

		label = mDiffBtnList [0].transform.FindChild ("DiffText").GetComponent<UILabel> ();
		label.text = LM.GetDic ("쉬움");

		label = mDiffBtnList [1].transform.FindChild ("DiffText").GetComponent<UILabel> ();
		label.text = LM.GetDic ("보통");

		label = mDiffBtnList [2].transform.FindChild ("DiffText").GetComponent<UILabel> ();
		label.text = LM.GetDic ("어려움");

		label = mDiffBtnList [3].transform.FindChild ("DiffText").GetComponent<UILabel> ();
		label.text = LM.GetDic ("영웅");

		label = transform.FindChild ("RightPanel/TicketBack/Text").GetComponent<UILabel>();
		label.text = LM.GetDic ("티켓 개수");

		label = transform.FindChild ("RightPanel/GoDungeonBtn/Text").GetComponent<UILabel>();
		label.text = LM.GetDic ("던전 입장");
	}

	public void Init()
	{
		SetLanguageUI ();
		GameManager.TweenPlay (this.transform);

		GameManager.Instance.mUIBossGObj.SetActive (true);
		// 난이도 Easy 부터 시작한다.
		if(mCurDailyDungeonData == null || mCurDailyDungeonData.miDay != GameManager.Instance.miDay)
		{
			// Runs on the first Init and whenever the day has changed since the last choice;
			// otherwise the earlier difficulty stays selected.
			ClickDiff01Button();
		}

		UILabel label = transform.Find ("RightPanel/TicketBack/TicketCountLabel").GetComponent<UILabel> ();
		// Shows the ticket count over a fixed maximum of one, e.g. 0 tickets gives 0/1.
		label.text = string.Format ("{0}/1", GameManager.Instance.miDailyDungeonTicketCount);

		// Boss 를 세운다.
		Transform bossPos = GameObject.Find ("/DungeonGate/BossPos").transform;
		// The boss model is placed at a scene object found by absolute path, then adjusted by name
		// for two specific models.
		GameManager.Instance.SetUIBossTransform(bossPos);
		if (GameManager.Instance.mUIBossGObj.name == "UIMarsran")
		{
			// Marsran 은 보정해준다
			GameManager.Instance.mUIBossGObj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		}
		else if(GameManager.Instance.mUIBossGObj.name == "UIZamiel")
		{
			// Zamiel 은 보정해준다
			GameManager.Instance.mUIBossGObj.transform.localPosition += new Vector3(0, -0.3f, 0);
		}

		// 보스네임
		BossData bossData = GameManager.Instance.mBossTable.Get (mCurDailyDungeonData.miBossCode);
		// The boss name comes from the boss table row given by the current selection's miBossCode.
		label = transform.Find ("BossName").GetComponent<UILabel>();
		label.text = bossData.mEngName;

		SetAllDayActive (false);
		mDaySelectList [GameManager.Instance.miDay - 1].SetActive (true);

		// 보상표시셋팅
		for (int i = 0; i < mDiffBtnList.Length; i++) {
			GameObject obj = mDiffBtnList [i];

			// Each button shows today's row for its own difficulty, looked up independently of the
			// current selection.
			DailyDungeonData dailyDungeonData = GameManager.Instance.mDailyDungeonTable.Get(GameManager.Instance.miDay, (DailyDungeonData.Difficulty)(i+1) );

			label = obj.transform.FindChild ("Level").GetComponent<UILabel> ();
			label.text = dailyDungeonData.miHeroLevel.ToString ();

			GameObject itemObj = obj.transform.FindChild ("Item").gameObject;
			UILabel itemNameLabel = obj.transform.FindChild ("ItemNameLabel").GetComponent<UILabel> ();
			UILabel goldLabel = obj.transform.FindChild ("GoldLabel").GetComponent<UILabel> ();

			// A positive miRewardItem shows an icon and the localized item name; otherwise the
			// gold label shows G plus the amount, e.g. 500 gives G500.
			if (dailyDungeonData.miRewardItem > 0) {
				itemObj.SetActive (true);
				itemNameLabel.gameObject.SetActive (true);
				goldLabel.gameObject.SetActive (false);

				Item item = new Item (dailyDungeonData.miRewardItem, 1);
				GameManager.Instance.SetItemIcon (itemObj, item, GameManager.SetItemIconEnableType.Keep, 1f);
				itemNameLabel.text = LM.GetDic (item.mItemData.mName);
			} else {
				itemObj.SetActive (false);
				itemNameLabel.gameObject.SetActive (false);
				goldLabel.gameObject.SetActive (true);
				goldLabel.text = "G" + dailyDungeonData.miRewardGold;
			}
		}
	}

	void Awake()
	{
		mDaySelectList = new GameObject[7];
		mDaySelectList [0] = transform.Find ("DayList/Day01/Select").gameObject;
		mDaySelectList [1] = transform.Find ("DayList/Day02/Select").gameObject;
		mDaySelectList [2] = transform.Find ("DayList/Day03/Select").gameObject;
		mDaySelectList [3] = transform.Find ("DayList/Day04/Select").gameObject;
		mDaySelectList [4] = transform.Find ("DayList/Day05/Select").gameObject;
		mDaySelectList [5] = transform.Find ("DayList/Day06/Select").gameObject;
		mDaySelectList [6] = transform.Find ("DayList/Day07/Select").gameObject;

		mDiffBtnList = new GameObject[4];
		mDiffBtnList [0] = transform.Find ("RightPanel/Diff01Btn").gameObject;
		mDiffBtnList [1] = transform.Find ("RightPanel/Diff02Btn").gameObject;
		mDiffBtnList [2] = transform.Find ("RightPanel/Diff03Btn").gameObject;
		mDiffBtnList [3] = transform.Find ("RightPanel/Diff04Btn").gameObject;

		mRemainTimeLabel = transform.FindChild ("RightPanel/RemainTimeLabel").GetComponent<UILabel> ();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 뒤로가기 버튼 처리
		if( GameManager.Instance.GetBackKeyDown(gameObject) )
		{
			ClickBackButton();
		}

		// 서버 기준 날짜로 체크한다.
		if (GameManager.Instance.IsServerDayResetTime () == true) {
			mRemainTimeLabel.text = LM.GetMsg (LM.DAILYDUNGEON_SERVER_DAYRESET);
		} else {
			int iYear = GameManager.Instance.mServerDateTime.Year;
			int iMonth = GameManager.Instance.mServerDateTime.Month;
			int iDay = GameManager.Instance.mServerDateTime.Day;

			// Time left runs to 23:59:59 on the server date. At 22:30:00 that is 89.98 minutes,
			// which the int cast truncates to 89 before formatting.
			System.DateTime rawDateTime = new System.DateTime (iYear, iMonth, iDay, 23, 59, 59);
			double fTotalMinutes = (rawDateTime - GameManager.Instance.mServerDateTime).TotalMinutes;
			mRemainTimeLabel.text = GameManager.GetTimeString((int)fTotalMinutes) + " " + LM.GetDic ("남음");
		}
	}


}
