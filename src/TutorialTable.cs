/*
 * Reads tutorial rows in file order and groups them by step number. SetLanguageData swaps mValue
 * by row position, so a language file must list rows in the same order as the main file.
 * GetStepFirstIndex and GetStepDataCount together give a step's run of rows.
 */
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

public class TutorialData
{
	public int miStep = 0;
	public string mCommand = null;
	public string mValue = null;
	public int miBackAlpha = 0;
	
	public float mfMsgPos = 0;
	public string mTargetObj = null;
	public float mfClickX = 0;
	public float mfClickY = 0;
	public float mfClickRadius = 0;
	public float mfWaitTime = 0;
}

public class TutorialTable : TextParse
{
	List<TutorialData> mTutorialDataList = new List<TutorialData>();

	/// <summary>
	/// Ten columns: step, command, value, back alpha, message y, target, click x, click y, click
	/// radius, wait time. Floats parse with the invariant culture.
	/// </summary>
	void ReadStringData(TutorialData oTutorialData, Queue StringList)
	{
		oTutorialData.miStep = System.Convert.ToInt32( StringList.Dequeue() );
		oTutorialData.mCommand = (string)StringList.Dequeue();
		oTutorialData.mValue = (string)StringList.Dequeue();
		oTutorialData.miBackAlpha = System.Convert.ToInt32( StringList.Dequeue() );
		oTutorialData.mfMsgPos = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oTutorialData.mTargetObj = (string)StringList.Dequeue();
		oTutorialData.mfClickX = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oTutorialData.mfClickY = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oTutorialData.mfClickRadius = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oTutorialData.mfWaitTime = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
	}

	public override void SetData ()
	{
		foreach(Queue StringList in mStringArrayList)
		{
			TutorialData oTutorialData = new TutorialData();
			ReadStringData(oTutorialData, StringList);

			mTutorialDataList.Add(oTutorialData);
		}
		
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	#region TextParse Method
	/// <summary>
	/// Rows match by position, not by step: a "Kor" row has the full ten columns, while other
	/// languages give only the text column. More language rows than table rows throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public override void SetLanguageData (string LanguageStr)
	{
		for(int StringIndex=0; StringIndex<mStringArrayList.Count; StringIndex++)
		{
			Queue StringList = (Queue)mStringArrayList[StringIndex];
			if( LanguageStr == "Kor" )
			{
				TutorialData oTutorialData = new TutorialData();
				ReadStringData(oTutorialData, StringList);

				TutorialData oTableTutorialData = mTutorialDataList[StringIndex];
				oTableTutorialData.mValue = oTutorialData.mValue;
			}
			else
			{
				TutorialData oTutorialData = mTutorialDataList[StringIndex];
				oTutorialData.mValue = (string)StringList.Dequeue();
			}
		}
		
		mStringArrayList.Clear();
		mStringArrayList = null;
	}
	#endregion

	public TutorialData Get(int iIndex)
	{
		return mTutorialDataList[iIndex];
	}

	/// <summary>
	/// A match counts only where the step differs from the previous row. For steps 1, 1, 2, 2,
	/// GetStepFirstIndex(2) returns 2. Since PrevStep starts at 0, step 0 on the first rows gives
	/// -1.
	/// </summary>
	public int GetStepFirstIndex(int iStep)
	{
		int PrevStep = 0;

		for(int iCount=0; iCount<mTutorialDataList.Count; iCount++)
		{
			TutorialData oTutorialData = mTutorialDataList[iCount];
			if(oTutorialData.miStep != PrevStep)
			{
				if(oTutorialData.miStep == iStep )
				{
					return iCount;
				}
			}
			PrevStep = oTutorialData.miStep;
		}

		return -1;
	}
	/// <summary>
	/// Counts every row with this step, wherever it sits. With contiguous steps, first index plus
	/// this count gives the end of the run.
	/// </summary>
	public int GetStepDataCount(int iStep)
	{
		int Count = 0;
		foreach(TutorialData oTutorialData in mTutorialDataList)
		{
			if(oTutorialData.miStep == iStep)
				Count++;
		}

		return Count;
	}
}
