using System.Collections;
using UnityEngine;

/// <summary>
/// Moves between the game's scenes. What a scene needs from the one before (RunnerGameModel,
/// MapSceneModel, URL) is left in persistentStore, where a missing key reads null.
/// </summary>
public class LoadingManager
{
	/// <summary>
	/// The scene names.
	/// </summary>
	public enum Scene
	{
		TitleScene,
		LoginScene,
		LoadingSpinnerScene,
		UpgradeAccountScene,
		MapScene,
		RunnerProtoScene
	}

	public static Hashtable persistentStore = new Hashtable();

	public static void LoadMap()
	{
		// The map reads a MapSceneModel; none is stored before the first map of an app start.
		if (persistentStore["MapSceneModel"] == null)
		{
			persistentStore["MapSceneModel"] = new MapSceneModel();
		}
		Load(Scene.MapScene, "map");
	}

	public static void LoadMissionFromMap(string missionId)
	{
		Load(Scene.RunnerProtoScene, "mission " + missionId + " from map");
	}

	public static void LoadMapFromMission(string missionId)
	{
		Load(Scene.MapScene, "map from mission " + missionId);
	}

	public static void LoadMissionFromMission(string missionId, string nextMissionId)
	{
		Load(Scene.RunnerProtoScene, "mission " + nextMissionId + " from mission " + missionId);
	}

	/// <summary>
	/// Shows the transition popup, which the new scene hides once it is set up.
	/// </summary>
	private static void Load(Scene scene, string transition)
	{
		Debug.Log("LoadingManager: loading " + scene + " (" + transition + ")");
		Singleton<LoadTimeManager>.instance.SceneTransitionBegin(transition);
		LoadingPopupManager.ShowSceneTransitionPopUp();
		Application.LoadLevel(scene.ToString());
	}
}
