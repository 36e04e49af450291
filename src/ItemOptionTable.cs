/*
 * Loads item option rows from the parsed text queues into a dictionary keyed by option code. A
 * later language pass overwrites only the info text of options already loaded. SetData must run
 * before SetLanguageData, because the language pass finds each code through Get and writes into
 * the stored object. Each pass clears and drops mStringArrayList when it ends, so each one needs a
 * freshly parsed list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 아이템 옵션 테이블
public class ItemOptionTable : TextParse
{
	public int miCount;
	private Dictionary<uint, ItemOptionData> mItemOptionDataDic;

	// Columns: code, type (ItemOptionType), value1, value2, value3, cool time, info.
	void ReadStringData(ItemOptionData oItemOptionData, Queue StringList)
	{
		oItemOptionData.miCode			= Convert.ToUInt32(StringList.Dequeue());
		// The type column is an integer cast straight to the enum, so a number with no matching
		// member is kept without error.
		oItemOptionData.meType			= (ItemOptionType)Convert.ToInt32(StringList.Dequeue());
		oItemOptionData.miValue1		= Convert.ToInt32(StringList.Dequeue());
		oItemOptionData.miValue2		= Convert.ToInt32(StringList.Dequeue());
		oItemOptionData.miValue3		= Convert.ToInt32(StringList.Dequeue());
		oItemOptionData.miCoolTime		= Convert.ToInt32(StringList.Dequeue());
		oItemOptionData.mInfo			= (string)StringList.Dequeue();
	}

	public override void SetData()
	{
		mItemOptionDataDic = new Dictionary<uint, ItemOptionData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			ItemOptionData oItemOptionData = new ItemOptionData();
			// The whole row is read before the duplicate check, so the first row with a code wins
			// and later ones are dropped; miCount counts only the rows kept.
			ReadStringData(oItemOptionData, StringList);

			// 중복되는 코드가 있으면 건너뛴다
			if (mItemOptionDataDic.ContainsKey(oItemOptionData.miCode))
				continue;

			mItemOptionDataDic.Add(oItemOptionData.miCode, oItemOptionData);
			++miCount;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	/// <summary>
	/// Korean rows use the full layout and only the info is taken; other languages hold code then
	/// info.
	/// </summary>
	public override void SetLanguageData(string LanguageStr)
	{
		foreach (Queue StringList in mStringArrayList)
		{
			if (LanguageStr == "Kor")
			{
				ItemOptionData oItemOptionData = new ItemOptionData();
				ReadStringData(oItemOptionData, StringList);

				// The Korean row is parsed in full only to reach its last column, and the other
				// values are thrown away; Get returns null for a code that SetData did not load.
				Get(oItemOptionData.miCode).mInfo = oItemOptionData.mInfo;
			}
			else
			{
				uint Code						= Convert.ToUInt32(StringList.Dequeue());
				ItemOptionData oItemOptionData	= Get(Code);
				oItemOptionData.mInfo			= (string)StringList.Dequeue();
			}
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public ItemOptionData Get(uint iCode)
	{
		ItemOptionData oItemOptionData;
		if (!mItemOptionDataDic.TryGetValue(iCode, out oItemOptionData))
			return null;

		return oItemOptionData;
	}
}
