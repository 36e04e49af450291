using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 아이템 등급 테이블
public class ItemGradeTable : TextParse
{
	public int miCount;
	private Dictionary<int, ItemGradeData> mItemGradeDataDic;

	// Columns: grade, stat rate %, enhance stat rate %, max enhance, enhance value as material.
	void ReadStringData(ItemGradeData oItemGradeData, Queue StringList)
	{
		oItemGradeData.mBGrade				= Convert.ToByte(StringList.Dequeue());
		oItemGradeData.miStatRate			= Convert.ToInt32(StringList.Dequeue());
		oItemGradeData.miEnhanceStatRate	= Convert.ToInt32(StringList.Dequeue());
		oItemGradeData.miMaxEnhance			= Convert.ToInt32(StringList.Dequeue());
		oItemGradeData.miEnhanceValue		= Convert.ToInt32(StringList.Dequeue());
	}

	public override void SetData()
	{
		mItemGradeDataDic = new Dictionary<int, ItemGradeData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			ItemGradeData oItemGradeData = new ItemGradeData();
			ReadStringData(oItemGradeData, StringList);

			// 중복되는 등급이 있으면 건너뛴다
			if (mItemGradeDataDic.ContainsKey(oItemGradeData.mBGrade))
				continue;

			mItemGradeDataDic.Add(oItemGradeData.mBGrade, oItemGradeData);
			++miCount;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public ItemGradeData Get(int iGrade)
	{
		ItemGradeData oItemGradeData;
		if (!mItemGradeDataDic.TryGetValue(iGrade, out oItemGradeData))
			return null;

		return oItemGradeData;
	}

	/// <summary>
	/// The enhance the materials give together: each adds its grade's miEnhanceValue.
	/// </summary>
	public int GetEnhanceValue(List<Item> EnhanceMaterialItemList)
	{
		int iEnhance = 0;
		foreach (Item oItem in EnhanceMaterialItemList)
		{
			iEnhance += Get(oItem.miGrade).miEnhanceValue;
		}

		return iEnhance;
	}
}
