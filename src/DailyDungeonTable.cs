/*
 * Loads daily dungeon rows from the parsed text rows held by the TextParse base into a dictionary
 * keyed by code, then answers lookups by code, by day and difficulty, or by position. SetData must
 * run before SetLanguageData, because the language pass looks up existing entries and only
 * overwrites their names.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class DailyDungeonTable : TextParse
{
	public int miCount;

	private Dictionary<uint, DailyDungeonData> mDailyDungeonDataDic;

	/// <summary>
	/// Consumes the first three fields of a row in a fixed order: code, name, wave level. A row
	/// with fewer fields makes Dequeue throw.
	/// </summary>
	private void ReadStringData(DailyDungeonData oDailyDungeonData, Queue StringList)
	{
		oDailyDungeonData.miCode = Convert.ToUInt32 (StringList.Dequeue ());
		oDailyDungeonData.mName = (string)(StringList.Dequeue ());
		oDailyDungeonData.miWaveLevel = Convert.ToInt32 (StringList.Dequeue ());
	}

	public override void SetData()
	{
		mDailyDungeonDataDic = new Dictionary<uint, DailyDungeonData>();

		miCount = 0;
		foreach(Queue StringList in mStringArrayList)
		{
			DailyDungeonData oDailyDungeonData = new DailyDungeonData();
			ReadStringData(oDailyDungeonData, StringList);

			// When codes repeat, the first row is kept, so miCount counts distinct codes only.
			if(mDailyDungeonDataDic.ContainsKey(oDailyDungeonData.miCode) == true)
			{
				continue;
			}
			else
			{
				mDailyDungeonDataDic.Add(oDailyDungeonData.miCode, oDailyDungeonData);
				miCount++;
			}
		}

		// The rows are dropped after loading, so the base must refill mStringArrayList before
		// another SetData or SetLanguageData, or the foreach meets null.
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public override void SetLanguageData(string LanguageStr)
	{
		foreach(Queue StringList in mStringArrayList)
		{
			// A Kor row has the full data layout and only its name is copied; rows for other
			// languages carry just the code, then the name.
			if(LanguageStr == "Kor")
			{
				DailyDungeonData oDailyDungeonData = new DailyDungeonData();
				ReadStringData(oDailyDungeonData, StringList);

				// Dic 에서 데이터 찾아서 읽는다.
				DailyDungeonData dailyDungeonData = Get (oDailyDungeonData.miCode);
				dailyDungeonData.mName = oDailyDungeonData.mName;
			}
			else
			{
				uint iCode = Convert.ToUInt32 (StringList.Dequeue ());
				DailyDungeonData dailyDungeonData = Get (iCode);
				dailyDungeonData.mName = (string)(StringList.Dequeue ());
			}
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public DailyDungeonData Get(uint miCode)
	{
		DailyDungeonData oDailyDungeonData;
		if(mDailyDungeonDataDic.TryGetValue(miCode, out oDailyDungeonData) == false)
		{
			return null;
		}
		else
		{
			return oDailyDungeonData;
		}
	}

	public DailyDungeonData Get(int iDay, DailyDungeonData.Difficulty eDifficulty)
	{
		Dictionary<uint, DailyDungeonData>.Enumerator it = mDailyDungeonDataDic.GetEnumerator ();
		while (it.MoveNext ())
		{
			DailyDungeonData data = it.Current.Value;
			// Linear scan that returns the first match in enumeration order, or null when none
			// matches.
			if (data.miDay == iDay && data.meDifficulty == eDifficulty) {
				return data;
			}
		}

		return null;
	}

	public DailyDungeonData GetByIndex(int iIndex)
	{
		Dictionary<uint, DailyDungeonData>.Enumerator it = mDailyDungeonDataDic.GetEnumerator ();
		int iSeq = 0;
		while (it.MoveNext ())
		{
			// The index counts positions in the dictionary's enumeration order; a negative or
			// too-large index returns null.
			if(iSeq == iIndex)
			{
				return it.Current.Value;
			}

			iSeq++;
		}

		return null;
	}

	public Dictionary<uint, DailyDungeonData> GetDailyDungeonDic()
	{
		return mDailyDungeonDataDic;
	}
}
