using UnityEngine;

// 일일 던전 데이터
public class DailyDungeonData
{
	// 난이도
	public enum  Difficulty
	{
        Easy = 1,                                                   // 쉬움
        Normal,                                                     // 노멀
        Hard,                                                       // 하드
        Hero                                                        // 히어로
	};

	public uint miCode;
	public string mName;											// 던전 이름
	public int miWaveLevel;											// 인던 내부 몬스터 레벨
	public int miDay;												// 몇일간 열리는지
	public int miHeroLevel;											// 입장레벨
	public Difficulty meDifficulty;									// 인던 난이도
	public short msCount;											// 인던 입장 회수
	public int miCubic;												// 입장에 필요한 큐빅갯수
	public uint miRewardItem;										// 클리어시 보상 아이템
	public int miRewardGold;										// 클리어시 보상 골드
	public uint miMonsterGroup;										// 몬스터 그룹
	public uint miBossCode;											// 보스 코드
	
	// 레퍼런스에서 데이터 셋
	public virtual void SetRefData(ReceiveRefDailyDungeon oReceiveRefDailyDungeon)
	{
		miCode			= oReceiveRefDailyDungeon.miCode;
		miDay			= oReceiveRefDailyDungeon.mBDay;
		miHeroLevel		= oReceiveRefDailyDungeon.msLevel;
		// Difficulty is cast without a range check; only 1 to 4 have names.
		meDifficulty	= (DailyDungeonData.Difficulty)oReceiveRefDailyDungeon.mBDifficulty;
		msCount			= oReceiveRefDailyDungeon.msCount;
		// Cubic and reward gold are stored through explicit int casts.
		miCubic			= (int)(oReceiveRefDailyDungeon.miCubic);
		miRewardItem	= oReceiveRefDailyDungeon.miRewardItem;
		miRewardGold	= (int)(oReceiveRefDailyDungeon.miRewardGold);
		miMonsterGroup	= oReceiveRefDailyDungeon.miMonsterGroup;
		miBossCode		= oReceiveRefDailyDungeon.miBossCode;
	}
}
