using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 리그 보상 테이블
public class LeagueRewardTable : TextParse
{
	public int miCount;
	private List<LeagueRewardData> mLeagueRewardDataList;

	// Columns: league index, min rank, max rank, reward type ( RewardType ), item code, value.
	void ReadStringData(LeagueRewardData oLeagueRewardData, Queue StringList)
	{
		oLeagueRewardData.miLeagueIndex	= Convert.ToInt32(StringList.Dequeue());
		oLeagueRewardData.miMinRank		= Convert.ToInt32(StringList.Dequeue());
		oLeagueRewardData.miMaxRank		= Convert.ToInt32(StringList.Dequeue());
		oLeagueRewardData.meRewardType	= (RewardType)Convert.ToInt32(StringList.Dequeue());
		oLeagueRewardData.miItemCode	= Convert.ToUInt32(StringList.Dequeue());
		oLeagueRewardData.miValue		= Convert.ToInt32(StringList.Dequeue());
	}

	public override void SetData()
	{
		mLeagueRewardDataList = new List<LeagueRewardData>();

		foreach (Queue StringList in mStringArrayList)
		{
			LeagueRewardData oLeagueRewardData = new LeagueRewardData();
			ReadStringData(oLeagueRewardData, StringList);

			mLeagueRewardDataList.Add(oLeagueRewardData);
		}
		miCount = mLeagueRewardDataList.Count;

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	// The reward of a rank in a league ( the first row whose range holds it ), or null.
	public LeagueRewardData Get(int iLeagueIndex, int iRank)
	{
		foreach (LeagueRewardData oLeagueRewardData in mLeagueRewardDataList)
		{
			if (oLeagueRewardData.miLeagueIndex == iLeagueIndex && iRank >= oLeagueRewardData.miMinRank && iRank <= oLeagueRewardData.miMaxRank)
				return oLeagueRewardData;
		}

		return null;
	}
}
