/*
 * Loads exploration dungeon definitions keyed by code and keeps each dungeon's runtime exploration
 * state alongside them. SetData parses the text rows once and must run before SetLanguageData,
 * which only overwrites the names of dungeons already loaded. During play, ReduceExploreTime
 * counts down every active timer. IsCompleteExplore and GetInHero then find dungeons by their
 * assigned hero and timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExploreDungeonData
{
	public uint miCode;
	public string mName;
	public string mBackImage;
	public int miLevel;
	public int miActionPoint;
	public int miExp;
	public int miGrade;
	public int miDifficulty;
	public int miClearMinute;
	public int miOpenGold;
	public int miOpenCubic;
	public int miClearCubic;
	public int miRewardGold;
	public int miRewardExp;

	/// <summary>
	/// Fields from here on are runtime state and are not read from the table rows.
	/// </summary>
	public HeroData mHeroData;
	public Item mTicketItem = null;
	public float mfRemainExploreTime = 0.0f;
	public bool mbOpen = false;
	public ExploreDungeonDropData mExploreDungeonDropData;

	public int GetItemDropPercent( int iIndex )
	{
		int iTotal = 0;
		for( int i = 0; i < mExploreDungeonDropData.miaItemDropRate.Length; i++ )
		{
			iTotal += mExploreDungeonDropData.miaItemDropRate[i];
		}
		
		// The chance for grade iIndex is its weight's share of all six weights times
		// miDropPercent, in whole percent. For example, weights 50, 30, 20, 0, 0, 0 with
		// miDropPercent 40 give 50*100*40/(100*100) = 20 for index 0. mExploreDungeonDropData must
		// be set before this is called.
		return mExploreDungeonDropData.miaItemDropRate[iIndex] * 100 * mExploreDungeonDropData.miDropPercent / (iTotal * 100);
	}
}

public class ExploreDungeonTable : TextParse 
{
	private Dictionary<uint, ExploreDungeonData> mExploreDungeonDataDic; 
	/// <summary>
	/// Number of unique codes stored by SetData.
	/// </summary>
	public int miCount;

	public ExploreDungeonTable()
	{

	}

	/// <summary>
	/// Consumes exactly fourteen columns in this order; SetData and the Kor branch of
	/// SetLanguageData both use it, so both read the same full row layout.
	/// </summary>
	private void ReadStringData(ExploreDungeonData oExploreDungeonData, Queue StringList) 
	{
		oExploreDungeonData.miCode = System.Convert.ToUInt32(StringList.Dequeue());
		oExploreDungeonData.mName = (string)StringList.Dequeue();
		oExploreDungeonData.mBackImage = (string)StringList.Dequeue();
		oExploreDungeonData.miLevel = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miActionPoint = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miExp = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miGrade = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miDifficulty = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miClearMinute = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miOpenGold = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miOpenCubic = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miClearCubic = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miRewardGold = System.Convert.ToInt32(StringList.Dequeue());
		oExploreDungeonData.miRewardExp = System.Convert.ToInt32(StringList.Dequeue());
	}

	public override void SetData()
	{
		mExploreDungeonDataDic = new Dictionary<uint, ExploreDungeonData>();	
		miCount = 0;

		foreach( Queue StringList in mStringArrayList ) 
		{
			ExploreDungeonData oNewExploreDungeonData = new ExploreDungeonData();
			ReadStringData( oNewExploreDungeonData, StringList );

			// A repeated code is skipped and not counted, so miCount equals the dictionary's size
			// after loading.
			if( mExploreDungeonDataDic.ContainsKey( oNewExploreDungeonData.miCode ) )
			{
				continue;
			}
			
			mExploreDungeonDataDic.Add( oNewExploreDungeonData.miCode, oNewExploreDungeonData );
			miCount++;
		}
		
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public override void SetLanguageData(string LanguageStr)
	{
		foreach( Queue StringList in mStringArrayList ) 
		{
			// Kor rows carry the full column layout and only the name is taken from them; rows for
			// other languages supply just a code and a name. The code must already be in the
			// table, or Get returns null and the name assignment throws.
			if( LanguageStr == "Kor" )
			{
				ExploreDungeonData oNewExploreDungeonData = new ExploreDungeonData();	
				ReadStringData( oNewExploreDungeonData, StringList );

				ExploreDungeonData oExploreDungeonData = Get(oNewExploreDungeonData.miCode);
				oExploreDungeonData.mName = oNewExploreDungeonData.mName;
			}
			else
			{
				uint iCode = System.Convert.ToUInt32(StringList.Dequeue());
				ExploreDungeonData oExploreDungeonData = Get(iCode);
				oExploreDungeonData.mName = (string)StringList.Dequeue();
			}
		}
		
		// Raw rows are released here too, so the list is null afterwards.
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public void ReduceExploreTime( float fDeltaTime )
	{
		IDictionaryEnumerator oIDictionaryEnumerator = mExploreDungeonDataDic.GetEnumerator();
		while (oIDictionaryEnumerator.MoveNext()) 
		{
			ExploreDungeonData oExploreDungeonData = (ExploreDungeonData)oIDictionaryEnumerator.Value;
			// Only running timers are touched, and a timer that overshoots is clamped: 0.5 left
			// with a 0.8 step gives 0 rather than -0.3.
			if( oExploreDungeonData.mfRemainExploreTime > 0.0f )
			{
				oExploreDungeonData.mfRemainExploreTime -= fDeltaTime;
                if( oExploreDungeonData.mfRemainExploreTime < 0.0f )
				{
					oExploreDungeonData.mfRemainExploreTime = 0.0f;
				}
			}
		}
	}

	public bool IsCompleteExplore()
	{
		IDictionaryEnumerator oIDictionaryEnumerator = mExploreDungeonDataDic.GetEnumerator();
		while (oIDictionaryEnumerator.MoveNext()) 
		{
			ExploreDungeonData oExploreDungeonData = (ExploreDungeonData)oIDictionaryEnumerator.Value;
			// Returns true as soon as any dungeon has a hero assigned and its timer at or below
			// zero.
			if( oExploreDungeonData.mHeroData != null && oExploreDungeonData.mfRemainExploreTime <= 0.0f )
				return true;
		}
		return false;
	}

	public ExploreDungeonData Get( uint iCode ) 
	{
		ExploreDungeonData oExploreDungeonData;
		if( !mExploreDungeonDataDic.TryGetValue(iCode, out oExploreDungeonData) )
		{
			return null;
		}
		return oExploreDungeonData;
	}

	public ExploreDungeonData GetByIndex( int iIndex )
	{
		// Position follows dictionary enumeration order, not code order; an index out of range
		// gives null.
		IDictionaryEnumerator oIDictionaryEnumerator = mExploreDungeonDataDic.GetEnumerator();
		int i = 0;

		while (oIDictionaryEnumerator.MoveNext()) 
		{
			if( i == iIndex )
			{
				return (ExploreDungeonData)oIDictionaryEnumerator.Value;
			}
			i++;
		}

		return null;
	}

	public ExploreDungeonData GetInHero( uint miHeroCode )
	{
		IDictionaryEnumerator oIDictionaryEnumerator = mExploreDungeonDataDic.GetEnumerator();

		while (oIDictionaryEnumerator.MoveNext()) 
		{
			ExploreDungeonData oExploreDungeonData = (ExploreDungeonData)oIDictionaryEnumerator.Value;
			// Returns the first dungeon whose assigned hero has this code, or null if none has.
			if( oExploreDungeonData.mHeroData != null && 
				oExploreDungeonData.mHeroData.miCode == miHeroCode )
			{
				return oExploreDungeonData;
			}
		}

		return null;
	}

	public Dictionary<uint,ExploreDungeonData> GetExploreDungeonDic() { return mExploreDungeonDataDic; }
}
