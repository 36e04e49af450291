using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

// 영웅 테이블
public class HeroTable : TextParse
{
	public int miCount;
	private Dictionary<uint, HeroData> mHeroDataDic;

	// Columns: code, name, prefab, weapon type 1-3 (ItemType), HP, HP growth, SP, ATK, ATK growth,
	// DEF, critical, critical damage, boss damage %, gold drop up, item drop up, item gain range,
	// weapon ATK % 1-3, skill code 1-9.
	void ReadStringData(HeroData oHeroData, Queue StringList)
	{
		oHeroData.miCode				= Convert.ToUInt32(StringList.Dequeue());
		oHeroData.mName					= (string)StringList.Dequeue();
		oHeroData.mPrefabName			= (string)StringList.Dequeue();
		for (int i = 0; i < oHeroData.meWeaponTypeList.Length; i++)
		{
			oHeroData.meWeaponTypeList[i] = (ItemType)Convert.ToInt32(StringList.Dequeue());
		}
		oHeroData.miHP					= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miHPGrowth			= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miSP					= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miATK					= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miATKGrowth			= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miDEF					= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miCritical			= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miCDamage				= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miBossDamageRate		= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miGoldDropUp			= Convert.ToInt32(StringList.Dequeue());
		oHeroData.miItemDropUp			= Convert.ToInt32(StringList.Dequeue());
		oHeroData.mfItemGainRange		= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		for (int i = 0; i < oHeroData.miaWeaponATKRate.Length; i++)
		{
			oHeroData.miaWeaponATKRate[i] = Convert.ToInt32(StringList.Dequeue());
		}
		for (int i = 0; i < oHeroData.miaSkillCode.Length; i++)
		{
			oHeroData.miaSkillCode[i] = Convert.ToUInt32(StringList.Dequeue());
		}
	}

	public override void SetData()
	{
		mHeroDataDic = new Dictionary<uint, HeroData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			HeroData oHeroData = new HeroData();
			ReadStringData(oHeroData, StringList);

			// 중복되는 코드가 있으면 건너뛴다
			if (mHeroDataDic.ContainsKey(oHeroData.miCode))
				continue;

			mHeroDataDic.Add(oHeroData.miCode, oHeroData);
			++miCount;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	/// <summary>
	/// Korean rows use the full hero layout and only the name is taken; other languages hold code
	/// then name.
	/// </summary>
	public override void SetLanguageData(string LanguageStr)
	{
		foreach (Queue StringList in mStringArrayList)
		{
			if (LanguageStr == "Kor")
			{
				HeroData oHeroData = new HeroData();
				ReadStringData(oHeroData, StringList);

				Get(oHeroData.miCode).mName = oHeroData.mName;
			}
			else
			{
				uint Code			= Convert.ToUInt32(StringList.Dequeue());
				HeroData oHeroData	= Get(Code);
				oHeroData.mName		= (string)StringList.Dequeue();
			}
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public HeroData Get(uint iCode)
	{
		HeroData oHeroData;
		if (!mHeroDataDic.TryGetValue(iCode, out oHeroData))
			return null;

		return oHeroData;
	}

	/// <summary>
	/// Walks the dictionary in its enumeration order (the row order); out of range gives null.
	/// </summary>
	public HeroData GetByIndex(int iIndex)
	{
		Dictionary<uint, HeroData>.Enumerator itor = mHeroDataDic.GetEnumerator();
		int iCount = 0;
		while (itor.MoveNext())
		{
			if (iIndex == iCount)
				return itor.Current.Value;

			++iCount;
		}

		return null;
	}
}
