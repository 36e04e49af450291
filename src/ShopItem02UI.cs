using UnityEngine;

/// <summary>
/// One goods row of the shop (ShopItem02 prefab). ShopUI sets the row's index in the current
/// shop and, for the one-time shop, the item it sells; mItem is null for cubic, gold and
/// treasure box rows.
/// </summary>
public class ShopItem02UI : MonoBehaviour
{
	public Item mItem;
	public ShopUI mShopUI;
	public int miIndex;

	public void ClickBuyButton()
	{
		mShopUI.BuyShopItem( miIndex );
	}

	// 판매 아이템의 정보 보기
	public void ClickItem()
	{
		if ( mItem != null )
		{
			GameManager.Instance.ShowItemPopup( 0.0f, 0.0f, mItem, ItemPopupType.Info, MainRootUI.UIType.Shop );
		}
	}
}
