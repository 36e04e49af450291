/// <summary>
/// The kind of field being played; only Infinity and DailyDungeon run the start countdown.
/// </summary>
public enum BattleFieldType
{
	Infinity,
	DailyDungeon,
	Tutorial,
	Scene,
}
