/// <summary>
/// An enemy's grade, with Normal as 0, Elite as 1 and Boss as 2.
/// </summary>
public enum EnemyGrade
{
	Normal,
	Elite,
	Boss,
}
