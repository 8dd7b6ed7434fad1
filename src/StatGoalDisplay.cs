using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Shows the distance of the next mission goal threshold, taken from the "RunnerMissionGoal"
/// analysts, followed by "m".
/// </summary>
public class StatGoalDisplay : MonoBehaviour {


	
	[SerializeField]
	string statName = string.Empty;
	
	[SerializeField]
	int placementDistance;

	[SerializeField]
	bool distanceText = false;
	
	[SerializeField]
	string placementDistanceString = string.Empty;
	
	tk2dTextMesh textMesh = null;

	List< StatAnalyst > missionStatAnalyst = new List< StatAnalyst >();

	// Use this for initialization
	void Awake () {
		textMesh = GetComponent< tk2dTextMesh >();
		// This runs in Awake, so the goal info is read once, before the first Update.
		OnMissionGoalAdded( "RunnerMissionGoal" );
	}
	
	// Update is called once per frame
	void Update () {
		// The text only changes once there are at least two analysts and the label does not
		// already match the threshold string.
		if(missionStatAnalyst.Count >= 2 && distanceText == false)
		{
			if(missionStatAnalyst.Count == 0)
			{
				textMesh.text = "End";
			}
			else
			{
				textMesh.text = placementDistanceString +"\nm";
			}

		}
	
	}

	void OnMissionGoalAdded( string missionGoalName )
	{
		if(string.IsNullOrEmpty(statName))
		{
			if( MissionGoalManager.GetMissionGoalInfo(missionGoalName, out missionStatAnalyst) )
			{
				// When the loop ends, statName holds the name of the last analyst in the list.
				for(int i = 0; i < missionStatAnalyst.Count; i++)
				{
					statName = missionStatAnalyst[i].GetName();
				}
			}
			else
			{
				Log.Error("Couldn't get goal info for goal: " + missionGoalName);
			}
			
			// The distance is the second analyst's threshold; a failed lookup or a goal of fewer
			// analysts leaves the text unset.
			if(missionStatAnalyst.Count >= 2)
			{
				placementDistance = missionStatAnalyst[1].GetThresh();
				placementDistanceString = placementDistance.ToString();
				distanceText = textMesh.text == placementDistanceString;
			}
		}
	}

}
