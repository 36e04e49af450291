/*
 * Turns parsed text rows into league names keyed by league index, keeping the first row of each
 * index. SetData builds that lookup; SetLanguageData then renames its entries from a language
 * table's rows, so it must run after SetData. Both empty and drop the parsed rows when they
 * finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 리그 테이블
public class LeagueTable : TextParse
{
	public int miCount;
	private Dictionary<int, LeagueData> mLeagueDataDic;

	// Columns: league index, name. Other languages hold the same two columns.
	void ReadStringData(LeagueData oLeagueData, Queue StringList)
	{
		oLeagueData.miLeagueIndex	= Convert.ToInt32(StringList.Dequeue());
		oLeagueData.mName			= (string)StringList.Dequeue();
	}

	public override void SetData()
	{
		mLeagueDataDic = new Dictionary<int, LeagueData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			LeagueData oLeagueData = new LeagueData();
			ReadStringData(oLeagueData, StringList);

			// 중복되는 리그가 있으면 건너뛴다
			if (mLeagueDataDic.ContainsKey(oLeagueData.miLeagueIndex))
				continue;

			mLeagueDataDic.Add(oLeagueData.miLeagueIndex, oLeagueData);
			// miCount counts only the leagues actually added, so rows with indexes 1, 1 and 2 give
			// 2.
			++miCount;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public override void SetLanguageData(string LanguageStr)
	{
		foreach (Queue StringList in mStringArrayList)
		{
			LeagueData oNewLeagueData = new LeagueData();
			ReadStringData(oNewLeagueData, StringList);

			// Only the name comes from the language row; its index finds the entry that SetData
			// made.
			LeagueData oLeagueData = GetLeagueIndex(oNewLeagueData.miLeagueIndex);
			oLeagueData.mName = oNewLeagueData.mName;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	// The league of a league index ( null for -1, no last week's league ).
	public LeagueData GetLeagueIndex(int iLeagueIndex)
	{
		LeagueData oLeagueData;
		if (!mLeagueDataDic.TryGetValue(iLeagueIndex, out oLeagueData))
			return null;

		return oLeagueData;
	}
}
