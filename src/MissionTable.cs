/*
 * Parses the mission rows from mStringArrayList into a dictionary keyed by mission code. SetData
 * must run before SetLanguageData, because SetLanguageData finds each row through Get. Both
 * methods use up the string list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 미션 테이블
public class MissionTable : TextParse
{
	public int miCount;
	private Dictionary<uint, MissionData> mMissionDataDic;

	// Columns: code, group code, name, target value, Google achievement ID ( empty if none ).
	// Other languages hold just code then name.
	void ReadStringData(MissionData oMissionData, Queue StringList)
	{
		oMissionData.miCode			= Convert.ToUInt32(StringList.Dequeue());
		oMissionData.miGroupCode	= Convert.ToUInt32(StringList.Dequeue());
		oMissionData.mName			= (string)StringList.Dequeue();
		oMissionData.miTargetValue	= Convert.ToInt32(StringList.Dequeue());
		oMissionData.mGoogleID		= (string)StringList.Dequeue();
	}

	public override void SetData()
	{
		mMissionDataDic = new Dictionary<uint, MissionData>();

		miCount = 0;
		// Each queue is one row, and its cells are dequeued in column order by ReadStringData.
		foreach (Queue StringList in mStringArrayList)
		{
			MissionData oMissionData = new MissionData();
			ReadStringData(oMissionData, StringList);

			// 중복되는 코드가 있으면 건너뛴다
			if (mMissionDataDic.ContainsKey(oMissionData.miCode))
				continue;

			// When a code is repeated, the first row is kept, and miCount counts only the rows
			// that were kept.
			mMissionDataDic.Add(oMissionData.miCode, oMissionData);
			++miCount;
		}

		mStringArrayList.Clear();
		// The parsed rows are dropped once they are used, so each parse feeds just one SetData or
		// SetLanguageData call.
		mStringArrayList = null;
	}

	public override void SetLanguageData(string LanguageStr)
	{
		foreach (Queue StringList in mStringArrayList)
		{
			// A "Kor" row has all five columns and only its name is taken; other languages give
			// just code and name. Each row's code must already be loaded, since Get returns null
			// for an unknown code.
			if (LanguageStr == "Kor")
			{
				MissionData oNewMissionData = new MissionData();
				ReadStringData(oNewMissionData, StringList);

				MissionData oMissionData = Get(oNewMissionData.miCode);
				oMissionData.mName = oNewMissionData.mName;
			}
			else
			{
				uint Code					= Convert.ToUInt32(StringList.Dequeue());
				MissionData oMissionData	= Get(Code);
				oMissionData.mName			= (string)StringList.Dequeue();
			}
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public MissionData Get(uint iCode)
	{
		MissionData oMissionData;
		if (!mMissionDataDic.TryGetValue(iCode, out oMissionData))
			return null;

		return oMissionData;
	}

	// Called before a batch of SetMissionValue, so that SendMissionValue sends only that batch.
	public void ResetChangeValueFlag()
	{
		Dictionary<uint, MissionData>.Enumerator itor = mMissionDataDic.GetEnumerator();
		while (itor.MoveNext())
		{
			// MissionData is a class, so setting the flag through the enumerator's value changes
			// the stored mission.
			itor.Current.Value.mbChangeValue = false;
		}
	}

	/// <summary>
	/// Returns the live dictionary, which MissionGroupTable.BindMission walks to fill each group's
	/// mission list.
	/// </summary>
	public Dictionary<uint, MissionData> GetMissionDic() { return mMissionDataDic; }
}
