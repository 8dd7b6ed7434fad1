using System;

/// <summary>
/// Static messages of the map's mission progression: PostLevelProgression starts the travel to an
/// unlocked mission, VisualMapBehaviour tells when the travel has ended.
/// </summary>
public static class MessageHandler
{
	public static event Action<string> MissionProgressionStart;
	public static event Action MissionProgressionEnd;

	public static void MissionProgressionStartEvent(string unlockMissionId)
	{
		if(MissionProgressionStart != null)
		{
			MissionProgressionStart(unlockMissionId);
		}
	}

	public static void MissionProgressionEndEvent()
	{
		if(MissionProgressionEnd != null)
		{
			MissionProgressionEnd();
		}
	}
}
