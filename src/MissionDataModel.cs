/// <summary>
/// A localized mission row; MissionGoalManager takes its end point minus its start point as the
/// mission length.
/// </summary>
public class MissionDataModel : LocalizedDataModel
{
	public int areaId, bossId, levelDesignId, maxCoin, missionEndPoint, missionImageId, missionStartPoint;
	public int rewardId, speedLvl;
	public string star1Condition, star1Value, star2Condition, star2Value, star3Condition, star3Value;
}
