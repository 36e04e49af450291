using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 미션 그룹 테이블: the named counters that the game sets ( SetMissionValue ) and the missions
// bound to each.
public class MissionGroupTable : TextParse
{
	// 값을 넣는 방식
	public enum ValueSetType
	{
		GreatEqual,														// 지금 값 이상일 때만 넣는다
	}

	public int miCount;
	private Dictionary<uint, MissionGroupData> mMissionGroupDataDic;
	private Dictionary<string, MissionGroupData> mMissionGroupKeyDic;

	// Columns: code, counter name ( e.g. BATTLE_CLEAR ), group name. Other languages hold just code
	// then group name.
	void ReadStringData(MissionGroupData oMissionGroupData, Queue StringList)
	{
		oMissionGroupData.miCode	= Convert.ToUInt32(StringList.Dequeue());
		oMissionGroupData.mKey		= (string)StringList.Dequeue();
		oMissionGroupData.mName		= (string)StringList.Dequeue();
	}

	public override void SetData()
	{
		mMissionGroupDataDic = new Dictionary<uint, MissionGroupData>();
		mMissionGroupKeyDic = new Dictionary<string, MissionGroupData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			MissionGroupData oMissionGroupData = new MissionGroupData();
			ReadStringData(oMissionGroupData, StringList);

			// 중복되는 코드나 이름이 있으면 건너뛴다
			if (mMissionGroupDataDic.ContainsKey(oMissionGroupData.miCode) || mMissionGroupKeyDic.ContainsKey(oMissionGroupData.mKey))
				continue;

			mMissionGroupDataDic.Add(oMissionGroupData.miCode, oMissionGroupData);
			mMissionGroupKeyDic.Add(oMissionGroupData.mKey, oMissionGroupData);
			++miCount;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public override void SetLanguageData(string LanguageStr)
	{
		foreach (Queue StringList in mStringArrayList)
		{
			if (LanguageStr == "Kor")
			{
				MissionGroupData oNewMissionGroupData = new MissionGroupData();
				ReadStringData(oNewMissionGroupData, StringList);

				MissionGroupData oMissionGroupData = mMissionGroupDataDic[oNewMissionGroupData.miCode];
				oMissionGroupData.mName = oNewMissionGroupData.mName;
			}
			else
			{
				uint Code								= Convert.ToUInt32(StringList.Dequeue());
				MissionGroupData oMissionGroupData		= mMissionGroupDataDic[Code];
				oMissionGroupData.mName					= (string)StringList.Dequeue();
			}
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	// Binds every mission of GameManager's mission table to its group.
	public void BindMission()
	{
		BindMission(GameManager.Instance.mMissionTable);
	}

	public void BindMission(MissionTable oMissionTable)
	{
		IDictionaryEnumerator Enumerator = oMissionTable.GetMissionDic().GetEnumerator();
		while (Enumerator.MoveNext())
		{
			MissionData oMissionData = (MissionData)Enumerator.Value;
			MissionGroupData oMissionGroupData;
			if (mMissionGroupDataDic.TryGetValue(oMissionData.miGroupCode, out oMissionGroupData))
			{
				oMissionGroupData.mMissionList.Add(oMissionData);
			}
		}
	}

	/// <summary>
	/// The counter's value is the highest value of its missions, so it comes from the server's
	/// mission list. A name with no group, or a group with no mission, counts 0.
	/// </summary>
	public int GetValue(string Name)
	{
		MissionGroupData oMissionGroupData;
		if (!mMissionGroupKeyDic.TryGetValue(Name, out oMissionGroupData))
			return 0;

		int iValue = 0;
		foreach (MissionData oMissionData in oMissionGroupData.mMissionList)
		{
			if (oMissionData.miValue > iValue)
				iValue = oMissionData.miValue;
		}

		return iValue;
	}

	/// <summary>
	/// Gives the value to each mission of the counter, stopping at the mission's target, and flags
	/// the missions whose value changed for SendMissionValue. With GreatEqual a value below the
	/// mission's one is ignored. Example: targets 10 and 50, values 4 and 4: SetValue 12 gives 10
	/// and 12, both flagged; then SetValue 11 changes neither and SetValue 20 only the second.
	/// </summary>
	public void SetValue(string Name, int iValue, ValueSetType eValueSetType)
	{
		MissionGroupData oMissionGroupData;
		if (!mMissionGroupKeyDic.TryGetValue(Name, out oMissionGroupData))
			return;

		foreach (MissionData oMissionData in oMissionGroupData.mMissionList)
		{
			if (eValueSetType == ValueSetType.GreatEqual && iValue < oMissionData.miValue)
				continue;

			int iNewValue = Mathf.Min(iValue, oMissionData.miTargetValue);
			if (iNewValue != oMissionData.miValue)
			{
				oMissionData.miValue = iNewValue;
				oMissionData.mbChangeValue = true;
			}
		}
	}
}
