/*
 * Shows one reward that has already been given. Show attaches the popup under the UI root and
 * writes the caller's title. It then fills the item slot from the item table for an item reward,
 * or with a fixed gold or cubic icon and the amount. Awake only localizes the OK label, and both
 * the OK button and the back key close the popup through GameManager.
 */
using UnityEngine;

/// <summary>
/// Shows one reward (GameManager.ShowRewardPopup): an item with its count, or an amount of gold
/// or cubic. The reward has already been given when the popup opens.
/// </summary>
public class RewardPopupUI : MonoBehaviour
{
	public void ClickOKButton()
	{
		GameManager.Instance.HideRewardPopup();
	}

	public void Show( string Title, RewardData oRewardData )
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		UILabel oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = Title;

		GameObject ItemGObj = transform.FindChild( "Item" ).gameObject;
		UILabel oNameLabel = transform.FindChild( "NameLabel" ).GetComponent<UILabel>();
		UILabel oCountLabel = ItemGObj.transform.FindChild( "StatusLabel" ).GetComponent<UILabel>();

		// An item reward builds a temporary Item from the code and count, only to reuse
		// SetItemIcon and read the item's name.
		if ( oRewardData.meRewardType == RewardType.Item )
		{
			Item oItem = new Item();
			oItem.SetItemData( oRewardData.miItemCode, oRewardData.miValue );
			GameManager.Instance.SetItemIcon( ItemGObj, oItem, GameManager.SetItemIconEnableType.Enable );

			oNameLabel.text = LM.GetDic( oItem.mItemData.mName );
			// A count of 1 shows no number; a value of 3 shows a yellow 3 in NGUI colour markup.
			if ( oRewardData.miValue > 1 )
			{
				oCountLabel.text = "[ffff00]" + oRewardData.miValue + "[-]";
			}
			else
			{
				oCountLabel.text = string.Empty;
			}
		}
		else
		{
			// Gold and cubic show the first shop icon of their kind.
			GameManager.Instance.SetItemIcon( ItemGObj, null, GameManager.SetItemIconEnableType.Enable );
			UITexture oIconTexture = ItemGObj.transform.FindChild( "Icon" ).GetComponent<UITexture>();
			if ( oRewardData.meRewardType == RewardType.AddGold )
			{
				oIconTexture.mainTexture = Resources.Load( "UI/Static Sprite/Item/ShopGold001" ) as Texture;
				oNameLabel.text = oRewardData.miValue + " " + LM.GetDic( "골드" );
			}
			else if ( oRewardData.meRewardType == RewardType.AddCubic )
			{
				oIconTexture.mainTexture = Resources.Load( "UI/Static Sprite/Item/ShopCubic001" ) as Texture;
				oNameLabel.text = oRewardData.miValue + " " + LM.GetDic( "큐빅" );
			}
			// Any other reward type keeps the earlier name text; only the count is cleared.
			oCountLabel.text = string.Empty;
		}
	}

	void Awake()
	{
		UILabel oLabel = transform.FindChild( "OKButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "확인" );
	}

	void Update()
	{
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickOKButton();
		}
	}
}
