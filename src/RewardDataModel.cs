/// <summary>
/// Holds one reward row's values; objectType and rewardType take RewardInfo's codes.
/// </summary>
public class RewardDataModel : LocalizedDataModel
{
	public int availableAfter, equivalentValue, expiration, objectId, objectType, rewardType, threshold;
	public string assetBundleId, value;
}
