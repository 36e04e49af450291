/*
 * Holds level thresholds as a list of ExpData rows and turns a running user or hero experience
 * total into a level, the progress within that level, and a 0-to-1 gauge. Rows are added one at a
 * time and must be sorted with SortExpData before any lookup. Each lookup scans adjacent rows for
 * the band where cur <= exp < next.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpData
{
	public short msLevel;
	public int miUserExp;
	public int miHeroExp;
	public int miGold;

	public void SetRefData( ReceiveRefExp oReceiveRefExp )
	{
		msLevel = oReceiveRefExp.msLevel;
		miUserExp = (int)oReceiveRefExp.miUserExp;
		miHeroExp = (int)oReceiveRefExp.miHeroExp;
		miGold = (int)oReceiveRefExp.miGold;
	}
}

public class ExpTable : TextParse 
{
	private List<ExpData> mExpDataList = new List<ExpData>(); 

	public ExpTable()
	{

	}

	public void AddExpData( ExpData oExpData )
	{
		mExpDataList.Add( oExpData );
	}
	
	/// <summary>
	/// Level is a short, so the subtraction is done in int and cannot overflow; the result sorts
	/// rows in ascending level.
	/// </summary>
	private int CompExpData( ExpData oExpData1, ExpData oExpData2)
	{
		return oExpData1.msLevel - oExpData2.msLevel;
	}
	
	public void SortExpData()
	{
		mExpDataList.Sort( CompExpData );
	}

	public ExpData Get(int iIndex) 
	{
		return mExpDataList[iIndex];
	}

	public int GetUserLevel( int iExp )
	{
		// With user thresholds 0, 100, 250, an exp of 120 matches the band at i = 1 and returns
		// level 2; an exp of 250 or more matches no band and falls through to the row count, 3.
		for( int i = 0; i < mExpDataList.Count - 1; i++ )
		{
			ExpData cur = mExpDataList[i];
			ExpData next = mExpDataList[i+1];
			if( iExp >= cur.miUserExp && iExp < next.miUserExp ) 
			{
				return i + 1;
			}
		}

		return mExpDataList.Count;
	}

	public void GetUserCurExp( int iExp, out int iCurExp, out int iCurMaxExp )
	{
		// Both outputs stay 0 when no band matches, as happens at the top level.
		iCurExp = 0;
		iCurMaxExp = 0;

		for( int i = 0; i < mExpDataList.Count - 1; i++ )
		{
			ExpData cur = mExpDataList[i];
			ExpData next = mExpDataList[i+1];
			if( iExp >= cur.miUserExp && iExp < next.miUserExp ) 
			{
				iCurExp = iExp - cur.miUserExp;
				iCurMaxExp = next.miUserExp - cur.miUserExp;
				return;
			}
		}
	}

	public float GetUserExpGauge( int iExp )
	{
		for( int i = 0; i < mExpDataList.Count - 1; i++ )
		{
			ExpData cur = mExpDataList[i];
			ExpData next = mExpDataList[i+1];
			if( iExp >= cur.miUserExp && iExp < next.miUserExp ) 
			{
				// With the thresholds above, an exp of 120 gives (120 - 100) / (250 - 100), about
				// 0.13.
				return (float)(iExp - cur.miUserExp ) / (float)(next.miUserExp - cur.miUserExp );
			}
		}
		
		return 0.0f;
	}

	public int GetHeroLevel( int iExp )
	{
		for( int i = 0; i < mExpDataList.Count - 1; i++ )
		{
			ExpData cur = mExpDataList[i];
			ExpData next = mExpDataList[i+1];
			if( iExp >= cur.miHeroExp && iExp < next.miHeroExp ) 
			{
				return i + 1;
			}
		}
		
		return mExpDataList.Count;
	}

	public void GetHeroCurExp( int iExp, out int iCurExp, out int iCurMaxExp )
	{
		iCurExp = 0;
		iCurMaxExp = 0;
		
		for( int i = 0; i < mExpDataList.Count - 1; i++ )
		{
			ExpData cur = mExpDataList[i];
			ExpData next = mExpDataList[i+1];
			if( iExp >= cur.miHeroExp && iExp < next.miHeroExp ) 
			{
				iCurExp = iExp - cur.miHeroExp;
				iCurMaxExp = next.miHeroExp - cur.miHeroExp;
				return;
			}
		}
	}
	
	public float GetHeroExpGauge( int iExp )
	{
		for( int i = 0; i < mExpDataList.Count - 1; i++ )
		{
			ExpData cur = mExpDataList[i];
			ExpData next = mExpDataList[i+1];
			if( iExp >= cur.miHeroExp && iExp < next.miHeroExp ) 
			{
				return (float)(iExp - cur.miHeroExp ) / (float)(next.miHeroExp - cur.miHeroExp );
			}
		}
		
		return 0.0f;
	}
}
