/*
 * Builds a lookup of boss definitions keyed by code from parsed text rows and serves lookups on
 * it. SetData turns each queued row into a BossData through ReadStringData and keeps the first row
 * for any code. SetLanguageData then overwrites only the names of entries already loaded, so it
 * must run after SetData. Kill counts live on the shared BossData objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

// 미리 정의된 몹 데이터
public class BossData : MonsterData
{
	public string	mEngName;											// NPC 이름 ( Eng )
	public int		miKillCount;										// 킬수
	public override void SetRefData(ReceiveRefMonster oReceiveRefMonster)
    {
		base.SetRefData(oReceiveRefMonster);

		// The cast throws InvalidCastException unless the argument really is a ReceiveRefBoss.
		ReceiveRefBoss oReceiveRefBoss = (ReceiveRefBoss)oReceiveRefMonster;
	}
}

// 몹 테이블
public class BossTable : TextParse
{
	public int miCount;
	private Dictionary<uint, BossData> mBossDataDic;
	/// <summary>
	/// Columns are dequeued in a fixed order, so one missing or extra column shifts every later
	/// field. Floats use the invariant culture, so "1.5" parses the same on any locale.
	/// </summary>
	void ReadStringData(BossData oBossData, Queue StringList)
	{
		oBossData.miCode			= Convert.ToUInt32(StringList.Dequeue());
		oBossData.mName				= (string)StringList.Dequeue();
		oBossData.mEngName			= (string)StringList.Dequeue();
		oBossData.mPrefabName		= (string)StringList.Dequeue();
		oBossData.meATKType			= (MonsterData.AttackType)Convert.ToInt32(StringList.Dequeue());
		oBossData.mfATKRange		= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oBossData.mfATKInterval		= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oBossData.mfATKSpeed		= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oBossData.mfMoveSpeed		= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oBossData.meActionType		= (MonsterData.ActionType)Convert.ToInt32(StringList.Dequeue());
		oBossData.meWeaponType		= (ItemType)Convert.ToInt32(StringList.Dequeue());
		oBossData.miExpRate			= Convert.ToInt32(StringList.Dequeue());
		oBossData.miHPRate			= Convert.ToInt32(StringList.Dequeue());
		oBossData.miATKRate			= Convert.ToInt32(StringList.Dequeue());
		oBossData.miDEF				= Convert.ToInt32(StringList.Dequeue());
		oBossData.miCritical		= Convert.ToInt32(StringList.Dequeue());
		oBossData.miCDamage			= Convert.ToInt32(StringList.Dequeue());

		oBossData.maEnemySkillData = new EnemySkillData[6];
		for (int i = 0; i < 6; ++i)
		{
			// Each of the six skill codes is resolved through the enemy skill table, so that table
			// must be loaded first.
			uint SkillCode				= Convert.ToUInt32(StringList.Dequeue());
			oBossData.maEnemySkillData[i] = GameManager.Instance.mEnemySkillTable.Get(SkillCode);
		}
	}

	public override void SetData()
	{
		mBossDataDic = new Dictionary<uint, BossData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			BossData oBossData = new BossData();
			ReadStringData(oBossData, StringList);

			// 중복되는 코드가 있으면 건너뛴다
			if (mBossDataDic.ContainsKey(oBossData.miCode))
				continue;

			mBossDataDic.Add(oBossData.miCode, oBossData);
			++miCount;
		}

		mStringArrayList.Clear();
		// Nulling the list means a second call to SetData or SetLanguageData throws
		// NullReferenceException in its foreach.
		mStringArrayList = null;
	}

	public override void SetLanguageData(string LanguageStr)
	{
		foreach (Queue StringList in mStringArrayList)
		{
			// Korean rows carry the full column layout and are parsed whole, only to take the
			// name. Other languages carry just a code and a name.
			if (LanguageStr == "Kor")
			{
				BossData oBossData = new BossData();
				ReadStringData(oBossData, StringList);

				// Every code in a language row must already exist in the table, or the name
				// assignment dereferences null.
				BossData oTableBossData = Get(oBossData.miCode);

				oTableBossData.mName = oBossData.mName;
			}
			else
			{
				uint Code				= Convert.ToUInt32(StringList.Dequeue());
				BossData oBossData		= Get(Code);
				oBossData.mName			= (string) StringList.Dequeue();
			}
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public BossData Get(uint miCode)
    {
        BossData oBossData;
        if (!mBossDataDic.TryGetValue(miCode, out oBossData))
            return null;

        return oBossData;
    }

	/// <summary>
	/// Walks the dictionary's enumeration order, counting entries one by one. An index that is
	/// negative or not below the count returns null.
	/// </summary>
	public BossData GetByIndex(int iIndex)
	{
		Dictionary<uint, BossData>.Enumerator itor = mBossDataDic.GetEnumerator();
		int iCount = 0;
		while (itor.MoveNext())
		{
			if (iIndex == iCount)
				return itor.Current.Value;

			++iCount;
		}

		return null;
	}

	public void ResetKillCount()
	{
		Dictionary<uint, BossData>.Enumerator itor = mBossDataDic.GetEnumerator();
		while (itor.MoveNext())
		{
			BossData oBossData = itor.Current.Value;
			oBossData.miKillCount = 0;
		}
	}

	/// <summary>
	/// Returns the live dictionary, so callers' changes alter the table itself.
	/// </summary>
	public Dictionary<uint, BossData> GetBossDic() { return mBossDataDic; }
}
