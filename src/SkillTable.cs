/*
 * Turns the tab-split rows that TextParse leaves in mStringArrayList into SkillData objects keyed
 * by skill code. SetData builds the dictionary and SetLanguageData then overwrites only the name
 * and info of entries that already exist, so the language load has to come after the main load.
 * Both methods consume the rows and drop the list. Lookups go through Get by code, which returns
 * null when the code is missing, or GetByIndex, which walks the dictionary's enumeration order.
 */
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

/// <summary>
/// One skill row: six stats, each with a base value and a paired Growth value read from the column
/// right after it, plus an SP recovery mode and its amounts.
/// </summary>
public class SkillData
{
	public uint miCode = 0;
	public string mName = null;
	public string mIcon = null;

	public short msType = 0;
	public int miOpenLv = 0;

	public float mfHP = 0;
	public float mfHPGrowth = 0;

	public float mfATK = 0;
	public float mfATKGrowth = 0;

	public float mfDEF = 0;
	public float mfDEFGrowth = 0;

	public float mfCritical = 0;
	public float mfCriticalGrowth = 0;

	public float mfCDamage = 0;
	public float mfCDamageGrowth = 0;

	public float mfMoveSpeed = 0;
	public float mfMoveSpeedGrowth = 0;

	public enum RecoverySPType
	{
		None = 0,
		Time = 1,
		Attack = 2,
		Damge = 3,
	}
	public RecoverySPType meRecoverySPType = RecoverySPType.None;
	public float mfRecoverySP = 0;
	public float mfRecoverySPGrowth = 0;
	public string mInfo = null;

	/// <summary>
	/// Type and open level come from a ReceiveRefSkill rather than from the table file, and the
	/// short open level is widened to int.
	/// </summary>
	public void SetRefData(ReceiveRefSkill oReceiveRefSkill)
	{
		msType = oReceiveRefSkill.msType;
		miOpenLv = (int)oReceiveRefSkill.msOpenLv;
	}

	// End of class
}

public class SkillTable : TextParse {
	protected Dictionary<uint,SkillData> mSkillDataDic = null;
	public int miCount = 0;

	public int[] miPriceList = null;

	/// <summary>
	/// Fixed column order of 19 fields: code, name, icon, then base/growth pairs for HP, ATK, DEF,
	/// Critical, CDamage and MoveSpeed, then recovery type, recovery SP, its growth, and info. A
	/// row with fewer fields makes Dequeue throw, and floats parse with the invariant culture so
	/// '.' is the decimal point on any device locale.
	/// </summary>
	void ReadStringData(SkillData oSkillData, Queue StringList)
	{
		oSkillData.miCode = System.Convert.ToUInt32( StringList.Dequeue() );
		oSkillData.mName = (string)StringList.Dequeue();
		oSkillData.mIcon = (string)StringList.Dequeue();

		oSkillData.mfHP = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oSkillData.mfHPGrowth = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );

		oSkillData.mfATK = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oSkillData.mfATKGrowth = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );

		oSkillData.mfDEF = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oSkillData.mfDEFGrowth = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );

		oSkillData.mfCritical = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oSkillData.mfCriticalGrowth = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );

		oSkillData.mfCDamage = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oSkillData.mfCDamageGrowth = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );

		oSkillData.mfMoveSpeed = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oSkillData.mfMoveSpeedGrowth = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );

		oSkillData.meRecoverySPType = (SkillData.RecoverySPType)System.Convert.ToInt32( StringList.Dequeue() );
		oSkillData.mfRecoverySP = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );
		oSkillData.mfRecoverySPGrowth = (float)System.Convert.ToDouble( StringList.Dequeue(), CultureInfo.InvariantCulture );

		oSkillData.mInfo = (string)StringList.Dequeue();
	}

	#region TextParse Method
	/// <summary>
	/// Rebuilds the dictionary from scratch, and the first row with a given code wins: codes 101,
	/// 102, 101 keep two entries and leave miCount at 2.
	/// </summary>
	public override void SetData ()
	{
		mSkillDataDic = new Dictionary<uint, SkillData>();
		miCount = 0;
		
		foreach(Queue StringList in mStringArrayList)
		{
			SkillData oSkillData = new SkillData();
			ReadStringData(oSkillData, StringList);

			if( mSkillDataDic.ContainsKey(oSkillData.miCode) )
				continue;

			mSkillDataDic.Add(oSkillData.miCode, oSkillData);
			miCount++;
		}

		// The parsed rows are released once used; each LoadFile or LoadLanguageFile call builds a
		// new list before calling back here.
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	/// <summary>
	/// A "Kor" row has the full 19-column layout and only its name and info are taken, while every
	/// other language uses three columns: code, name, info. Get returns null for a code SetData did
	/// not load, so every code in a language file must already be in the table.
	/// </summary>
	public override void SetLanguageData (string LanguageStr)
	{
		foreach(Queue StringList in mStringArrayList)
		{
			if( LanguageStr == "Kor" )
			{
				SkillData oSkillData = new SkillData();
				ReadStringData(oSkillData, StringList);

				SkillData oTableSkillData = Get(oSkillData.miCode);

				oTableSkillData.mName = oSkillData.mName;
				oTableSkillData.mInfo = oSkillData.mInfo;
			}
			else
			{
				uint iCode = System.Convert.ToUInt32( StringList.Dequeue() );
				SkillData oSkillData = Get(iCode);

				oSkillData.mName = (string)StringList.Dequeue();
				oSkillData.mInfo = (string)StringList.Dequeue();
			}
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}
	#endregion

	/// <summary>
	/// Returns null rather than throwing when the code is unknown.
	/// </summary>
	public SkillData Get(uint iCode)
	{
		SkillData oSkillData = null;
		if( !mSkillDataDic.TryGetValue(iCode, out oSkillData) )
		{
			return null;
		}
		return oSkillData;
	}
	/// <summary>
	/// Linear walk, so cost grows with the index. The position follows Dictionary enumeration
	/// order, which .NET does not promise to match file order, and a negative or too large index
	/// returns null.
	/// </summary>
	public SkillData GetByIndex(int iIndex)
	{
		IDictionaryEnumerator Enumerator = mSkillDataDic.GetEnumerator() ;
		int iCount = 0;
		while (Enumerator.MoveNext())
		{   
			if (iCount == iIndex) {
				return (SkillData)Enumerator.Value;
			}
			iCount++;
		}
		return null;
	}

	/// <summary>
	/// Hands out the live dictionary, so any change a caller makes alters the table itself.
	/// </summary>
	public Dictionary<uint,SkillData> GetSkillDic()
	{
		return mSkillDataDic;
	}
}
