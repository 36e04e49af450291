/*
 * Builds the mail popup from GameManager's mail list and takes one mail at a time from the server.
 * Awake caches the row prefab, the scroll view and its grid, and sets the fixed labels. Show hangs
 * the popup under "/UI Root" and adds one MailItemUI row per mail. GetMail remembers the clicked
 * row in mGetMailItemUI before sending, because the waiting popup's callback,
 * EndReceiveMailGetItem, reads that field to know which mail to pay out and remove.
 */
using UnityEngine;

/// <summary>
/// The mails of GameManager.mMailList (GameManager.ShowMailPopup), a row each (prefab
/// "UI/Prefab/MailItem", MailItemUI) with its sender, reward and receive date. A row's button
/// takes the mail from the server (PT_G_TCP_MAIL_GET_ITEM); then its reward is added as
/// GameManager.AddReward adds it and the mail leaves the list.
/// </summary>
public class MailPopupUI : MonoBehaviour
{
	GameObject mMailItemPrefab;
	GameObject mScrollViewGObj;
	GameObject mGridGObj;
	/// <summary>
	/// Holds only the latest clicked row; it is set by GetMail and read when the answer arrives.
	/// </summary>
	MailItemUI mGetMailItemUI;

	public void Show()
	{
		// Reparenting keeps the world transform, so local position and scale are reset to centre
		// the popup at unit size under the UI root.
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		foreach ( Mail oMail in GameManager.Instance.mMailList )
		{
			GameObject oMailItemGObj = (GameObject)Instantiate( mMailItemPrefab );
			oMailItemGObj.transform.parent = mGridGObj.transform;
			// After reparenting under the grid, the row's scale is reset to one so it is not
			// shrunk or stretched by the parent's scale.
			oMailItemGObj.transform.localScale = Vector3.one;

			MailItemUI oMailItemUI = oMailItemGObj.GetComponent<MailItemUI>();
			oMailItemUI.mMailPopupUI = this;
			oMailItemUI.mMail = oMail;

			oMailItemGObj.transform.FindChild( "NickLabel" ).GetComponent<UILabel>().text = oMail.mSenderNick;
			oMailItemGObj.transform.FindChild( "DateLabel" ).GetComponent<UILabel>().text = oMail.mReceiveDate.ToString( "yyyy.MM.dd HH:mm" );
			oMailItemGObj.transform.FindChild( "GetButton/NameLabel" ).GetComponent<UILabel>().text = LM.GetDic( "보상 받기" );

			// 보상 : 골드, 큐빅 또는 아이템과 그 수
			UILabel oRewardLabel = oMailItemGObj.transform.FindChild( "RewardLabel" ).GetComponent<UILabel>();
			// Gold and cubic show the amount, then the word; any other reward type is read as an
			// item, looked up by miItemCode and shown as name and count, e.g. value 3 gives
			// "<name> x3".
			if ( oMail.meRewardType == RewardType.AddGold )
			{
				oRewardLabel.text = oMail.miValue + " " + LM.GetDic( "골드" );
			}
			else if ( oMail.meRewardType == RewardType.AddCubic )
			{
				oRewardLabel.text = oMail.miValue + " " + LM.GetDic( "큐빅" );
			}
			else
			{
				oRewardLabel.text = LM.GetDic( GameManager.Instance.mItemTable.Get( oMail.miItemCode ).mName ) + " x" + oMail.miValue;
			}
		}

		// Rows are laid out and the list scrolled back to the top only after all rows exist.
		mGridGObj.GetComponent<UIGrid>().Reposition();
		mScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();
	}

	public void GetMail( MailItemUI oMailItemUI )
	{
		mGetMailItemUI = oMailItemUI;
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_MAIL_GET_ITEM, new SendMailGetItem( oMailItemUI.mMail.mlMailIndex ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_MAIL_GET_ITEM, EndReceiveMailGetItem );
	}

	public void EndReceiveMailGetItem()
	{
		Mail oMail = mGetMailItemUI.mMail;
		// The reward is built from the mail's own fields, not from the server's answer, then
		// handed to AddReward.
		RewardData oRewardData = new RewardData();
		oRewardData.meRewardType = oMail.meRewardType;
		oRewardData.miItemCode = oMail.miItemCode;
		oRewardData.miValue = (int)oMail.miValue;
		GameManager.Instance.AddReward( oRewardData );

		GameManager.Instance.mMailList.Remove( oMail );
		// The row is hidden rather than destroyed, and the grid is laid out again.
		mGetMailItemUI.gameObject.SetActive( false );
		mGridGObj.GetComponent<UIGrid>().Reposition();
	}

	public void ClickCloseButton()
	{
		GameManager.Instance.HideMailPopup();
	}

	void Awake()
	{
		mMailItemPrefab = Resources.Load<GameObject>( "UI/Prefab/MailItem" );
		mScrollViewGObj = transform.FindChild( "ScrollView" ).gameObject;
		mGridGObj = mScrollViewGObj.transform.FindChild( "Grid" ).gameObject;

		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "우편함" );

		oLabel = transform.FindChild( "CloseButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "닫기" );
	}

	void Update()
	{
		// The back key closes the popup the same way as the close button.
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickCloseButton();
		}
	}
}
