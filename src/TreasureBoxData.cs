/*
 * TreasureBoxTable reads four columns per row (buy code, gold price, cubic price, count) into
 * TreasureBoxData entries kept in file order, and exposes them through GetCount and Get by
 * position.
 */
using System.Collections.Generic;
using System.Collections;

public class TreasureBoxData
{
	public uint miBuyCode = 0;
	public int miPriceGold = 0;
	public int miPriceCubic = 0;
	public int miCount = 0;
}

public class TreasureBoxTable : TextParse {
	List<TreasureBoxData> mTreasureBoxDataList = new List<TreasureBoxData>();

	public override void SetData ()
	{
		// Every row is added, with no check for repeated buy codes.
		foreach(Queue StringList in mStringArrayList)
		{
			TreasureBoxData oTreasureBoxData = new TreasureBoxData();
			oTreasureBoxData.miBuyCode = System.Convert.ToUInt32( StringList.Dequeue() );
			oTreasureBoxData.miPriceGold = System.Convert.ToInt32( StringList.Dequeue() );
			oTreasureBoxData.miPriceCubic = System.Convert.ToInt32( StringList.Dequeue() );
			oTreasureBoxData.miCount = System.Convert.ToInt32( StringList.Dequeue() );

			AddTreasureBoxData(oTreasureBoxData);
		}
		
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public void AddTreasureBoxData(TreasureBoxData oTreasureBoxData)
	{
		mTreasureBoxDataList.Add(oTreasureBoxData);
	}

	public int GetCount()
	{
		return mTreasureBoxDataList.Count;
	}

	/// <summary>
	/// An index outside 0 to GetCount() - 1 throws ArgumentOutOfRangeException.
	/// </summary>
	public TreasureBoxData Get(int iIndex)
	{
		return mTreasureBoxDataList[iIndex];
	}
}
