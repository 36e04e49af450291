using UnityEngine;
using System.Collections;

// 미션 데이터 ( Mission 테이블의 한 줄과 서버의 진행값 )
public class MissionData
{
	public uint miCode;
	public uint miGroupCode;											// 값을 세는 미션 그룹 ( MissionGroup 테이블 )
	public string mName;												// 미션 이름
	public int miTargetValue;											// 완료 값
	public string mGoogleID;											// 구글 업적 ID ( 없으면 빈 문자열 )

	public int miValue;													// 진행값 ( 완료 값에서 멈춘다 )
	public bool mbChangeValue;											// 보낼 값이 바뀌었는지
	public bool mbReward;												// 보상을 받았는지

	// 서버의 진행값
	public void SetMissionData(ReceiveMission oReceiveMission)
	{
		miValue = (int)oReceiveMission.miValue;
		mbReward = oReceiveMission.mBReward != 0;
	}
}
