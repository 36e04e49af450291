// 리그 데이터 ( League 테이블의 한 줄 )
public class LeagueData
{
	public int miLeagueIndex;											// 리그 단계 ( 서버의 miLeagueIndex )
	public string mName;												// 리그 이름
}
