/*
 * Drives the map's level-unlock animation and sizes its borders. Awake builds a spline named
 * mapPath, hides the traveller, spawns path markers one per frame and subscribes to
 * MissionProgressionStart. When that event names a level at index 1 or more, StartTravelling runs
 * a second later. LateUpdate then moves the traveller along the spline from the previous level's
 * time step to the unlocked one, speeding up each frame. It then plays the unlock animation, and
 * two seconds later EndTravel raises MissionProgressionEndEvent. Separate methods scale the border
 * objects to the map size and spawn particle prefabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VisualMapBehaviour : MonoBehaviour {

	public bool travellingLevel = false;
	public GameObject levelToLevelTraveller;
	/// <summary>
	/// Starting spline advance per second; LateUpdate adds speed times deltaTime to the speed each
	/// frame, so the traveller accelerates.
	/// </summary>
	private const float PATH_TRAVEL_SPEED = 0.01f;
	private const float PATH_TIME_STEP = 0.1f;
	//bounds for time scale in spline
	private const float MIN_TIME_STEP = 0.0f;
	private const float MAX_TIME_STEP = 1.0f;

	private const float MAX_DISTANCE = 10.0f;
	/// <summary>
	/// Spline parameter the traveller is at; it climbs toward desiredTravellerTimeStep, the
	/// unlocked level's TimeStep.
	/// </summary>
	public float currentTravellerTimeStep = 0.0f;
	public float desiredTravellerTimeStep = 0.0f;

	/// <summary>
	/// Index into _visualLevels of the level being unlocked, or -1 when the last event matched no
	/// level.
	/// </summary>
	public int unlockLevelIndex = 0;

	public GameObject unlockVisualLevel;
	public GoSpline mapSpline;

	public float currentTravelSpeed = PATH_TRAVEL_SPEED;
	public VisualLevelBehaviour[] _visualLevels;

	public GameObject _pathMarkers;
	public GameObject _pathMarkerPrefab;
	public List<GameObject> _pathMarkerList = new List<GameObject>();	

	void Awake()
	{
		mapSpline = new GoSpline("mapPath",false);
		mapSpline.buildPath();
		
		travellingLevel = false;
		levelToLevelTraveller.SetActive(false);
		StartCoroutine(CreateAllPathMarkers());
		MessageHandler.MissionProgressionStart += OnMissionProgressionStart;
	}

	void OnDestroy()
	{
		MessageHandler.MissionProgressionStart -= OnMissionProgressionStart;
	}

	IEnumerator CreateAllPathMarkers()
	{
		// Positions are read from last to first, one per frame, so the last stored position
		// becomes PathMarker0.
		if(_pathMarkerPosList.Count > 0)
		{
			for (int j = (_pathMarkerPosList.Count - 1); j >= 0 ; j--) 
			{
				CreatePathMarker(_pathMarkerPosList[j]); 
				yield return null;
			}
		}
		yield return null;
	}
	public void CreatePathMarker(Vector3 markerPos)
	{
		
		if (_pathMarkerPrefab != null) 
		{
			GameObject newMarker = Instantiate (_pathMarkerPrefab, Vector3.zero, Quaternion.identity) as GameObject;         
			// The name uses the list count before adding, giving PathMarker0, PathMarker1 and so
			// on.
			newMarker.name = "PathMarker" + _pathMarkerList.Count;
			// Parenting before setting localPosition makes markerPos relative to _pathMarkers.
			newMarker.transform.parent = _pathMarkers.transform;
			newMarker.transform.localPosition = markerPos;			
			_pathMarkerList.Add (newMarker);
		}
	}

	private void OnMissionProgressionStart(string unlockLevelId)
	{

		unlockLevelIndex = -1;

		for (int i = 0; i < _visualLevels.Length; i++) 
		{
			if(_visualLevels[i].GameLevelID == unlockLevelId)
			{
				unlockVisualLevel = _visualLevels[i].gameObject;

				// Set the unlock path marker as locked image until the mission progression is completed
				LevelRunnerBehaviour unlockLevelRunner = unlockVisualLevel.GetComponentInChildren<LevelRunnerBehaviour>();
				// The level shows its locked image until travel ends; a LevelRunnerBehaviour must
				// exist under the level object.
				unlockLevelRunner.SetLockAnim();
				
				unlockLevelIndex = i;
				break;
			}		
		}

		// Index 0 is skipped because travel starts at the level before the unlocked one; for
		// example, index 3 travels from _visualLevels[2].
		if(unlockLevelIndex >= 1)
		{
			// Incase  - start travelling is called multiple times by mistake
			CancelInvoke("StartTravelling");
			// CancelInvoke leaves only one pending StartTravelling call even if the event arrives
			// again within the second.
			Invoke("StartTravelling", 1.0f);
		}
	}

	public void UpdatePathMarkers(string maxPassedLevelId)
	{
	}

	private void StartTravelling()
	{
		travellingLevel = true;
		int prevLevelIndex = unlockLevelIndex - 1;
		
		levelToLevelTraveller.SetActive(true);
		
		currentTravelSpeed = PATH_TRAVEL_SPEED;
		currentTravellerTimeStep = _visualLevels[prevLevelIndex].TimeStep;
		
		Vector3 vstemp = mapSpline.getPointOnPath (currentTravellerTimeStep);
		vstemp.z = -10.0f;
		levelToLevelTraveller.transform.position = vstemp;
		desiredTravellerTimeStep = _visualLevels[unlockLevelIndex].TimeStep;
	}
	
	void LateUpdate()
	{
		if(travellingLevel == true)
		{
			// The position is drawn before advancing, so the frame that crosses the target still
			// shows the previous point before the traveller is hidden.
			Vector3 temp = mapSpline.getPointOnPath (currentTravellerTimeStep);
			temp.z = -10.0f;
			levelToLevelTraveller.transform.localPosition = temp;

			// Worked example: speed starts at 0.01 and roughly multiplies by e each second, so
			// covering a TimeStep gap of 0.1 takes about 2.4 seconds.
			currentTravellerTimeStep += currentTravelSpeed * Time.deltaTime;

			currentTravelSpeed += currentTravelSpeed * Time.deltaTime;

			// Overshooting also ends travel, and a target below the start ends it on the first
			// frame.
			if(currentTravellerTimeStep >= desiredTravellerTimeStep)
			{
				levelToLevelTraveller.SetActive(false);

				// Play unlock anim on level nodes
				if (unlockVisualLevel != null) 
				{
					LevelRunnerBehaviour unlockLevelRunner = unlockVisualLevel.GetComponentInChildren<LevelRunnerBehaviour>();
					
					unlockLevelRunner.PlayUnlockAnim();
				}
				
				CancelInvoke("EndTravel");
				// EndTravel runs two seconds later to leave time for the unlock animation, and
				// only one call stays pending.
				Invoke("EndTravel", 2.0f);

				travellingLevel = false;
			}
		}
	}
	
	private void EndTravel()
	{
		// Movement is finished
		MessageHandler.MissionProgressionEndEvent();
		
	}

	/// <summary>
	/// All four visual borders must be assigned and carry EdgeVisibleBehaviour; unassigned bounce
	/// borders are skipped.
	/// </summary>
	public void InitializeBorders(MapManager mapManagerInstance)
	{
		TopVisualBorder.GetComponent<EdgeVisibleBehaviour>().Init(mapManagerInstance);
		BottomVisualBorder.GetComponent<EdgeVisibleBehaviour>().Init(mapManagerInstance);
		LeftVisualBorder.GetComponent<EdgeVisibleBehaviour>().Init(mapManagerInstance);
		RightVisualBorder.GetComponent<EdgeVisibleBehaviour>().Init(mapManagerInstance);
		
		// For bouncing off edges
		if(TopBounceBorder)
		{
			TopBounceBorder.GetComponent<EdgeBounceBehaviour>().Init(mapManagerInstance);
		}
		
		if(BottomBounceBorder)
		{
			BottomBounceBorder.GetComponent<EdgeBounceBehaviour>().Init(mapManagerInstance);
		}
		
		if(LeftBounceBorder)
		{
			LeftBounceBorder.GetComponent<EdgeBounceBehaviour>().Init(mapManagerInstance);
		}
		
		if(RightBounceBorder)
		{
			RightBounceBorder.GetComponent<EdgeBounceBehaviour>().Init(mapManagerInstance);
		}
	}

	public VisualLevelBehaviour[] GetLevelsArray()
	{
		return _visualLevels;
	}

	
	public GameObject TopVisualBorder;
	public GameObject BottomVisualBorder;
	public GameObject LeftVisualBorder;
	public GameObject RightVisualBorder;
	
	public GameObject TopBounceBorder;
	public GameObject BottomBounceBorder;
	public GameObject LeftBounceBorder;
	public GameObject RightBounceBorder;

	/// <summary>
	/// Sets the borders according to the height and width of the map
	/// </summary>
	public void SetBordersSize(MapManager mapManagerInstance)
	{
		float mapHeight;
		float mapWidth;
		float scaleValue;
		
		// Map size is the world distance between opposite visual borders, so those borders must
		// already be placed.
		mapWidth = Mathf.Abs(RightVisualBorder.transform.position.x - LeftVisualBorder.transform.position.x);
		mapHeight = Mathf.Abs(BottomVisualBorder.transform.position.y - TopVisualBorder.transform.position.y);
		// Border thickness is 2.5% of the larger side; for example, a 40 by 20 map gives 1.0.
		scaleValue = mapHeight * 0.025f;
		
		if (mapWidth > mapHeight)
		{
			scaleValue = mapWidth * 0.025f;
		}
		
		mapManagerInstance.SetMapSize(mapWidth, mapHeight);
		
		// For visual borders
		TopVisualBorder.transform.localScale = new Vector3(mapWidth, scaleValue);
		BottomVisualBorder.transform.localScale = new Vector3(mapWidth, scaleValue);
		
		if(TopBounceBorder)
		{
			TopBounceBorder.transform.localScale = new Vector3(mapWidth, scaleValue);
		}
		
		if(BottomBounceBorder)
		{
			BottomBounceBorder.transform.localScale = new Vector3(mapWidth, scaleValue);
		}
		
		LeftVisualBorder.transform.localScale = new Vector3(scaleValue, mapHeight);
		RightVisualBorder.transform.localScale = new Vector3(scaleValue, mapHeight);
		
		if(LeftBounceBorder)
		{
			LeftBounceBorder.transform.localScale = new Vector3(scaleValue, mapHeight);
		}
		
		if(RightBounceBorder)
		{
			RightBounceBorder.transform.localScale = new Vector3(scaleValue, mapHeight);
		}
	}	
		
	public GameObject LevelsContainer;

	// ------------------------------------------

	public GameObject _particles;
	public List<GameObject> _particleList = new List<GameObject>();
	public List<string> _particlePrefabNameList = new List<string>();
	public List<GameObject> _particlePrefabList = new List<GameObject>();
	public List<string> _particleNameList = new List<string>();
	public List<Vector3> _particlePosList = new List<Vector3>();

	public void CreateParticleSystem(string prefabName, Vector3 particlePos)
	{
		// The prefab is loaded by name from Resources/Prefabs/RunnerPrefabs on every call and
		// placed at particlePos in world space; setting the parent afterwards keeps that world
		// position.
		GameObject newParticle = Instantiate (Resources.Load("Prefabs/RunnerPrefabs/" + prefabName), particlePos, Quaternion.identity) as GameObject;  

		newParticle.name = prefabName;
		
		newParticle.transform.parent = _particles.transform;
		
		_particleList.Add (newParticle);

	}

	/// <summary>
	/// Local positions for path markers, which CreateAllPathMarkers reads from last to first.
	/// </summary>
	public List<Vector3> _pathMarkerPosList = new List<Vector3>();
}
