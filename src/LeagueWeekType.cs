/// <summary>
/// The week a rank list shows; LobbyUI sends its value as a byte.
/// </summary>
public enum LeagueWeekType
{
	ThisWeek,
	LastWeek,
}
