/*
 * Builds a lookup of enemy skill definitions from text rows that the TextParse base has already
 * split into queues, one queue per row. SetData turns each queue, column by column, into an
 * EnemySkillData keyed by its code and then drops the raw rows. After that, callers read only
 * through Get, GetByIndex or the returned dictionary. SetData must run before any lookup, since it
 * is where the dictionary is created.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Plain record for one skill row; its fields are filled in the column order read by
/// EnemySkillTable.SetData.
/// </summary>
public class EnemySkillData
{
	public enum SkillTarget
	{
		Self,
		EnemyOriginTarget,
		HeroOriginTarget,
	};

	public enum SkillRangeType
	{
		/// <summary>
		/// Numbering starts at 1, so a range-type column of 0 casts to an unnamed value; the other
		/// members follow as 2 to 6.
		/// </summary>
		Circle = 1,
		Box,
		Arc45,
		Arc90,
		Arc135,
		RandomCircle,		
	};

	public enum SkillFireType
	{
		None,
		ProbabilityPerSec,
		LessHP,
		AliveTime,
		AfterSkill,
	};

	public class SkillCondition
	{
		public SkillFireType meFireType;
		public int miValue;
	}

	public enum SkillEffect
	{
		None,
		Stun,
		KnockBack,
		Airbone,
		DamageOverTime,
		Slow,
	};	

	public uint miCode;
    public int miSkillATKRate;
    public SkillTarget meSkillTarget;
    public float mfSKillRange;
    public SkillRangeType meSkillRangeType;
    public float mfRangeValue1;
    public float mfRangeValue2;
    public float mfRangeValue3;
    public float mfRangeValue4;
    public int miThrowPrefabIndex;
    /// <summary>
    /// Two slots that stay null until SetData fills both from the two condition columns.
    /// </summary>
    public SkillCondition[] maSkillCondition = new SkillCondition[2];
    public SkillEffect meSkillEffect;
    public float mfEffectValue1;
    public float mfEffectValue2;
	public float mfCastTime;
	public float mfCoolTime;
}

public class EnemySkillTable : TextParse
{
	private Dictionary<uint, EnemySkillData> mEnemySkillDataDic; 
	public EnemySkillTable()
	{

	}

	public override void SetData()
	{
		mEnemySkillDataDic = new Dictionary<uint, EnemySkillData>();		

		foreach( Queue StringList in mStringArrayList ) 
		{
			EnemySkillData oNewEnemySkillData = new EnemySkillData();
			// Seventeen columns are dequeued strictly in this order, so the row layout must match
			// field for field; a short row empties the queue and Dequeue throws.
			oNewEnemySkillData.miCode = System.Convert.ToUInt32(StringList.Dequeue());	
			oNewEnemySkillData.miSkillATKRate = System.Convert.ToInt32(StringList.Dequeue());		
			oNewEnemySkillData.meSkillTarget = (EnemySkillData.SkillTarget)System.Convert.ToInt32(StringList.Dequeue());		
			// Invariant culture makes a decimal point parse the same way whatever the device
			// locale is.
			oNewEnemySkillData.mfSKillRange = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.meSkillRangeType = (EnemySkillData.SkillRangeType)System.Convert.ToInt32(StringList.Dequeue());		
			oNewEnemySkillData.mfRangeValue1 = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.mfRangeValue2 = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.mfRangeValue3 = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.mfRangeValue4 = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.miThrowPrefabIndex = System.Convert.ToInt32(StringList.Dequeue());		

			// A condition column packs two values: the thousands part picks the fire type and the
			// last two digits give its value, e.g. 2030 gives LessHP with value 30.
			int iSkillCondition = System.Convert.ToInt32(StringList.Dequeue());	
			oNewEnemySkillData.maSkillCondition[0] = new EnemySkillData.SkillCondition();
			oNewEnemySkillData.maSkillCondition[0].meFireType = (EnemySkillData.SkillFireType)(iSkillCondition / 1000);		
			oNewEnemySkillData.maSkillCondition[0].miValue = iSkillCondition % 100;		

			iSkillCondition = System.Convert.ToInt32(StringList.Dequeue());	
			oNewEnemySkillData.maSkillCondition[1] = new EnemySkillData.SkillCondition();
			oNewEnemySkillData.maSkillCondition[1].meFireType = (EnemySkillData.SkillFireType)(iSkillCondition / 1000);		
			oNewEnemySkillData.maSkillCondition[1].miValue = iSkillCondition % 100;		

			oNewEnemySkillData.meSkillEffect = (EnemySkillData.SkillEffect)System.Convert.ToInt32(StringList.Dequeue());		
			oNewEnemySkillData.mfEffectValue1 = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.mfEffectValue2 = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.mfCastTime = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);		
			oNewEnemySkillData.mfCoolTime = (float)System.Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);

			// A later row whose code was already seen is skipped, although its columns were still
			// consumed, so the first row with a code wins.
			if( mEnemySkillDataDic.ContainsKey( oNewEnemySkillData.miCode ) )
			{
				continue;
			}

			mEnemySkillDataDic.Add( oNewEnemySkillData.miCode, oNewEnemySkillData );
		}
		
		// The raw rows are released once parsed, so the list is null after SetData.
		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public EnemySkillData Get( uint miCode ) 
	{
		EnemySkillData oEnemySkillData;
		if( !mEnemySkillDataDic.TryGetValue(miCode, out oEnemySkillData) )
		{
			return null;
		}
		return oEnemySkillData;
	}

	/// <summary>
	/// Counts along the dictionary's enumeration order, which is not sorted by code; a negative
	/// index or one past the end gives null.
	/// </summary>
	public EnemySkillData GetByIndex(int iIndex) 
	{
		IDictionaryEnumerator oIDictionaryEnumerator = mEnemySkillDataDic.GetEnumerator();
		int i = 0;
		
		while (oIDictionaryEnumerator.MoveNext()) {
			if( i == iIndex )
			{
				return (EnemySkillData)oIDictionaryEnumerator.Value;
			}
			i++;
		}
		
		return null;
	}

	/// <summary>
	/// Hands out the live dictionary itself, so any change the caller makes changes the table.
	/// </summary>
	public Dictionary<uint,EnemySkillData> GetEnemySkillDic() { return mEnemySkillDataDic; }
}
