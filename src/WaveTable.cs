using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 웨이브 테이블
public class WaveTable : TextParse
{
	public int miCount;
	private List<WaveData> mWaveDataList;

	// Columns: wave, enemy count, range enemy count, HP rate, ATK rate, DEF rate, exp rate, move
	// speed rate, ATK delay, boss cool time rate, drop gold, gem1, gem2, drop normal, elite, boss,
	// normal B, C, D, elite B, C, D, boss B, C, D.
	void ReadStringData(WaveData oWaveData, Queue StringList)
	{
		oWaveData.miWave				= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miEnemyCount			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miRangeEnemyCount		= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miHPRate				= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miATKRate				= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDEFRate				= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miExpRate				= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miMoveSpeedRate		= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miATKDelay			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miBossCoolTimeRate	= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropGold			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropGem1			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropGem2			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropNormal			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropElite			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropBoss			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropNormalB			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropNormalC			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropNormalD			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropEliteB			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropEliteC			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropEliteD			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropBossB			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropBossC			= Convert.ToInt32(StringList.Dequeue());
		oWaveData.miDropBossD			= Convert.ToInt32(StringList.Dequeue());
	}

	private int CompWaveData(WaveData oWaveData1, WaveData oWaveData2)
	{
		return oWaveData1.miWave - oWaveData2.miWave;
	}

	public override void SetData()
	{
		mWaveDataList = new List<WaveData>();

		foreach (Queue StringList in mStringArrayList)
		{
			WaveData oWaveData = new WaveData();
			ReadStringData(oWaveData, StringList);

			mWaveDataList.Add(oWaveData);
		}
		mWaveDataList.Sort(CompWaveData);
		miCount = mWaveDataList.Count;

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	/// <summary>
	/// The row in force at a wave: the last row whose wave is not above it. With rows for waves 1,
	/// 5 and 10, wave 7 gets the row of 5 and wave 30 (an endless field) the row of 10. A wave below
	/// the first row gets null.
	/// </summary>
	public WaveData GetWave(int iWaveIndex)
	{
		WaveData oWaveData = null;
		for (int i = 0; i < mWaveDataList.Count; i++)
		{
			if (mWaveDataList[i].miWave > iWaveIndex)
				break;

			oWaveData = mWaveDataList[i];
		}

		return oWaveData;
	}
}
