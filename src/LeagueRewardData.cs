// 리그 보상 데이터 ( LeagueReward 테이블의 한 줄 ): the reward of a rank range in a league.
public class LeagueRewardData
{
	public int miLeagueIndex;											// 리그 단계
	public int miMinRank;												// 이 순위부터
	public int miMaxRank;												// 이 순위까지
	public RewardType meRewardType;
	public uint miItemCode;												// RewardType.Item 일 때
	public int miValue;													// 골드, 큐빅 또는 아이템 수
}
