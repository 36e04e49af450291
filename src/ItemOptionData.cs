using UnityEngine;
using System.Collections;


/// <summary>
/// One item option. The table gives the type, values and cool time; the rest is the running
/// state that Hero keeps while the option is equipped, so each equipped item holds its own copy.
/// </summary>
public class ItemOptionData
{
	public uint				miCode;
	public ItemOptionType	meType;
	public int				miValue1;			// 수치 ( Occur 옵션은 발동 확률 % )
	public int				miValue2;			// 수치 ( Occur 옵션은 지속 시간 )
	public int				miValue3;			// Occur 옵션의 증가 수치
	public int				miCoolTime;			// 재발동 대기 시간 ( 초 )
	public string			mInfo;				// 설명

	// 발동 상태
	public float			mfCoolTime;
	public float			mfApplyTime;
	public float			mfIntervalTime;
	public int				miDamage;
	public Enemy			mEnemy;

	public ItemOptionData Clone()
	{
		return (ItemOptionData)MemberwiseClone();
	}
}
