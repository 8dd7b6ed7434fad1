/// <summary>
/// Codes of the content DB's reward rows.
/// </summary>
public class RewardInfo
{
	// reward.object_type
	public enum RewardItemType
	{
		Item = 1,
		Monument = 3,
		FinishLine = 4,
		Currency = 7,
		Energy = 9
	}

	// reward.reward_type
	public enum RewardCategory
	{
		InviteFriends = 1,
		Gift = 2,
		FacebookLogin = 3,
		BossDefeated = 6
	}
}
