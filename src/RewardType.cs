// The reward type byte of a reward or a mail, as DEF.REWARD_TYPE reads it.
public enum RewardType
{
	Item = 1,
	AddGold = 2,
	AddCubic = 3,
}
