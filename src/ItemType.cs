// 아이템 종류 ( Item 테이블의 값 ). None and NONE are one value.
public enum ItemType
{
	None,
	OneHandSword,
	TwoHandSword,
	Dagger,
	Claw,
	Pistol,
	Rifle,
	Armor,
	Nacklace,
	Ring,
	RestEqipment,
	Use,
	EvolveStone,
	Gold,
	Gem,
	ItemBox,
	NONE = None,
}
