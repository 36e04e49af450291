using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

// 몹 테이블
public class MonsterTable : TextParse
{
	public int miCount;
	private Dictionary<uint, MonsterData> mMonsterDataDic;
	// Rows in table order. GameManager indexes monsters by this order and expects the map objects
	// (bomb, then box) after all other monsters.
	private List<MonsterData> mMonsterDataList;

	// Columns: code, name, prefab, type, attack type, attack range, attack interval, attack speed,
	// move speed, action type, weapon type, exp rate, HP rate, ATK rate, DEF, critical, critical
	// damage, then 6 enemy skill codes ( 0 = empty slot ).
	void ReadStringData(MonsterData oMonsterData, Queue StringList)
	{
		oMonsterData.miCode				= Convert.ToUInt32(StringList.Dequeue());
		oMonsterData.mName				= (string)StringList.Dequeue();
		oMonsterData.mPrefabName		= (string)StringList.Dequeue();
		oMonsterData.meType				= (MonsterData.Type)Convert.ToInt32(StringList.Dequeue());
		oMonsterData.meATKType			= (MonsterData.AttackType)Convert.ToInt32(StringList.Dequeue());
		oMonsterData.mfATKRange			= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oMonsterData.mfATKInterval		= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oMonsterData.mfATKSpeed			= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oMonsterData.mfMoveSpeed		= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
		oMonsterData.meActionType		= (MonsterData.ActionType)Convert.ToInt32(StringList.Dequeue());
		oMonsterData.meWeaponType		= (ItemType)Convert.ToInt32(StringList.Dequeue());
		oMonsterData.miExpRate			= Convert.ToInt32(StringList.Dequeue());
		oMonsterData.miHPRate			= Convert.ToInt32(StringList.Dequeue());
		oMonsterData.miATKRate			= Convert.ToInt32(StringList.Dequeue());
		oMonsterData.miDEF				= Convert.ToInt32(StringList.Dequeue());
		oMonsterData.miCritical			= Convert.ToInt32(StringList.Dequeue());
		oMonsterData.miCDamage			= Convert.ToInt32(StringList.Dequeue());

		oMonsterData.maEnemySkillData = new EnemySkillData[6];
		for (int i = 0; i < 6; ++i)
		{
			uint SkillCode					= Convert.ToUInt32(StringList.Dequeue());
			oMonsterData.maEnemySkillData[i] = GameManager.Instance.mEnemySkillTable.Get(SkillCode);
		}
	}

	public override void SetData()
	{
		mMonsterDataDic = new Dictionary<uint, MonsterData>();
		mMonsterDataList = new List<MonsterData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			MonsterData oMonsterData = new MonsterData();
			ReadStringData(oMonsterData, StringList);

			// 중복되는 코드가 있으면 건너뛴다
			if (mMonsterDataDic.ContainsKey(oMonsterData.miCode))
				continue;

			mMonsterDataDic.Add(oMonsterData.miCode, oMonsterData);
			mMonsterDataList.Add(oMonsterData);
			++miCount;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public MonsterData Get(uint miCode)
	{
		MonsterData oMonsterData;
		if (!mMonsterDataDic.TryGetValue(miCode, out oMonsterData))
			return null;

		return oMonsterData;
	}

	// The iIndex-th row of the table.
	public MonsterData GetByIndex(int iIndex)
	{
		return mMonsterDataList[iIndex];
	}

	// Enumerates in table order ( nothing is ever removed ).
	public Dictionary<uint, MonsterData> GetMonsterDic() { return mMonsterDataDic; }
}
