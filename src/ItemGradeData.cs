using UnityEngine;
using System.Collections;


/// <summary>
/// One item grade (1 D ... 6 SS). Item stats are the grade-1 row of the item table times
/// miStatRate %, plus up to miEnhanceStatRate % more as the enhance fills up to miMaxEnhance.
/// </summary>
public class ItemGradeData
{
	public byte		mBGrade;
	public int		miStatRate;				// 등급 능력치 비율 (%)
	public int		miEnhanceStatRate;		// 강화 100% 일때 추가 능력치 비율 (%)
	public int		miMaxEnhance;			// 강화 100% 가 되는 강화치
	public int		miEnhanceValue;			// 이 등급의 아이템을 강화 재료로 쓸때 주는 강화치

	public void SetRefData(ReceiveRefItemGrade oReceiveRefItemGrade)
	{
		mBGrade				= oReceiveRefItemGrade.mBGrade;
		miStatRate			= (int)oReceiveRefItemGrade.miStatRate;
		miEnhanceStatRate	= (int)oReceiveRefItemGrade.miEnhanceStatRate;
		miMaxEnhance		= (int)oReceiveRefItemGrade.miMaxEnhance;
		miEnhanceValue		= (int)oReceiveRefItemGrade.miEnhanceValue;
	}
}
