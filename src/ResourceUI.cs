/*
 * Resource-bar button handlers: the cubic and gold buttons each store a shop type as the shop UI's
 * current index, then ask the main UI to switch to the shop screen.
 */
using UnityEngine;

public class ResourceUI : MonoBehaviour {
       public void    ClickAddActionPointButton()
    {
    }
    public void    ClickAddCubicButton()
    {
        // The enum value is cast to int because the shop keeps its current tab as a plain index.
        MainRootUI.mShopUI.GetComponent<ShopUI>().miCurShopIndex = (int)ShopUI.ShopType.CubicShop;
        MainRootUI.HideAllShowUI(MainRootUI.UIType.Shop);
    }
    public void    ClickAddGoldButton()
    {
        MainRootUI.mShopUI.GetComponent<ShopUI>().miCurShopIndex = (int)ShopUI.ShopType.GoldShop;
        MainRootUI.HideAllShowUI(MainRootUI.UIType.Shop);
    }
    
	// Use this for initialization
    private void    Start()
    {
    }

    // Update is called once per frame
    private void    Update()
	{
	}
}
