using UnityEngine;

public class ShopItemUI : MonoBehaviour {

    public ShopUI mShopUI;
    public int miIndex;

	/// <summary>
	/// miIndex is passed as a position for ShopUI.SetCurShopData.
	/// </summary>
	public void ClickShopItem()
    {
        mShopUI.SetCurShopData(miIndex);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
