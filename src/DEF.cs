// 게임 상수
public static class DEF
{
	// 참조 데이터 테이블 ( PT_G_TCP_REFDATA 의 첫 바이트 )
	public enum REF_TABLE_TYPE
	{
		Hero = 1,
		Monster,
		Boss,
		Exp,
		ItemGrade,
		DailyDungeon,
		ExploreDungeonDrop,
		Shop,
		ShopItem,
		Skill,
		SkillPrice,
	}

	// 보상 종류 ( RewardType 과 같은 값 )
	public enum REWARD_TYPE
	{
		Item = 1,
		Gold = 2,
		HeroExp = 4,
	}

	// 아이템 코드 / 100000000 : 1 - 6 장비 ( 등급 ), 9 소모품
	public enum ITEM_TYPE_CODE
	{
		Consum = 9,
	}

	// UI 기준 해상도
	public const float SCREEN_WIDTH = 1280.0f;
	public const float SCREEN_HEIGHT = 720.0f;
	public const float UIROOT_SCALE = 0.0027777778f;

	// 인벤토리 여유 칸
	public const int EXTRA_INVENTORY_COUNT = 5;

	// 서버 하루 초기화 시각
	public const int SERVER_DAYRESET_HOUR = 0;
	public const int SERVER_DAYRESET_MINUTE = 5;

	// 리그 최대 순위
	public const int LEAGUE_MAX_RANK = 9999;

	// 던전 입장 레벨
	public const int DAILYDUNGEON_ENTERLEVEL = 5;
	public const int EXPLOREDUNGEON_ENTERLEVEL = 10;

	// 전투
	public const float START_COUNTDOWN = 3.0f;
	public const float COMBO_VALIDTIME = 3.0f;
	public const float BOMB_CAMERA_SHAKE = 0.5f;
	public const int BOMB_NORMAL_PERCENTDAMAGE = 100;
	public const int BOMB_ELETE_PERCENTDAMAGE = 30;
	public const int BOMB_BOSS_PERCENTDAMAGE = 5;
	public const int BOMB_HERO_PERCENTDAMAGE = 10;

	// 드랍 골드
	public const int NORMAL_GOLD = 10;
	public const int GEM01_GOLD = 50;
	public const int GEM02_GOLD = 100;

	// 광고
	public const float ADS_TIME = 600.0f;
	public const int SHOW_AD_FIELDPLAY_COUNT = 3;
}

// 히어로 수치 상수
public static class HP
{
	// 무기 사용 시간 ( 초 )
	public const float MAX_WEAPON_TIME = 30.0f;
}

// Index of GameManager's shot object prefabs, in InitField's order.
public static class SHOTOBJECT
{
	public const int BULLET01 = 0;
	public const int ARROW01 = 1;
	public const int MAGIC01 = 2;
}
