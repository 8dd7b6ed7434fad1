/*
 * Builds and runs the level map scene: Awake reads the previous scene's model and starts CreateMap
 * alongside metadata loading, while Start waits on mapCreated before showing account or invite
 * popups and running mission progression. CreateMap loads the map asset, builds the selected level
 * and its neighbours first, centres the map on it, then builds the remaining levels over later
 * frames while touch gestures are enabled. Touch input raycasts level nodes, and a tap on an
 * unlocked node sets _selectedLevel, refreshes the mission dialog and notifies a sibling state
 * component. LaunchSelectedLevel spends energy, fills a RunnerGameModel into the persistent store
 * and loads the mission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static ServerUtilities;

public class MapController : MonoBehaviour
{
	/// <summary>
	/// Gates pinch, pan and tap handling; ChangeTouchAllowed switches it at run time.
	/// </summary>
	[SerializeField]
	private bool _isTouchEnabled;
	
	[SerializeField]
	private tk2dCamera Tk2dCamera;
	
	[SerializeField]
	private MapProxy visualMap;
	
	/// <summary>
	/// Set false when CreateMap begins and true at its end; StartInit polls it every frame before
	/// hiding the loading popup and running popups.
	/// </summary>
	private bool mapCreated = false;
	
	[SerializeField]
	private Transform _RunnerLevelPrefab;
	
	[SerializeField]
	private Transform _FacebookMapFriendButton;
	
	[SerializeField]
	private tk2dTextMesh missionNumberText;
	
	[SerializeField]
	private tk2dTextMesh missionDescText;
	
	[SerializeField]
	private tk2dSprite missionImage;
	
	[SerializeField]
	private MissionIconSelector missionIcon;
	
	[SerializeField]
	private tk2dTextMesh missionAmount;
	
	[SerializeField]
    private List<tk2dSprite> starIconList;
	
	[SerializeField]
	private UpdateInfoUI updateInfoDialog;

    /// <summary>
    /// Model of the scene the map was reached from, read in Awake; its UISceneId and
    /// LevelAutoStartId steer popups, the first selected level and mission progression.
    /// </summary>
    private MapSceneModel prevModel = null;
    
    public bool _cheatEnableAllLevels = false;
    
    // Help
    [SerializeField]
    private WebViewDisplay helpWebView;
    
    [SerializeField]
    private PostLevelProgression missionProgression;
	
	[SerializeField]
	private DebugMenuUI debugMenu;
    
    /// <summary>
    /// Compared with missionId - 1 in ContinueLoadMission, so the entry 10 fires when the
    /// auto-start id is 11.
    /// </summary>
    private List<int> inviteFriendsLevelTrigger = new List<int>(new int[]{10});

    // Upgrade account popups
    [SerializeField]
    private GameObject upgradeAccountPopup;
    /// <summary>
    /// Same offset rule as the invite list: auto-start ids 11 and 31 show the upgrade popup to
    /// unregistered users.
    /// </summary>
    private List<int> upgradeAccountLevelTrigger = new List<int>(new int[]{10,30});    
    
    private MapManager _mapManagerInstance;
	private LevelManager _levelManagerInstance;
	private LevelPvpBehaviour _PVPBehaviourInstance;
	private LevelBossBehaviour _BossBehaviourInstance;
	private VisualMapBehaviour _visualMapInstance;
	/// <summary>
	/// Level id as a decimal string; set only through SetSelectedLevel, which also copies it into
	/// the profile.
	/// </summary>
	private string _selectedLevel;
	
	private int loadingPopupId;
	
	private Camera TouchCamera;
	private GameObject _currentLevel;
	private GameObject _previousLevel;
	
	private bool _initScene = false;
	private TKPinchRecognizer _pinch;
	private TKPanRecognizer _pan;
	private TKTapRecognizer _tap;
	
	private bool _isDestroyed = false;
	/// <summary>
	/// Screen-space radius: a touch that drifts farther than this from the touched node's screen
	/// position no longer counts as a tap on it.
	/// </summary>
	private float _deltaTouchDistanceToNode = 200;
	
	/// <summary>
	/// Object hit when the current touch began; HandleTouchGoesAway clears it.
	/// </summary>
	private GameObject _touchedObjectCache;
	/// <summary>
	/// True while a touch rests on an unlocked node; the pinch and pan handlers ignore gestures
	/// then, so tapping a node does not also move the map.
	/// </summary>
	private bool _isTouchingNode = false;

	
	public int selectedVehicleID = -1;
    /// <summary>
    /// prevModel is read here, before AwakeInit starts CreateMap, because CreateMap and the pet
    /// shop check both read it.
    /// </summary>
    void Awake () {
		TouchCamera = Tk2dCamera.camera;
		
		AnalyticsSender.AccessMap();
		
        // The as cast leaves prevModel null when the stored value isn't a MapSceneModel.
        prevModel = LoadingManager.persistentStore["MapSceneModel"] as MapSceneModel;

		StartCoroutine(AwakeInit());
	}
	
	private IEnumerator AwakeInit() {
		// Started without yielding, so map building runs alongside metadata init; StartInit waits
		// on mapCreated rather than on this coroutine.
		StartCoroutine(CreateMap());
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInit0");
		
		if(helpWebView != null)
		{
			helpWebView.SetUrl(AppConfig.Server + "/api/help");
		}
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInit1");
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInit2");
		 
		// defer shop metadata load if starting from the pet shop
		bool waitForLoad = prevModel != null && (prevModel.UISceneId == "PetShop" || prevModel.UISceneId == "PetShopNoBuy");
		// waitForLoad is true only when arriving from PetShop or PetShopNoBuy, and is passed
		// straight to the metadata init.
		yield return StartCoroutine(MetadataListCompiler.instance.Init(waitForLoad));
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInit3");
	}

    // Use this for initialization
    void Start () {
		StartCoroutine(StartInit());			
	}

    public void Update()
	{
		// Runs every frame but does nothing until InitializeGame sets _initScene.
		TouchHandler();
		
		// In Unity the Android back key also reports as Escape, so both reach OnBackButton.
		if (Input.GetKeyDown(KeyCode.Escape))
    	{
       		OnBackButton();
    	}
	}	
	
	private void OnApplicationPause(bool pauseStatus)
	{
		// Only on resume (pauseStatus false) is the user fetched again.
		if (!pauseStatus)
		{
			// on unpause, refresh the user to check for abuse	
            Singleton<SessionManager>.instance.GetUser(
				(response, json) => {
				if (response.error != null)
                {
                }
			});
		}
	}
	
	public void OnBackButton()
	{
		// Back handling is delegated to an optional sibling component; without one the key does
		// nothing.
		ChangeStateOnBackButton changeState = GetComponent<ChangeStateOnBackButton>();
        if (changeState != null) {
            changeState.OnBackButton();
        }
	}
	
    /// <summary>
    /// Each path below reaches ContinueLoadMission once: directly when doContinue stays true, or
    /// from a popup callback when a popup takes over.
    /// </summary>
    IEnumerator StartInit()
	{
		Ixdalor.SocialService.resumeWebViewCoreThread();
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInit0");
		
		// play BGM
		Jukebox.PlayBGM("Main");		
		
		// wait for full map creation
		while (!mapCreated) {
			yield return null;
		}
		// hide 'loading' dialog
		LoadingPopupManager.HideSceneTransitionPopUp();
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInit1");

        // check for first run from invite notification
        bool doContinue = true;
        // This branch applies when the helper's user check is true and the map wasn't reached from
        // another UI scene; the upgrade popup shows its user text instead of the guest text.
        if (IxdalorTools.IxdalorHelper.Instance.ThisIsAIxdalorUserNotAFacebook() && string.IsNullOrEmpty(prevModel.UISceneId))
        {
            doContinue = false;
            upgradeAccountPopup.SetActive(true);
            
            UpgradeAccountUIController upgradeAccountController = upgradeAccountPopup.GetComponent<UpgradeAccountUIController>();
            upgradeAccountController.ActivateIxdalorUserText(true);
            upgradeAccountController.ActivateGuestText(false);

            // Both outcomes continue the same way, so closing the popup always resumes mission
            // loading.
            upgradeAccountController.SetCallback( delegate(bool upgraded) {
                if (upgraded == true) {
                    ContinueLoadMission();
                }
                else {
                    ContinueLoadMission();
                }
            });
        } else if (PlayerPrefs.GetInt("NeedsToSeeInvite", 0) == 1 && string.IsNullOrEmpty(prevModel.UISceneId))
        {
           	// Unregistered players see the guest upgrade popup and are routed to FriendInvite only
           	// if they upgrade; registered players are routed at once and continue below.
           	if (!IxdalorTools.IxdalorHelper.Instance.IsRegisteredUser())
           	{
           		doContinue = false;
           		upgradeAccountPopup.SetActive(true);
	            UpgradeAccountUIController upgradeAccountController = upgradeAccountPopup.GetComponent<UpgradeAccountUIController>();
	            upgradeAccountController.ActivateGuestText(true);
	            upgradeAccountController.ActivateIxdalorUserText(false);
           		
	            upgradeAccountController.SetCallback( delegate(bool upgraded) {
	                if (upgraded == true) {
	                    prevModel.UISceneId = "FriendInvite";
	                }
	                // The flag is cleared whether or not the player upgraded, so the popup shows
	                // once.
	                PlayerPrefs.SetInt("NeedsToSeeInvite", 0);
	                ContinueLoadMission();
	            });
           	}
           	else
           	{
           		prevModel.UISceneId = "FriendInvite";
	        	PlayerPrefs.SetInt("NeedsToSeeInvite", 0);
           	}
        }
        
        if (doContinue)
        {
        	ContinueLoadMission();
        }
	}
	/// <summary>
	/// Reads fromSceneId before progression runs, notifies progression, may show an upgrade or
	/// invite popup for trigger levels, then requests update info.
	/// </summary>
	void ContinueLoadMission()
    {
        // The progression clears UISceneId, so the screen the map was reached from is read first.
        string fromSceneId = prevModel != null ? prevModel.UISceneId : null;
        // notify mission progression of completion
        // (emulates that the level already has exited)
        if (missionProgression != null) {
            // prevModel may be null here; it is passed as is.
            missionProgression.OnBeginTransition(prevModel);
        }                
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInit2");        


        if (prevModel != null) {
                // mission progression from previous level							
                int missionId = string.IsNullOrEmpty(prevModel.LevelAutoStartId) ? 0 : int.Parse(prevModel.LevelAutoStartId);
                if(missionId > 0)
                {
                	// Unregistered players get the upgrade popup and registered,
                	// Facebook-connected players the invite popup; a player never gets both for
                	// one mission.
                	if (!IxdalorTools.IxdalorHelper.Instance.IsRegisteredUser())
                    {
                        if (upgradeAccountLevelTrigger.Contains(missionId - 1))
                        {
                            // show upgrade popup 
                            upgradeAccountPopup.SetActive(true);
                            UpgradeAccountUIController upgradeAccountController = upgradeAccountPopup.GetComponent<UpgradeAccountUIController>();
                            // The empty callback leaves the popup to close without further action.
                            upgradeAccountController.SetCallback(delegate(bool upgraded) {
                            });
                        }
                    }
                    else if(Singleton<SocialManager>.instance.IsFacebookConnected() && inviteFriendsLevelTrigger.Contains(missionId - 1))
                    {
                        	Singleton<FriendInvitePopupHelper>.instance.LaunchPopup();
                    }
                }
        }

        // Update info is requested unless the map was reached from PetShop or InboxProgression.
        if (fromSceneId == "PetShop" || fromSceneId == "InboxProgression")
        {
            
        } else {
            updateInfoDialog.RequestUpdateInfo();
        }
    }
	
	/// <summary>
	/// Order matters: MapManager is found before borders use it, the selected level is chosen
	/// before CreateSelectedLevel so _currentLevel points at it, and InitGame runs before
	/// SetMapFirstPos centres on that level.
	/// </summary>
	private IEnumerator CreateMap()
	{
		mapCreated = false;
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMap0");
		
		// start visual map creation
		string mapId = "1";
		// The map data id is fixed, so the same map asset bundle always loads.
		MapDataModel mapData = Singleton<DMAccessManager>.instance.GetSingle<MapDataModel>(mapId);
		yield return StartCoroutine(visualMap.ChangeAssetCoroutine("Prefab.prefab", mapData.assetBundleId));	
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMap1");

		yield return StartCoroutine(InstantiateMapManager());
		yield return StartCoroutine(SetBorders());
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMapLevels0");
		
		// A level to auto-start from the previous scene becomes the selection; when it is empty
		// the fallback below applies.
		if (prevModel != null) {
			SetSelectedLevel(prevModel.LevelAutoStartId);
        }
        // otherwise, default to last "not played but can infer unlocked" level
        if (string.IsNullOrEmpty(_selectedLevel)) {
			// The level after the furthest reached one, e.g. ReachedMissionId 7 selects "8".
			SetSelectedLevel("" + (Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId + 1));
        }
	
		yield return StartCoroutine(CreateSelectedLevel());
		
		_mapManagerInstance.InitGame(true);
		yield return StartCoroutine(SetMapFirstPos());
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMapLevels1");
		
		// Not yielded: the remaining levels are built over later frames while gesture setup and
		// the dialog update go ahead.
		StartCoroutine(CreateMapLevels());
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMap3");
	
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMap4");
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMap5");
		
		yield return StartCoroutine(InitializeGame());
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMap7");
		
		if (!string.IsNullOrEmpty(_selectedLevel))
		{
			UpdateMapDialog();
		}
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("CreateMap8");
		
		mapCreated = true;
	}
	
	private IEnumerator InstantiateMapManager()
	{
		_mapManagerInstance = visualMap.GetComponent<MapManager>();
		// Any non-instruction yield value waits one frame, as null does.
		yield return 1;
	}
	
	private IEnumerator SetBorders()
	{
		// Finds the VisualMapBehaviour that the asset change just loaded; borders are sized from
		// the MapManager found above.
		_visualMapInstance = (VisualMapBehaviour)FindObjectOfType(typeof(VisualMapBehaviour));
		_visualMapInstance.SetBordersSize(_mapManagerInstance);
		_visualMapInstance.InitializeBorders(_mapManagerInstance);
		yield return 1;
	}

    /// <summary>
    /// Resets every level's friend UI, then, if Facebook is connected, fills in friends' mission
    /// status when the async request returns.
    /// </summary>
    public void UpdateMapFriends()
    {
        VisualLevelBehaviour[] AllLevels = _visualMapInstance.GetLevelsArray();
        for(int i = 0; i < AllLevels.Length; i++)
        {
			if(AllLevels[i] != null)
			{
				FacebookMapFriendUI friendUI =  AllLevels[i].transform.GetComponentInChildren<FacebookMapFriendUI>();
				if(friendUI)
				{
					friendUI.Init();
				}
			}
        }
		
        if (Singleton<SocialManager>.instance.IsFacebookConnected()) {
            Singleton<SocialManager>.instance.GetFBFriendsMissionStatus((List<FBFriendMissionStatusDataModel> friendsMissionStatus) => {
                for (int i = 0; i < AllLevels.Length; i++)
                {
                    if(AllLevels[i] != null)
                    {
                        string LevelID = AllLevels[i].GetGameLevelID();
                        for( int j = 0; j < friendsMissionStatus.Count; j++)
						{
							// Friend mission ids are one below level ids: missionId 4 marks level
							// "5". Every friend is checked against every level.
							if(System.Int32.Parse(LevelID) == friendsMissionStatus[j].missionId + 1)
							{
								FacebookMapFriendUI friendUI =  AllLevels[i].transform.GetComponentInChildren<FacebookMapFriendUI>();
								if(friendUI)
								{
									friendUI.AddFriendMissionStatus(friendsMissionStatus[j]);
								}
							}
						}
					}
				}
			});
        }		
    }
	
	/// <summary>
	/// Attaches a level button (and friend button) to a map node, works out lock state and stars
	/// from the profile, and hides the node when no mission data exists.
	/// </summary>
	private IEnumerator CreateLevel(VisualLevelBehaviour alevel, int reachedMission)
	{
		string levelID = alevel.GetGameLevelID();
		int levelIndex = Convert.ToInt32(levelID);
		// Plain string compare, so only an identical id string becomes _currentLevel.
		if(levelID == _selectedLevel)
		{
			_currentLevel = alevel.gameObject;
		}
		
		// Reuses a preloaded instance when LoadedReferenceManager has one; otherwise the prefab is
		// instantiated.
		GameObject levelButtonGob = LoadedReferenceManager.instance.GetReference(_RunnerLevelPrefab.name);
        Transform level = null;		
        if( levelButtonGob != null ) {
            levelButtonGob.SetActive(true);
            level = levelButtonGob.transform;
        } else {
            level = (Transform) Instantiate(_RunnerLevelPrefab);
        }
		
		level.parent = alevel.gameObject.transform;
		
		Vector3 newPos = Vector3.zero;
		// Each level gets its own depth so overlapping buttons sort consistently: level 1 sits at
		// z -1.99, level 10 at -1.9.
		newPos.z = -2 + (levelIndex * 0.01f);
		level.localPosition = newPos;
		
		// create friend button stuff
		if (_FacebookMapFriendButton)
		{
            GameObject friendButtonGob = LoadedReferenceManager.instance.GetReference(_FacebookMapFriendButton.name);
            Transform friendButton = null;
            if( friendButtonGob != null ) {
                friendButtonGob.SetActive(true);
                friendButton = friendButtonGob.transform;
            } else {
                friendButton = (Transform) Instantiate(_FacebookMapFriendButton);
            }
            
			friendButton.parent = alevel.gameObject.transform;
			// The friend button sits 2 units toward -z from the node and 113 units above it.
			friendButton.localPosition = Vector3.zero - Vector3.forward * 2f;
			friendButton.localPosition += Vector3.up * 113f;
		}

		LevelManager levelType = level.GetComponentInChildren<LevelManager>();
		if(levelType != null)
		{
			// Level 1 is always unlocked; later levels start locked and unlock when the dev server
			// setting matches either listed value or the previous mission has at least one star.
			LevelManager.State state = LevelManager.State.unlock;
			if (levelIndex > 1) 
			{
				state = LevelManager.State.Lock;
				if ((AppConfig.ServerDev == "http://dev-stack.example")
				    || (AppConfig.ServerDev == "http://qa-stack.example"))
				{
					state = LevelManager.State.unlock;
				}

				UserProfile.MissionHistoryObject prevMissionData = null;
				// Any exception from the lookup leaves prevMissionData null, which keeps the level
				// locked.
				try {
					prevMissionData = Singleton<UserProfileManager>.instance.UserProfile.MissionHistory[(levelIndex - 1) + ""];
				} catch {
				}

                if (prevMissionData != null) {
    				int prevStars = prevMissionData.NumStars;
                    // E.g. level 6 unlocks when history entry "5" holds one or more stars.
                    if (prevStars >= 1) {
                        state = LevelManager.State.unlock;
                    }
                }
            }	
			
			int stars = 0;
            int missionScore = 0;            

            UserProfile.MissionHistoryObject missionData = null; 
            try {
				// Same pattern: a failed lookup leaves stars and score at 0.
				missionData = Singleton<UserProfileManager>.instance.UserProfile.MissionHistory[levelID];
			} catch {
			}
			if (missionData != null) {
				stars = missionData.NumStars;
                missionScore = missionData.Score;
            }	

			int seqNo = 0;
			int bossId = 0;
			// GetMissionData maps shifted ids back before the lookup.
			MissionDataModel missionModelData = GetMissionData(levelIndex);
			if (missionModelData != null)
			{
				seqNo = int.Parse(missionModelData.id);
				bossId = missionModelData.bossId;
				levelType.Init(levelID, missionScore, (int)state, int.Parse(levelID), 0);
				levelType.SetLevelUnlock(state == LevelManager.State.unlock);

				LevelRunnerBehaviour levelBehaviour = level.GetComponentInChildren<LevelRunnerBehaviour>();
				if(levelBehaviour)
				{
					levelBehaviour.Init(levelID, levelType.GetLevelState(), stars, bossId, seqNo, reachedMission);
				}
			}
			else
			{
				// cleanup unused mission prefabs
                alevel.gameObject.SetActive(false);
			}
			
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Builds only the selected level and its two neighbours (or the reached mission and its
	/// neighbours when nothing is selected) so the first view appears before the whole map is
	/// built; e.g. selection "8" builds "7", "8" and "9".
	/// </summary>
	private IEnumerator CreateSelectedLevel()
	{
		VisualLevelBehaviour[] AllLevels = _visualMapInstance.GetLevelsArray();
		
		int selectedLevelId =-1;
		if(!string.IsNullOrEmpty(_selectedLevel))
		{
			selectedLevelId = Convert.ToInt32(_selectedLevel);
		}
		
		int reachedMission = Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId + 1;
		
		// Defaults to the first node so SetMapFirstPos has a target even when no created level
		// matches the selection.
		_currentLevel = AllLevels[0].gameObject;
		
		// create levels related to selected mission first
		foreach(VisualLevelBehaviour alevel in AllLevels)
		{
			if(alevel != null)
			{
                string levelID = alevel.GetGameLevelID();
                // if current has value of position, only get neighbors of current
				if (!string.IsNullOrEmpty(_selectedLevel)) {
					if (((selectedLevelId - 1) + "") != levelID
						&& _selectedLevel != levelID
						&& ((selectedLevelId + 1) + "") != levelID) {
						continue;
					}
				} else {
					if (((reachedMission - 1) + "") != levelID
						&& (reachedMission + "") != levelID
						&& ((reachedMission + 1) + "") != levelID) {
						continue;
					}
				}

				yield return StartCoroutine(CreateLevel(alevel, reachedMission));
			}
		}
	
        
		yield return null;
	}
    
    /* Lazy load levels that aren't needed while the player enters a new map, etc. */
	private IEnumerator CreateMapLevels()
	{
		VisualLevelBehaviour[] AllLevels = _visualMapInstance.GetLevelsArray();
        
        int reachedMission = Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId + 1;
		
		foreach(VisualLevelBehaviour alevel in AllLevels)
		{
			if(alevel != null)
			{
                LevelRunnerBehaviour lrb = alevel.GetComponentInChildren<LevelRunnerBehaviour>();
                if (lrb == null) {
				    yield return StartCoroutine(CreateLevel(alevel, reachedMission));
				}
            }
			yield return null;
		}

        // Friends are subscribed and refreshed only after every level exists, since
        // UpdateMapFriends searches each node for its friend UI; OnDestroy removes this handler.
        Singleton<SocialManager>.instance.updateMap += UpdateMapFriends;

        UpdateMapFriends();

		yield return null;
	}
	
    // since fake missions shift the real levels back one, undo the shifting here
    private int GetMissionID(int id) {        
        // E.g. 10105 becomes 5; ids below 10100 pass through unchanged.
        const int FirstFakeMissionId = 10100;
        if (id >= FirstFakeMissionId)
        {
            id -= FirstFakeMissionId;
        }
        return id;
    }

    private MissionDataModel GetMissionData(int id) {
        return GetMissionData("" + GetMissionID(id));
    }

    private MissionDataModel GetMissionData(string id) {
        // Leading zeros are stripped so "007" looks up "7".
        while (id.Length > 0 && id.StartsWith("0")) {
            id = id.Substring(1);
        }

        MissionDataModel missionModelData = Singleton<DMAccessManager>.instance.GetSingle<MissionDataModel>(id);
        return missionModelData;
    }
    
	private IEnumerator SetMapFirstPos()
	{
		// The touch camera is handed to MapManager before centring so position math uses it.
		_mapManagerInstance.SetTouchCamera(TouchCamera.camera);
		if(_currentLevel != null)
			{
			_mapManagerInstance.SetMapFirstPosition(_currentLevel);
		}
		yield return 1;
	}
	
	private IEnumerator InitializeGame()
	{
		InitializePinchTouchGesture();
		InitializePanTouchGesture();
		// Setting this lets TouchHandler begin processing taps from the next frame.
		_initScene = true;
		yield return null;
	}
	
	public void InitializePinchTouchGesture()
	{
		_pinch = new TKPinchRecognizer();
		// Pinch scales the map only while touch is enabled and no node is held.
		_pinch.gestureRecognizedEvent += (r) => {
			if(_isTouchEnabled && !_isTouchingNode)
			{
				_mapManagerInstance.SetMapScale(_pinch.deltaScale);
			}
		};
		TouchKit.addGestureRecognizer(_pinch);
	}
	
	public void InitializePanTouchGesture()
	{
		_pan = new TKPanRecognizer();
		// Pan is limited to one finger; on iPhone the minimum is also set to one.
		_pan.maximumNumberOfTouches = 1;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
			_pan.minimumNumberOfTouches = 1;
		}
		
		_pan.gestureRecognizedEvent += (r) => {
			if(_isTouchEnabled && !_isTouchingNode)
			{
				_mapManagerInstance.SetMapPosition(_pan.deltaTranslation);
			}
		};
		
		TouchKit.addGestureRecognizer(_pan);
	}

	/// <summary>
	/// A tap on a node needs one finger: on Began the raycast hit is cached and marked if unlocked,
	/// on Ended it is selected if the finger stayed close, and in other phases the touch is dropped
	/// once it drifts away.
	/// </summary>
	private void TouchHandler()
	{
		if(_initScene && Input.touchCount == 1 && _isTouchEnabled && TouchCamera != null)
		{
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                RaycastHit hit;
                Ray ray = TouchCamera.ScreenPointToRay(Input.GetTouch(0).position);
                if(Physics.Raycast(ray,out hit))
                {
                    _touchedObjectCache = hit.collider.gameObject;
                    if(_touchedObjectCache != null)
                    {
                        HandleTouchedObject(_touchedObjectCache);
                    }
                }
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if(_touchedObjectCache != null)
                {
                    // With the 200 radius, lifting 150 units from the node's screen point selects
                    // it; lifting 250 away does not.
                    bool isDistant = CheckDistanceToNode();
                    if(!isDistant)
                    {
                        HandleSelectedObject(_touchedObjectCache);
                        HandleTouchGoesAway();
                    }
                    
                }
                else
                {
                    
                    HandleTouchGoesAway();
                }
            }
            else
            {
                if(_touchedObjectCache != null)
                {
                    bool isDistant = CheckDistanceToNode();
                    if(isDistant)
                    {
                        
                        HandleTouchGoesAway();
                    }
                    
                }
            }
        }
	}
	
	private void MouseHandler()
	{
		if(_initScene && _isTouchEnabled && TouchCamera != null)
		{
            RaycastHit hit;
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray = TouchCamera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray,out hit))
				{
					_touchedObjectCache = hit.collider.gameObject;
				}
			}
			else if(Input.GetMouseButtonUp(0) && _touchedObjectCache != null)
			{
				Ray ray = TouchCamera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray,out hit))
				{
                    if(hit.transform != null && hit.transform.gameObject == _touchedObjectCache)
                    {
					_levelManagerInstance = _touchedObjectCache.GetComponentInChildren<LevelManager>();
					_levelManagerInstance = _levelManagerInstance != null ? _levelManagerInstance : _touchedObjectCache.transform.parent.GetComponentInChildren<LevelManager>();
					HandleSelectedObject(_touchedObjectCache);
                    }
                    else
                    {
                        _touchedObjectCache = null;
                    }
				}
			}
		}
	}
    
    /// <summary>
    /// Compares the node's screen position with the first touch; callers ensure one touch is active
    /// and the cache is set.
    /// </summary>
    private bool CheckDistanceToNode()
    {
        float dist = Vector2.Distance(TouchCamera.WorldToScreenPoint(_touchedObjectCache.transform.position), Input.GetTouch(0).position);
        if(dist > _deltaTouchDistanceToNode)
        {
            return true;
        }
        return false;
    }

	private void HandleTouchedObject(GameObject levelObj)
	{
		_levelManagerInstance = levelObj.GetComponentInChildren<LevelManager>();
		// When the hit collider has no LevelManager beneath it, the search moves to its parent's
		// children.
		_levelManagerInstance = _levelManagerInstance != null ? _levelManagerInstance : _touchedObjectCache.transform.parent.GetComponentInChildren<LevelManager>();
		if(_levelManagerInstance != null && _levelManagerInstance.GetIsLevelUnlock())
		{
            _isTouchingNode = true;
		}
	}
	
    private void HandleTouchGoesAway()
    {
        _touchedObjectCache = null;
        _levelManagerInstance = null;
        _isTouchingNode = false;
    }

	/// <summary>
	/// The choice is written to the profile's LastSelectedMission as well.
	/// </summary>
	private void SetSelectedLevel(string selectedLevel) {
        _selectedLevel = selectedLevel;
        Singleton<UserProfileManager>.instance.UserProfile.LastSelectedMission = _selectedLevel;
    }
	
	/// <summary>
	/// Only unlocked levels can be selected; selection refreshes the dialog and then notifies the
	/// optional ChangeStateOnLevelSelected component.
	/// </summary>
	private void HandleSelectedObject(GameObject levelObj)
	{
		if(_levelManagerInstance != null && _levelManagerInstance.GetIsLevelUnlock())
		{
			SetSelectedLevel(_levelManagerInstance.GetLevelID());
			UpdateMapDialog();
			
			ChangeStateOnLevelSelected changeState = GetComponent<ChangeStateOnLevelSelected>();
	        if (changeState != null) {
	            changeState.OnLevelSelected();
	        }
		}
	}
	
	/// <summary>
	/// Fills the mission dialog from the selected level's mission data; fields whose reference is
	/// unassigned are skipped.
	/// </summary>
	private void UpdateMapDialog()
	{
		if (string.IsNullOrEmpty(_selectedLevel))
		{
			return;
		}
		
		int missionId = System.Convert.ToInt32(_selectedLevel);
        int stars = Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + missionId);
		AnalyticsSender.AccessMissionPreScreen(missionId, stars);

        MissionDataModel missionModelData = GetMissionData(missionId);
        if (missionModelData != null) {
	        
			if (missionDescText != null) {
	            missionDescText.text = missionModelData.description;
	            missionDescText.Commit();
	        }
	        
			if (missionNumberText != null) {
	            missionNumberText.text = missionModelData.id;
	            missionNumberText.Commit();
	        }
	        
			if (missionImage != null) {
				missionImage.SetSprite(missionModelData.missionImageId);
			}
			
			if( missionIcon != null ) {
				// Icon and amount come from the first entry of the first star condition.
				string[] missionObjectiveTypes = RunnerProtoController.ParseMissionStarData(missionModelData.star1Condition);
                missionIcon.SetIconImage(missionObjectiveTypes[0]);
			}
			
			if( missionAmount != null) {
				int[] missionObjectiveAmounts = RunnerProtoController.ParseMissionIntData(missionModelData.star1Value);
				missionAmount.text = "" + missionObjectiveAmounts[0];
				missionAmount.Commit();
			}
			
			int visibleStarIcons = Singleton<UserProfileManager>.instance.UserProfile.GetStars(_selectedLevel);
			// Shows as many star icons as stars earned, e.g. 2 stars with three icons shows the
			// first two.
			for (int i = 0; i < starIconList.Count; ++i) {
				if (i < visibleStarIcons) {
					starIconList[i].gameObject.SetActive(true);
				} else {
					starIconList[i].gameObject.SetActive(false);
				}
			}
        }
	}
	
	/// <summary>
	/// Enabling also clears touch state so a node held before touch was disabled no longer blocks
	/// pinch and pan.
	/// </summary>
	public void ChangeTouchAllowed(bool allow)
	{
		// Called by upgrade dialog and return from runner level
		if(allow)
		{
			SetTouchON();
			HandleTouchGoesAway();
		}
		else
		{
			SetTouchOFF();
		}
	}

    /// <summary>
    /// Once set, further launches return at once, so one press spends energy once; nothing in this
    /// class resets it.
    /// </summary>
    bool levelLaunched = false;
    public void LaunchSelectedLevel() {
        if (levelLaunched) {
            return;
        }

		// Nothing is launched, and no energy spent, until a level is selected.
		if (_selectedLevel == null) {
			return;
		}
		// Energy is spent before the game model is built; if the spend fails, the
		// not-enough-energy dialog opens instead.
		if (Singleton<UserProfileManager>.instance.UseEnergyForMission(1)) {
			if (_selectedLevel != null ) {
                levelLaunched = true;
				RunnerGameModel gameModel = new RunnerGameModel();
                int missionId = 0;
				if (gameModel != null) {
					gameModel.payload = "RunnerGameModel";						
					
					// Each consumable count is copied only when the profile holds that item key;
					// absent items leave the model's default.
					Dictionary<string,int> items = Singleton<UserProfileManager>.instance.UserProfile.Items;
					if(items.ContainsKey("4000101"))
					{
						gameModel.numQuickStart = ShopManager.GetNumItems("4000101");
					}
					if(items.ContainsKey("4000102"))
					{						
						gameModel.numShields = ShopManager.GetNumItems("4000102");
					}
					if(items.ContainsKey("4000103"))
					{
						gameModel.numSilverCoinBonus = ShopManager.GetNumItems("4000103");
					}
					if(items.ContainsKey("4000104"))
					{
						gameModel.numAttackBonus = ShopManager.GetNumItems("4000104");
					}
					if(items.ContainsKey("4000105"))
					{
						gameModel.numSuperTornado = ShopManager.GetNumItems("4000105");
					}
					
					gameModel.petIDs = Singleton<UserProfileManager>.instance.UserProfile.SelectedPets;					
					
					string selectedMount = Singleton<UserProfileManager>.instance.UserProfile.SelectedMount;
					// An empty mount string means no vehicle, stored as -1.
					if (selectedMount != string.Empty) {
                        gameModel.vehicleID = Convert.ToInt32(selectedMount);
					} else {
						gameModel.vehicleID = -1;
					}
					if (_selectedLevel != string.Empty) {
                        missionId = Convert.ToInt32(_selectedLevel);
					}
					else {
                        missionId = 0;
					}
					
					// Debug settings are copied only when a debug menu reference is assigned.
					if( debugMenu ) {
						gameModel.debugInvincible = Singleton<UserProfileManager>.instance.UserProfile.debugInvincible;
						gameModel.debugStartDistance = Singleton<UserProfileManager>.instance.UserProfile.debugStartDistance;
					}

                    gameModel.missionData = GetMissionData(missionId);
				}
				// Stored in the persistent store so the model outlives the scene load that
				// follows.
				LoadingManager.persistentStore["RunnerGameModel"] = gameModel;

				LoadingManager.LoadMissionFromMap(missionId.ToString());
			}
		} else {
			ShopManager.instance.ShowNotEnoughEnergyDialog();		
		}

	}
	
	/// <summary>
	/// Gesture recognizers are removed only once; the social map update handler is unsubscribed on
	/// every call.
	/// </summary>
	private void OnDestroy()
	{
		if(!_isDestroyed)
		{
			TouchKit.removeAllGestureRecognizers();
			_isDestroyed = true;
		}
        
        Singleton<SocialManager>.instance.updateMap -= UpdateMapFriends;
    }
	private void SetTouchON()
	{
		_isTouchEnabled = true;
	}
	
	private void SetTouchOFF()
	{
		_isTouchEnabled = false;
	}
	
	private void OpenSharePopup()
	{
		Debug.LogWarning("OpenShare");
		Singleton<SocialManager>.instance.TestFacebookShare();
	}
}
