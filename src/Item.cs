using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// An item the user holds. Equipment codes are grade * 100000000 + enhance * 10000 + index, e.g.
/// 300204603 is grade 3, enhance 20 of the base item 100004603 (the item table row). Consumable
/// codes (9xxxxxxxx) have no grade or enhance and stack by miCount.
/// </summary>
public class Item
{
    public uint miCode;
    public int miCount;
    public int miGrade;
    public int miEnhance;
    public bool mbEquip;
    // Whether the current hero can use it (the popups show their buttons only then).
    public bool mbEquipable;
    public ItemData mItemData;

    // Each item runs its own copy of its options (cool time, apply time).
    private List<ItemOptionData> mItemOptionDataList = null;

    public Item()
    {
    }

    public Item(uint iCode)
    {
        SetItemData(iCode, 1);
    }

    public Item(uint iCode, int iCount)
    {
        SetItemData(iCode, iCount);
    }

    public void SetItemData(uint iCode, int iCount)
    {
        miCode = iCode;
        miCount = iCount;
        mbEquip = false;
        mbEquipable = true;
        mItemOptionDataList = null;

        mItemData = GameManager.Instance.mItemTable.Get(iCode);

        if (iCode / 100000000 == (uint)DEF.ITEM_TYPE_CODE.Consum)
        {
            miGrade = 0;
            miEnhance = 0;
        }
        else
        {
            miGrade = (int)(iCode / 100000000);
            miEnhance = (int)(iCode % 100000000 / 10000);
        }
    }

    /// <summary>
    /// Rebuilds miCode from miGrade and miEnhance, keeping the base index (after an enhance or an
    /// evolve). The options are gathered again, as a new grade may open more.
    /// </summary>
    public void SetFullItemCode()
    {
        miCode = (uint)miGrade * 100000000 + (uint)miEnhance * 10000 + miCode % 10000;
        mItemOptionDataList = null;
    }

    public bool IsEquipItem()
    {
        return miCode / 100000000 != (uint)DEF.ITEM_TYPE_CODE.Consum;
    }

    /// <summary>
    /// The share of the grade's full enhance reached with iAddEnhance more, at most 1. Example:
    /// enhance 20 + 10 of a grade whose max is 60 gives 0.5.
    /// </summary>
    public float GetEnhanceProgress(int iAddEnhance)
    {
        ItemGradeData oItemGradeData = GameManager.Instance.mItemGradeTable.Get(miGrade);

        float fProgress = (float)(miEnhance + iAddEnhance) / oItemGradeData.miMaxEnhance;
        if (fProgress > 1.0f)
        {
            fProgress = 1.0f;
        }

        return fProgress;
    }

    public int GetATK(int iAddEnhance = 0)
    {
        return GetStatus(mItemData.miATK, iAddEnhance);
    }

    public int GetDEF(int iAddEnhance = 0)
    {
        return GetStatus(mItemData.miDEF, iAddEnhance);
    }

    public int GetHP(int iAddEnhance = 0)
    {
        return GetStatus(mItemData.miHP, iAddEnhance);
    }

    /// <summary>
    /// The table value times the grade's rate, plus the enhance bonus. Example: ATK 100, rate
    /// 200 %, enhance rate 50 %, progress 0.5 gives 200 + 200 * 50 / 100 * 0.5 = 250.
    /// </summary>
    protected int GetStatus(int iBaseValue, int iAddEnhance)
    {
        ItemGradeData oItemGradeData = GameManager.Instance.mItemGradeTable.Get(miGrade);

        int iValue = iBaseValue * oItemGradeData.miStatRate / 100;
        iValue += (int)(iValue * oItemGradeData.miEnhanceStatRate / 100 * GetEnhanceProgress(iAddEnhance));

        return iValue;
    }

    /// <summary>
    /// Adds the options this item has opened: option 1 always, option 2 from grade 3 (B), option 3
    /// from grade 5 (S) and option 4 at grade 6 (SS), as the item popup shows them.
    /// </summary>
    public void AddItemOptionDataList(List<ItemOptionData> ItemOptionDataList)
    {
        if (mItemOptionDataList == null)
        {
            mItemOptionDataList = new List<ItemOptionData>();
            AddItemOption(mItemData.miOption1, 1);
            AddItemOption(mItemData.miOption2, 3);
            AddItemOption(mItemData.miOption3, 5);
            AddItemOption(mItemData.miOption4, 6);
        }

        foreach (ItemOptionData oItemOptionData in mItemOptionDataList)
        {
            ItemOptionDataList.Add(oItemOptionData);
        }
    }

    private void AddItemOption(uint iOptionCode, int iOpenGrade)
    {
        if (iOptionCode == 0 || miGrade < iOpenGrade)
        {
            return;
        }

        ItemOptionData oItemOptionData = GameManager.Instance.mItemOptionTable.Get(iOptionCode);
        if (oItemOptionData != null)
        {
            mItemOptionDataList.Add(oItemOptionData.Clone());
        }
    }

    public static string GetItemGradeString(int iGrade)
    {
        switch (iGrade)
        {
            case 1: return LM.GetDic("D 등급");
            case 2: return LM.GetDic("C 등급");
            case 3: return LM.GetDic("B 등급");
            case 4: return LM.GetDic("A 등급");
            case 5: return LM.GetDic("S 등급");
            case 6: return LM.GetDic("SS 등급");
        }

        return string.Empty;
    }

    public static string GetItemTypeString(ItemType eItemType)
    {
        switch (eItemType)
        {
            case ItemType.OneHandSword: return LM.GetDic("한손검");
            case ItemType.TwoHandSword: return LM.GetDic("양손검");
            case ItemType.Dagger:       return LM.GetDic("단검");
            case ItemType.Claw:         return LM.GetDic("클로");
            case ItemType.Pistol:       return LM.GetDic("권총");
            case ItemType.Rifle:        return LM.GetDic("라이플");
            case ItemType.Armor:        return LM.GetDic("갑옷");
            case ItemType.Nacklace:     return LM.GetDic("목걸이");
            case ItemType.Ring:         return LM.GetDic("반지");
            case ItemType.RestEqipment: return LM.GetDic("장비");
            case ItemType.Use:          return LM.GetDic("소모품");
            case ItemType.EvolveStone:  return LM.GetDic("진화석");
            case ItemType.Gold:         return LM.GetDic("골드");
            case ItemType.Gem:          return LM.GetDic("보석");
            case ItemType.ItemBox:      return LM.GetDic("아이템 상자");
        }

        return string.Empty;
    }
}
