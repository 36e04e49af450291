// 아이템 옵션 종류 ( ItemOption 테이블의 값 )
public enum ItemOptionType
{
	None,
	ATKUp,
	CritcalUp,
	CDamageUp,
	DamageDown,
	RecoveryHP,
	RecoverySP,
	DropGoldUp,
	DropItemUp,
	GainExpUp,
	OccurATKUp,
	OccurCriticalUp,
	OccurCDamageUp,
	OccurDamageOverTime,
}
