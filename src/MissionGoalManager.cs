using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the goals of the current mission by name (RunnerMissionGoalType): each goal is a list of
/// stats with the values they must reach. A goal is checked whenever one of its stats changes and,
/// once every stat has reached its value, stays complete and tells its subscribers.
/// </summary>
public class MissionGoalManager
{
	private class Goal
	{
		public string name;
		public List<StatAnalyst> analysts = new List<StatAnalyst>();
		public bool complete;

		public void OnStatChanged(StatHandler.StatInfo stat)
		{
			if (complete || goals[name] != this)
			{
				return;
			}
			for (int i = 0; i < analysts.Count; i++)
			{
				if (!analysts[i].IsReached())
				{
					return;
				}
			}
			complete = true;
			Action<string> handlers;
			if (completeHandlers.TryGetValue(name, out handlers) && handlers != null)
			{
				handlers(name);
			}
		}
	}

	public static event Action<string> MissionGoalAddedDelegate;

	private static Dictionary<string, Goal> goals = new Dictionary<string, Goal>();
	private static Dictionary<string, Action<string>> completeHandlers = new Dictionary<string, Action<string>>();
	private static MissionDataModel missionData;

	/// <summary>
	/// Replaces the goal of that name; stats[i] must reach thresholds[i].
	/// </summary>
	public static void AddMissionGoal(string goalName, string[] stats, int[] thresholds, List<string> names, List<string> descs)
	{
		Goal goal = new Goal();
		goal.name = goalName;
		goals[goalName] = goal;
		for (int i = 0; i < stats.Length; i++)
		{
			goal.analysts.Add(new StatAnalyst(stats[i], thresholds[i]));
			StatHandler.SubscribeToChanged(stats[i], goal.OnStatChanged);
		}
		if (MissionGoalAddedDelegate != null)
		{
			MissionGoalAddedDelegate(goalName);
		}
	}

	public static void SetMissionData(MissionDataModel data)
	{
		missionData = data;
	}

	public static int GetMissionId()
	{
		int id = 0;
		if (missionData != null)
		{
			int.TryParse(missionData.id, out id);
		}
		return id;
	}

	public static bool IsMissionComplete(string goalName)
	{
		Goal goal;
		return goals.TryGetValue(goalName, out goal) && goal.complete;
	}

	/// <summary>
	/// The main goal gives the first star, Star1 the second and Star2 the third, each only after
	/// the ones before.
	/// </summary>
	public static int GetNumStarsAchieved()
	{
		int stars = 0;
		if (IsMissionComplete(RunnerMissionGoalType.RunnerMissionGoal.ToString()))
		{
			stars++;
			if (IsMissionComplete(RunnerMissionGoalType.RunnerMissionStar1.ToString()))
			{
				stars++;
				if (IsMissionComplete(RunnerMissionGoalType.RunnerMissionStar2.ToString()))
				{
					stars++;
				}
			}
		}
		return stars;
	}

	/// <summary>
	/// The current value of the goal's first stat.
	/// </summary>
	public static float GetMissionStat(string goalName)
	{
		Goal goal;
		if (goals.TryGetValue(goalName, out goal) && goal.analysts.Count > 0)
		{
			return StatHandler.GetStatValue(goal.analysts[0].GetName());
		}
		return 0f;
	}

	/// <summary>
	/// The distance the goal asks for, else the length of the mission.
	/// </summary>
	public static float GetMissionReqDist(string goalName)
	{
		Goal goal;
		if (goals.TryGetValue(goalName, out goal))
		{
			string distance = RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDistance);
			for (int i = 0; i < goal.analysts.Count; i++)
			{
				if (goal.analysts[i].GetName() == distance)
				{
					return goal.analysts[i].GetThresh();
				}
			}
		}
		return missionData != null ? missionData.missionEndPoint - missionData.missionStartPoint : 0f;
	}

	/// <summary>
	/// False, with an empty list, when no goal of that name was added.
	/// </summary>
	public static bool GetMissionGoalInfo(string goalName, out List<StatAnalyst> analysts)
	{
		Goal goal;
		if (goals.TryGetValue(goalName, out goal))
		{
			analysts = new List<StatAnalyst>(goal.analysts);
			return true;
		}
		analysts = new List<StatAnalyst>();
		return false;
	}

	public static void SubscribeToMissionGoalComplete(string goalName, Action<string> handler)
	{
		Action<string> handlers;
		completeHandlers.TryGetValue(goalName, out handlers);
		completeHandlers[goalName] = handlers + handler;
	}

	public static void UnsubscribeFromMissionGoalComplete(string goalName, Action<string> handler)
	{
		Action<string> handlers;
		if (completeHandlers.TryGetValue(goalName, out handlers))
		{
			completeHandlers[goalName] = handlers - handler;
		}
	}
}
