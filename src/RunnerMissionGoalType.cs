/// <summary>
/// The goals of a mission: the main goal (star 1 condition) and the second and third stars.
/// </summary>
public enum RunnerMissionGoalType
{
	RunnerMissionGoal,
	RunnerMissionStar1,
	RunnerMissionStar2
}
