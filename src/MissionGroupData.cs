using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 미션 그룹 데이터: one named counter ( "BATTLE_CLEAR", "EXPDUN1_SUCCESS" ... ) and the missions
// that count it.
public class MissionGroupData
{
	public uint miCode;
	public string mKey;													// 카운터 이름
	public string mName;												// 그룹 이름
	public List<MissionData> mMissionList = new List<MissionData>();	// BindMission 이 채운다
}
