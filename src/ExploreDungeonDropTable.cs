/*
 * Keeps drop settings for each difficulty band of the exploration dungeons, filled row by row from
 * received reference data through SetRefData and AddExploreDungeonDropData. GetDifficulty maps a
 * dungeon difficulty to the first band that contains it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExploreDungeonDropData
{
	public int miDifficultyMin;
	public int miDifficultyMax;
	public int miDropPercent;
	public uint miUseItemCode;
	public int miUseItemMin;
	public int miUseItemMax;
	/// <summary>
	/// Six grade weights, one per grade column; ExploreDungeonData.GetItemDropPercent reads each
	/// one as a share of their total.
	/// </summary>
	public int[] miaItemDropRate;

	public ExploreDungeonDropData()
	{
		// Sized here so that SetRefData can write all six slots.
		miaItemDropRate = new int[6];
	}

	public void SetRefData( ReceiveRefExploreDungeonDrop oReceiveRefExploreDungeonDrop )
	{
		miDifficultyMin = oReceiveRefExploreDungeonDrop.msDifficultyMin;
		miDifficultyMax = oReceiveRefExploreDungeonDrop.msDifficultyMax;
		miDropPercent = oReceiveRefExploreDungeonDrop.mBDropPercent;
		miUseItemCode = oReceiveRefExploreDungeonDrop.miUseItemCode;
		miUseItemMin = oReceiveRefExploreDungeonDrop.mBUseItemMin;
		miUseItemMax = oReceiveRefExploreDungeonDrop.mBUseItemMax;

		miaItemDropRate[0] = oReceiveRefExploreDungeonDrop.msGrade01Rate;
		miaItemDropRate[1] = oReceiveRefExploreDungeonDrop.msGrade02Rate;
		miaItemDropRate[2] = oReceiveRefExploreDungeonDrop.msGrade03Rate;
		miaItemDropRate[3] = oReceiveRefExploreDungeonDrop.msGrade04Rate;
		miaItemDropRate[4] = oReceiveRefExploreDungeonDrop.msGrade05Rate;
		miaItemDropRate[5] = oReceiveRefExploreDungeonDrop.msGrade06Rate;
	}
}

public class ExploreDungeonDropTable : TextParse 
{
	private List<ExploreDungeonDropData> mExploreDungeonDropDataList = new List<ExploreDungeonDropData>(); 

	public ExploreDungeonDropTable()
	{

	}

	public void AddExploreDungeonDropData( ExploreDungeonDropData oExploreDungeonDropData )
	{
		mExploreDungeonDropDataList.Add( oExploreDungeonDropData );
	}

	public ExploreDungeonDropData Get(int iIndex) 
	{
		// The list indexer throws for an index outside the list rather than returning null.
		return mExploreDungeonDropDataList[iIndex];
	}

	public ExploreDungeonDropData GetDifficulty( int iDifficulty )
	{
		foreach( ExploreDungeonDropData oExploreDungeonDropData in mExploreDungeonDropDataList )
		{
			// Both bounds are inclusive and bands are tried in insertion order, so with
			// overlapping bands the earlier one wins; no match gives null.
			if( iDifficulty >= oExploreDungeonDropData.miDifficultyMin && iDifficulty <= oExploreDungeonDropData.miDifficultyMax )
			{
				return oExploreDungeonDropData;
			}
		}
		return null;
	}
}
