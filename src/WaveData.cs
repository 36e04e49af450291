using UnityEngine;
using System.Collections;

// 웨이브 데이터 ( Wave / DailyDungeonWave 테이블의 한 줄 ). Rates are percents ( 100 = as is ).
public class WaveData
{
	public int miWave;													// 이 줄이 시작되는 웨이브
	public int miEnemyCount;											// 근접 몹 수
	public int miRangeEnemyCount;										// 원거리 몹 수
	public int miHPRate;
	public int miATKRate;
	public int miDEFRate;
	public int miExpRate;
	public int miMoveSpeedRate;
	public int miATKDelay;												// 공격 후 쉬는 확률 ( % )
	public int miBossCoolTimeRate;										// 스킬 쿨타임 비율
	public int miDropGold;												// 골드 드랍 확률 ( % )
	public int miDropGem1;
	public int miDropGem2;
	public int miDropNormal;											// 아이템 상자 드랍 확률 ( % )
	public int miDropElite;
	public int miDropBoss;
	public int miDropNormalB;											// 상자의 등급별 확률 ( B, C, D )
	public int miDropNormalC;
	public int miDropNormalD;
	public int miDropEliteB;
	public int miDropEliteC;
	public int miDropEliteD;
	public int miDropBossB;
	public int miDropBossC;
	public int miDropBossD;
}
