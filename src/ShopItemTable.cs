/*
 * Keeps ShopItemData records keyed by miShopItemCode, filled one at a time through AddShopItemData
 * and looked up with Get, which returns null for an unknown code.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemTable : TextParse
{
    private Dictionary<uint, ShopItemData> mShopItemDataDic = new Dictionary<uint, ShopItemData>();

    public ShopItemTable()
    {

    }

    public void AddShopItemData(ShopItemData oShopItemData)
    {
        // Dictionary.Add throws if this code was already added.
        mShopItemDataDic.Add(oShopItemData.miShopItemCode, oShopItemData);
    }

    public ShopItemData Get(uint iCode)
    {
        ShopItemData oShopItemData;

        if (mShopItemDataDic.TryGetValue(iCode, out oShopItemData))
        {
            return oShopItemData;
        }

        return null;
    }
}
