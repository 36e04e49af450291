using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

// 미리 정의된 콤보 스텝 데이터
public class ComboStepData
{
	public ButtonType	meButtonType;								// 버튼 종류

	public string		mAniTrigger;								// 애니메이션 발동 트리거
	public string		mAniState;									// 애니메이션 스테이트 이름
	public string		mAniTransition;								// 애니메이션 변이 조건
	public int			miATKRate;									// 공격력 비율
	public bool			mbFinalStep;								// 마지막 스텝인지 여부
	public ComboData	mComboData;									// 콤보 데이터

	/// <summary>
	/// Must run after mAniTrigger is set. A trigger "Attack1" gives state "attack1" and transition
	/// "AnyState -&gt; attack1". It clears mbFinalStep, so final flags are set only after all steps
	/// are built.
	/// </summary>
	public void Init()
	{
		mbFinalStep = false;
		mAniState		= mAniTrigger.ToLower();
		mAniTransition	= "AnyState -> " + mAniState;
    }
}

// 미리 정의된 콤보 데이터
public class ComboData
{
	public static int MAXCOMBO_COUNT = 6;						// 최대 6개

	public uint miCode;												// 콤보 코드, Hero 코드와 동일하다.
	public ItemType meItemType;										// 해당 무기 타입
	public ComboType meComboType;									// 콤보 타입
	public ComboStepData[] maComboStepData = new ComboStepData[MAXCOMBO_COUNT];	// 콤보 스텝별 정보
	public FinalEffect meFinalEfect;								// 마지막 공격시 특수 효과
	public float mfValue01;											// 효과 수치
	public float mfValue02;											// 효과 수치

	public bool bValid;												// 사용이 가능한 콤보인지 여부, 무엇이건 있어야 하지만 미사용 된다.
	
	// 콤보 타입
	public enum ComboType
	{
		Normal = 1,													// 평상시 콤보
		Jump,														// 점프 공격 콤보
		Roll														// 구르기 공격 콤보
	}

	// 마지막 공격시 특수 효과
	public enum FinalEffect
	{
		None		= 0,
        Airbone		= 1,											// 공중에 띄우기
        KnockBack	= 2,											// 넉백 - 역방향 이동
		PassProjectile = 3,											// 통과하는 투사체
		DownAttack	= 4,											// 하향 공격
	}
}

// 콤보 테이블
public class ComboTable : TextParse
{
	private Dictionary<uint, ComboData> mComboDataDic;

    public override void SetData()
    {
        mComboDataDic = new Dictionary<uint, ComboData>();

        foreach (Queue StringList in mStringArrayList)
        {
            ComboData oComboData = new ComboData();

			// A row holds 24 columns: code, item type, combo type, 6 steps of button, trigger and
			// rate, then effect and two values.
			oComboData.miCode				= Convert.ToUInt32(StringList.Dequeue());
			oComboData.meItemType			= (ItemType)Convert.ToInt32(StringList.Dequeue());
			oComboData.meComboType			= (ComboData.ComboType)Convert.ToInt32(StringList.Dequeue());

			for (int i = 0 ; i < ComboData.MAXCOMBO_COUNT ; ++i)
			{
				oComboData.maComboStepData[i] = new ComboStepData();
				oComboData.maComboStepData[i].meButtonType		= (ButtonType)Convert.ToInt32(StringList.Dequeue());
				oComboData.maComboStepData[i].mAniTrigger		= (string)StringList.Dequeue();
				oComboData.maComboStepData[i].miATKRate			= Convert.ToInt32(StringList.Dequeue());
                oComboData.maComboStepData[i].mComboData		= oComboData;
                oComboData.maComboStepData[i].Init();
            }

            // The step just before a None button ends the combo. For example, with buttons A, B,
            // None, the step at index 1 becomes final.
            for (int i = 0; i < ComboData.MAXCOMBO_COUNT; ++i)
            {
                if (oComboData.maComboStepData[i].meButtonType == ButtonType.None)
                    oComboData.maComboStepData[i - 1].mbFinalStep = true;
            }

            // A combo using all 6 steps has no None, so the last slot is always flagged final.
            oComboData.maComboStepData[ComboData.MAXCOMBO_COUNT - 1].mbFinalStep = true;

            oComboData.meFinalEfect			= (ComboData.FinalEffect)Convert.ToInt32(StringList.Dequeue());
			oComboData.mfValue01			= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);
			oComboData.mfValue02			= (float)Convert.ToDouble(StringList.Dequeue(), CultureInfo.InvariantCulture);

			// 중복되는 코드가 있으면 건너뛴다
			if (mComboDataDic.ContainsKey(oComboData.miCode))
				continue;

			mComboDataDic.Add(oComboData.miCode, oComboData);
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public ComboData Get(uint miCode)
	{
		ComboData oComboData;
		if (!mComboDataDic.TryGetValue(miCode, out oComboData))
			return null;

		return oComboData;
	}

	public ComboData GetByIndex(int iIndex)
	{
		Dictionary<uint, ComboData>.Enumerator itor = mComboDataDic.GetEnumerator();
		int iCount = 0;
		while (itor.MoveNext())
		{
			if (iIndex == iCount)
				return itor.Current.Value;

			++iCount;
		}

		return null;
	}

	/// <summary>
	/// The caller's list is cleared first. Results follow dictionary enumeration order.
	/// </summary>
	public void GetComboDataList(ItemType eItemType, List<ComboData> ComboDataList)
	{
		ComboDataList.Clear();

		Dictionary<uint, ComboData>.Enumerator itor = mComboDataDic.GetEnumerator();
		while (itor.MoveNext())
		{
			ComboData oComboData = itor.Current.Value;
			if (oComboData.meItemType == eItemType)
			{
				ComboDataList.Add(oComboData);
			}
		}
	}
}
