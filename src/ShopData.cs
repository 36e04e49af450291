/*
 * Holds one shop's settings. Code, name and icon are filled from parsed table text, while type,
 * reload costs and item count are copied from a received reference record through SetRefData, and
 * ShopTable counts mfRemainReloadTime down.
 */
using System;
using UnityEngine;


public class ShopData
{
    public enum Type { Infinity, BuyOne};

    public uint miCode;
    public string mName;
    public string mIcon;
    public Type meShopType;
    public int miReloadTime;
    public int miReloadGold;
    public int miReloadCubic;
    public int miItemCount;
    public uint[] miaShopItemCode;
    public uint[] miaItemCode;
    public Byte[] mBaShopItemBuyable;

    public float mfRemainReloadTime;

    public ShopData()
    {
    }

    public void SetRefData(ReceiveRefShop oReceiveRefShop)
    {
        miCode = oReceiveRefShop.miShopCode;
        // The number maps by enum order, so 0 gives Infinity and 1 gives BuyOne; mName and mIcon
        // are left as they were.
        meShopType = (Type)oReceiveRefShop.mBShopType;
        miReloadTime = (int)oReceiveRefShop.miReloadTime;
        miReloadGold = (int)oReceiveRefShop.miReloadGold;
        miReloadCubic = (int)oReceiveRefShop.miReloadCubic;
        miItemCount = oReceiveRefShop.msItemCount;
    }
}
