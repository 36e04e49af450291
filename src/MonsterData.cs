using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 미리 정의된 몹 데이터 ( Monster 테이블의 한 줄, BossData 의 바탕 )
public class MonsterData
{
	// 몹 종류. Map objects are the bomb and the breakable box.
	public enum Type
	{
		Monster = 0,
		MapObject = 1,
	}

	// 공격 종류. 1xx near, 2xx-4xx shots (Enemy shoots for 201..403), map objects outside.
	public enum AttackType
	{
		None = 0,													// 부서지는 상자
		Near = 101,													// 근접
		Bullet01 = 201,												// 총알
		Arrow01 = 301,												// 화살
		Magic01 = 401,												// 마법
		Bomb = 501,													// 폭탄
	}

	// 행동 종류 ( 테이블 값 )
	public enum ActionType
	{
		Normal = 0,
	}

	public uint			miCode;
	public string		mName;											// 몹 이름
	public string		mPrefabName;									// Character/Prefab/Monster/ 아래 프리팹
	public Type			meType;
	public AttackType	meATKType;
	public float		mfATKRange;										// 공격 거리
	public float		mfATKInterval;									// 공격 간격 ( 초 )
	public float		mfATKSpeed;										// 공격 속도
	public float		mfMoveSpeed;									// 이동 속도
	public ActionType	meActionType;
	public ItemType		meWeaponType;									// 들고 있는 무기
	public int			miExpRate;										// 경험치 비율 ( % )
	public int			miHPRate;										// HP 비율 ( % )
	public int			miATKRate;										// 공격력 비율 ( % )
	public int			miDEF;
	public int			miCritical;
	public int			miCDamage;
	public EnemySkillData[] maEnemySkillData;							// 스킬 슬롯 ( 빈 슬롯은 null )

	// 레퍼런스에서 데이터 셋: the server's balance values replace the table's.
	public virtual void SetRefData(ReceiveRefMonster oReceiveRefMonster)
	{
		mfATKRange		= oReceiveRefMonster.mfATKRange;
		mfATKInterval	= oReceiveRefMonster.mfATKInterval;
		mfATKSpeed		= oReceiveRefMonster.mfATKSpeed;
		mfMoveSpeed		= oReceiveRefMonster.mfMoveSpeed;
		miExpRate		= (int)oReceiveRefMonster.miExpRate;
		miHPRate		= (int)oReceiveRefMonster.miHPRate;
		miATKRate		= (int)oReceiveRefMonster.miATKRate;
		miDEF			= (int)oReceiveRefMonster.miDEF;
		miCritical		= (int)oReceiveRefMonster.miCritical;
		miCDamage		= (int)oReceiveRefMonster.miCDamage;
	}
}
