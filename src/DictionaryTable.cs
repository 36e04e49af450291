/*
 * Builds a lookup from Korean text to its translation row out of the base class's parsed rows,
 * reading each row as Korean text followed by one translation. Get returns null for unknown text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DictionaryTable : TextParse
{
	public int miCount;

	private Dictionary<string, DictionaryData> mDictionaryDataDic;

	public override void SetData()
	{
		mDictionaryDataDic = new Dictionary<string, DictionaryData>();

		miCount = 0;
		foreach(Queue StringList in mStringArrayList)
		{
			DictionaryData oDictionaryData = new DictionaryData();

			oDictionaryData.mKorText = (string)(StringList.Dequeue());
			oDictionaryData.maText[0] = (string)(StringList.Dequeue());

			// When a Korean key repeats, its first row is kept, so miCount counts distinct keys.
			if(mDictionaryDataDic.ContainsKey(oDictionaryData.mKorText) == true)
			{
				continue;
			}
			else
			{
				mDictionaryDataDic.Add(oDictionaryData.mKorText, oDictionaryData);
				miCount++;
			}
		}

		// The rows are discarded afterwards, so SetData cannot run again until the base refills
		// them.
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public DictionaryData Get(string KorText)
	{
		DictionaryData oDictionaryData;
		if(mDictionaryDataDic.TryGetValue(KorText, out oDictionaryData) == false)
		{
			return null;
		}
		else
		{
			return oDictionaryData;
		}
	}

	public Dictionary<string, DictionaryData> GetLanguageDic()
	{
		return mDictionaryDataDic;
	}

}
