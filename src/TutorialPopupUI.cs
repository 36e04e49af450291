/*
 * Tutorial overlay with a dialogue panel and a touch-input panel. Show takes a TutorialData row
 * and fills one of the two panels. The button handlers set the public mbNext and mbSkip flags
 * rather than acting directly. Awake caches child objects by fixed paths, so the prefab must
 * contain them.
 */
using UnityEngine;

public class TutorialPopupUI : MonoBehaviour
{
	GameObject mDialogueGObj = null;
	UILabel mTextLabel = null;
	GameObject mTouchInputGObj = null;	
	GameObject mMsgBackSpriteGObj	= null;
	GameObject mUserClickButtonGObj	= null;

	public bool mbClickAnywhere = false;

	public bool mbNext = false;
	public bool mbSkip = false;

	public bool mbExploreHeroOpen = false;

	public void ClickSkipButton()
	{
		mbSkip = true;
	}

	public void ClickDialogueNextButton()
	{
		mbNext = true;
	}

	/// <summary>
	/// A tap anywhere advances the tutorial only when the current row's target is "Anywhere".
	/// </summary>
	public void ClickAnywhere()
	{
		if(mbClickAnywhere)
			mbNext = true;
	}

	public void ClickUserClickButton()
	{
		mbNext = true;
	}

	/// <summary>
	/// Reparents under "/UI Root" at the origin and unit scale on every call, even when skipping.
	/// With mbSkip set, nothing else changes, mbNext included. A command other than "Dialogue" or
	/// "UserInput" leaves both panels as they were.
	/// </summary>
	public void Show(TutorialData oTutorialData)
	{
		transform.parent = GameObject.Find("/UI Root").transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		if(mbSkip)
			return;

		mbNext = false;

		if( oTutorialData.mCommand == "Dialogue" )
		{
			mDialogueGObj.SetActive(true);
			mTouchInputGObj.SetActive(false);
		
			UISprite oUISprite = mDialogueGObj.transform.FindChild("BackSprite").GetComponent<UISprite>();
			// The alpha is stored as 0 to 255 and mapped to 0 to 1: 128 gives about 0.5.
			oUISprite.color = new Color(1f, 1f, 1f, (float)oTutorialData.miBackAlpha/255f);

			mTextLabel.text = oTutorialData.mValue;
		}
		else if( oTutorialData.mCommand == "UserInput" )
		{
			mDialogueGObj.SetActive(false);
			mTouchInputGObj.SetActive(true);

			mMsgBackSpriteGObj.transform.localPosition = new Vector3(0, oTutorialData.mfMsgPos,0);

			UILabel oUILabel = mMsgBackSpriteGObj.transform.FindChild("MsgLabel").GetComponent<UILabel>();
			oUILabel.text = oTutorialData.mValue;

			// TargetObj 에 따른 ClickX, ClickY의 위치를 계산하여 설정하여준다.
			if(oTutorialData.mTargetObj == "RingItem")
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				GameObject RingItemGObj = oHeroManageUI.GetItemGridItemGObj(ITEMCODE.TUTORIAL_RING);
				Vector3 Pos = GameManager.GetUIRootPos(RingItemGObj.transform);
				Pos.x += 50f;
				Pos.y -= 50f;
				mUserClickButtonGObj.transform.localPosition = Pos;
			}
			else if(oTutorialData.mTargetObj == "ClawItem")
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				GameObject ClawItemGObj = oHeroManageUI.GetItemGridItemGObj(ITEMCODE.TUTORIAL_CLAW);
				Vector3 Pos = GameManager.GetUIRootPos(ClawItemGObj.transform);
				Pos.x += 50f;
				Pos.y -= 50f;
				mUserClickButtonGObj.transform.localPosition = Pos;
			}
			else if(oTutorialData.mTargetObj == "SkillUpButton")
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				GameObject SkillUpButtonGObj = oHeroManageUI.GetSkillGridSkillItemGObj(0);
				Transform SkillUpButtonTransform = SkillUpButtonGObj.transform.FindChild("SkillUpButton").transform;
				Vector3 Pos = GameManager.GetUIRootPos(SkillUpButtonTransform);
				mUserClickButtonGObj.transform.localPosition = Pos;
			}
			else
			{
				mUserClickButtonGObj.transform.localPosition = new Vector3(oTutorialData.mfClickX, oTutorialData.mfClickY,0);
			}


			// "Anywhere" is not one of the named targets above, so its button still goes to
			// mfClickX, mfClickY.
			if(oTutorialData.mTargetObj == "Anywhere")
			{
				mbClickAnywhere = true;
			}
			else
			{
				mbClickAnywhere = false;
			}
		}
	}

	void Awake()
	{
		// FindChild returns null for a missing child, and the next member access then throws.
		mDialogueGObj = transform.FindChild("Dialogue").gameObject;
		mTextLabel = mDialogueGObj.transform.FindChild("TextLabel").GetComponent<UILabel>();

		mTouchInputGObj = transform.FindChild("TouchInput").gameObject;
		mMsgBackSpriteGObj = mTouchInputGObj.transform.FindChild("MsgBackSprite").gameObject;
		mUserClickButtonGObj = mTouchInputGObj.transform.FindChild("UserClickButton").gameObject;

		UILabel oNameLabel = transform.FindChild("Dialogue/NameLabel").GetComponent<UILabel>();
		// The speaker name comes from the LM.GetDic lookup of a fixed key.
		oNameLabel.text = LM.GetDic("미리안");
		
		mbSkip = false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
