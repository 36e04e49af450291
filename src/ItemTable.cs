/*
 * Loads item definitions from parsed text rows into a dictionary keyed by reference code and
 * answers lookups. SetData builds the table and counts its entries; SetLanguageData then replaces
 * each item's mInfo with localized text from a second set of rows. Both consume the rows in
 * mStringArrayList and then null it, so each needs a freshly filled list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ItemTable : TextParse
{
    /// <summary>
    /// Filled by SetData; Get remaps most codes before looking them up here.
    /// </summary>
    protected Dictionary<uint, ItemData> mItemDataDic;

    /// <summary>
    /// Counts stored codes whose value divided by 100000000 is below 7 and whose last four digits
    /// are below 9000.
    /// </summary>
    public int miEquipCount;
    public int miCount;

    /// <summary>
    /// Dequeues exactly 18 fields in column order, so each row must hold them in that order; the
    /// queue is left consumed.
    /// </summary>
    private void ReadStringData(ItemData oItemData, Queue StringList)
    {
        oItemData.miRefCode          = Convert.ToUInt32(StringList.Dequeue());
        oItemData.mName              = (string)StringList.Dequeue();
        oItemData.mIconRightWeapon   = (string)StringList.Dequeue();
        oItemData.mLeftWeapon        = (string)StringList.Dequeue();
        oItemData.meItemType         = (ItemType)Convert.ToInt32(StringList.Dequeue());
        oItemData.miATK              = Convert.ToInt32(StringList.Dequeue());
        oItemData.miDEF              = Convert.ToInt32(StringList.Dequeue());
        oItemData.miHP               = Convert.ToInt32(StringList.Dequeue());
        oItemData.miPrice            = Convert.ToInt32(StringList.Dequeue());
        oItemData.miCritical         = Convert.ToInt32(StringList.Dequeue());
        oItemData.miCDamage          = Convert.ToInt32(StringList.Dequeue());
        oItemData.miSpeed            = Convert.ToInt32(StringList.Dequeue());
        oItemData.miOption1          = Convert.ToUInt32(StringList.Dequeue());
        oItemData.miOption2          = Convert.ToUInt32(StringList.Dequeue());
        oItemData.miOption3          = Convert.ToUInt32(StringList.Dequeue());
        oItemData.miOption4          = Convert.ToUInt32(StringList.Dequeue());
        oItemData.miOption5          = Convert.ToUInt32(StringList.Dequeue());
        oItemData.mInfo              = (string)StringList.Dequeue();
    }

    public override void SetData()
    {
        mItemDataDic = new Dictionary<uint, ItemData>();
        miEquipCount = 0;
        miCount = 0;
        
        foreach(Queue StringList in mStringArrayList)
        {
            ItemData oItemData = new ItemData();
            ReadStringData(oItemData, StringList);

            // Duplicate codes are skipped, so the first row for a code wins and is the only one
            // counted.
            if (mItemDataDic.ContainsKey(oItemData.miRefCode) == true)
            {
                continue;
            }

            // 장비아이템 개수 증가
            uint uiCategory = oItemData.miRefCode / 100000000;
            // E.g. 100004603 gives category 1 and index 4603 and is counted; 900001001 has
            // category 9 and is not.
            uint uiIndex    = oItemData.miRefCode % 10000;
            if (uiCategory < 7 &&
                uiIndex < 9000 )
            {
                ++miEquipCount;
            }

            mItemDataDic.Add(oItemData.miRefCode, oItemData);
            ++miCount;
        }

        mStringArrayList.Clear();
        mStringArrayList = null;
    }

	
    public override void SetLanguageData(string LanguageStr)
    {
        foreach(Queue StringList in mStringArrayList)
        {
           
            // Korean rows use the full item layout and only their mInfo is copied; other languages
            // give just the code and the text. Every code must resolve through Get.
            if(LanguageStr == "Kor")
            {
                ItemData oItemData = new ItemData();
                ReadStringData(oItemData, StringList);

                ItemData oData = Get(oItemData.miRefCode);

                oData.mInfo    = oItemData.mInfo;
            }
            else
            {
                uint uiUID              = Convert.ToUInt32(StringList.Dequeue());
                ItemData oItemData      = Get(uiUID);

                oItemData.mInfo = (string)StringList.Dequeue();

            }
        }

        mStringArrayList.Clear();
        mStringArrayList = null;
    }

    public ItemData Get(uint iCode)
    {
        ItemData oItemData;

        // Codes whose value divided by 100000000 is below 9, including those under 100000000,
        // collapse to 100000000 plus their last four digits: 300004603 and 4603 both look up
        // 100004603, while 900001003 is used unchanged.
        uint uiCategory = iCode / 100000000;
        if (uiCategory < 9)
        {
            iCode = 100000000 + iCode % 10000;
        }

        if (mItemDataDic.TryGetValue(iCode, out oItemData) == false)
        {
            return null;
        }

        return oItemData;
    }

    public ItemData GetByIndex(int iIndex)
    {
        // Walks the dictionary in its enumeration order, which Dictionary does not define, and
        // returns null for a negative or too-large index.
        IDictionaryEnumerator enumerator = (IDictionaryEnumerator)mItemDataDic.GetEnumerator();

        int iNowIndex = 0;
        while (enumerator.MoveNext())
        {
            if (iNowIndex == iIndex)
            {
                return (ItemData)enumerator.Value;
            }
            iNowIndex++;
        }

        return null;
    }

	/// <summary>
	/// Returns the dictionary itself, so any change a caller makes changes this table.
	/// </summary>
	public Dictionary<uint, ItemData> GetItemDic()
    {
        return mItemDataDic;
    }
}
