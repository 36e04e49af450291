/*
 * Builds the shop catalogue from parsed text rows, each queue holding a code, a name and an icon
 * in that order. SetData creates the entries, and SetLanguageData then overwrites names in place,
 * so it needs SetData to have run first; both discard the parsed rows when done. ReduceReloadTime
 * counts down each shop's reload timer on every call, and Get and GetByIndex look shops up by code
 * or by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopTable : TextParse
{
    public int miCount;

    private Dictionary<uint, ShopData> mShopDataDic;

    private void ReadStringData(ShopData oShopData, Queue StringList)
    {
        oShopData.miCode = Convert.ToUInt32(StringList.Dequeue());
        oShopData.mName = (string)StringList.Dequeue();
        oShopData.mIcon = (string)StringList.Dequeue();
    }

    public override void SetData()
    {
        ShopData oShopData;

        mShopDataDic = new Dictionary<uint, ShopData>();
        miCount = 0;
        foreach (Queue StringList in mStringArrayList)
        {
            oShopData = new ShopData();

            ReadStringData(oShopData, StringList);

            // When a code repeats, the first row wins and the later one is skipped, so miCount
            // counts unique codes only.
            if (mShopDataDic.ContainsKey(oShopData.miCode))
            {
                continue;
            }

            mShopDataDic.Add(oShopData.miCode, oShopData);
            miCount++;
        }

        mStringArrayList.Clear();
        mStringArrayList = null;
    }

    public override void SetLanguageData(string LanguageStr)
    {
        foreach (Queue StringList in mStringArrayList)
        {
            // For "Kor" each row has the full code, name and icon layout and only the name is
            // kept; for any other language a row gives just the code and then the name.
            if (LanguageStr == "Kor")
            {
                ShopData oShopDataKor = new ShopData();
                ReadStringData(oShopDataKor, StringList);
                ShopData oShopData = Get(oShopDataKor.miCode);
                oShopData.mName = oShopDataKor.mName;
            }
            else
            {
                uint iCode = Convert.ToUInt32(StringList.Dequeue());
                ShopData oShopData = Get(iCode);
                oShopData.mName = (string)StringList.Dequeue();
            }
        }

        mStringArrayList.Clear();
        mStringArrayList = null;
    }

    public void ReduceReloadTime(float fDeltaTime)
    {
        ShopData oShopData;

        IDictionaryEnumerator oIDEnum = (IDictionaryEnumerator)mShopDataDic.GetEnumerator();

        while (oIDEnum.MoveNext())
        {
            oShopData = (ShopData)oIDEnum.Value;
            // Timers already at zero are left alone; for example, 0.5 left with a 0.8 delta gives
            // -0.3, which is clamped to 0.
            if (oShopData.mfRemainReloadTime > 0.0f)
            {
                oShopData.mfRemainReloadTime -= fDeltaTime;
                if (oShopData.mfRemainReloadTime < 0.0f)
                {
                    oShopData.mfRemainReloadTime = 0.0f;
                }
            }
        }
    }

    public bool IsNewReload()
    {
        return false;
    }

    public ShopData Get(uint iCode)
    {
        ShopData oShopData;

        if (mShopDataDic.TryGetValue(iCode, out oShopData))
        {
            return oShopData;
        }

        return null;
    }

    public ShopData GetByIndex(int iIndex)
    {
        IDictionaryEnumerator oIDEnum = (IDictionaryEnumerator)mShopDataDic.GetEnumerator();
        int iCount = 0;

        // Counts positions in the dictionary's own enumeration order, so an index below 0 or at
        // least miCount returns null.
        while (oIDEnum.MoveNext())
        {
            if (iCount == iIndex)
            {
                return (ShopData)oIDEnum.Value;
            }
            iCount++;
        }

        return null;
    }
}
