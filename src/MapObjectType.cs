// Bomb and Box index the map object prefabs in the monster table's order. A box is the breakable
// box, so both names are one value.
public enum MapObjectType
{
	Bomb,
	Box,
	Random,
	All,
	BreakableBox = Box,
}
