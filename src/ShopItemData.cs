using System;
using UnityEngine;


/// <summary>
/// A shop item as the server sends it; the price that is above 0 (gold, cubic or cash) is the one
/// the buy uses.
/// </summary>
public class ShopItemData
{
    public uint miShopItemCode;
    public byte mBGrade;        // 캐쉬 상품의 할인 %
    public uint miGold;         // 골드 상품 ( 0보다 크면 골드를 산다 )
    public uint miCubic;        // 큐빅 상품의 큐빅 수
    public int miItemCount;     // 아이템 개수
    public uint miPriceGold;
    public uint miPriceCubic;
    public uint miPriceCash;

    public ShopItemData()
    {
    }

    public void SetRefData(ReceiveRefShopItem oReceiveRefShopItem)
    {
        miShopItemCode = oReceiveRefShopItem.miShopItemCode;
        mBGrade = oReceiveRefShopItem.mBGrade;
        miGold = oReceiveRefShopItem.miGold;
        miCubic = oReceiveRefShopItem.miCubic;
        miItemCount = oReceiveRefShopItem.msItemCount;
        miPriceGold = oReceiveRefShopItem.miPriceGold;
        miPriceCubic = oReceiveRefShopItem.miPriceCubic;
        miPriceCash = oReceiveRefShopItem.miPriceCash;
    }
}
