/*
 * Prepares a runner level scene once online initialization reaches its ready state. Awake and
 * Start each defer their work through InitializationManager. The Awake path reads the previous
 * RunnerGameModel from the persistent store and loads level sections and object-pool mission
 * parameters. The Start path registers mission goals, sets up the player, waits for the object
 * pool, generates the level and then reveals the UI. prevModel is the state the two paths share,
 * and the static parsers turn mission strings into numbers, stat names and name lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;

public class RunnerProtoController : MonoBehaviour
{
    private const int MAX_LEVEL_DISPLAY = 6;

    #region Inspector
    [SerializeField] private PlayerComponent player;
    [SerializeField] private List<MissionIconSelector> uiMissionImages;
    [SerializeField] private MissionIconSelector uiMissionFailedResult;
    [SerializeField] private tk2dTextMesh missionNumberLabel;
    [SerializeField] private tk2dTextMesh missionLabel;
    [SerializeField] private ResultsTextDisplay resultsDisplay;
    [SerializeField] private tk2dTextMesh missionAmountTextMesh;
    [SerializeField] private tk2dTextMesh missionObjectiveTextMesh;
    [SerializeField] private GameObject GRPrefab;
    [SerializeField] private GameObject levelAsset;
    [SerializeField] private Transform lowerAnchor;
    #endregion

    #region Member Variables
    /// <summary>
    /// Set in AwakeInit from the persistent store. When it is null, both coroutines skip all
    /// mission-specific setup, and the Start path goes straight to memory cleanup and the UI.
    /// </summary>
    private RunnerGameModel prevModel;
    #endregion

    public void Awake()
    {
        // Deferring to the OnlineReady state means none of this setup runs until online
        // initialization is ready, even though Unity calls Awake right away.
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
            AwakeInit();
        });
    }

    private void Start()
    {   
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
            StartInit();
        });
    }
    
    private void AwakeInit()
    {
        // The as cast leaves prevModel null when the stored value is not a RunnerGameModel, and
        // the coroutines check for that before using it.
        prevModel = LoadingManager.persistentStore["RunnerGameModel"] as RunnerGameModel;
        StartCoroutine(AwakeInitCoroutine());
    }
    
    private IEnumerator AwakeInitCoroutine()
    {
        Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInitCoroutine " + prevModel);
        if (prevModel != null)
        {
            // Concatenating with an empty string gives the level design id in string form; the
            // same key is passed to the section parser, the object pool and the level generator.
            string level = string.Empty + prevModel.missionData.levelDesignId;
            RunnerGameModel model = new RunnerGameModel(prevModel);
            Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInitCoroutine1");
            // When a GR prefab is assigned, the level comes from an instantiated asset whose
            // LevelAttributes supply the section and threshold data. Otherwise the sections are
            // parsed by level id between the mission's start and end points.
            if (GRPrefab != null)
            {
                levelAsset = Instantiate(GRPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                levelAsset.transform.parent = this.transform;
                // Each yield return StartCoroutine waits for the nested coroutine to finish, so
                // LevelAttributes is read only after the asset change completes.
                yield return StartCoroutine(levelAsset.GetComponent<GRProxy>().ChangeAssetCoroutine("Prefab.prefab", 10000101));
                LevelAttributes levelAttribs = levelAsset.GetComponentInChildren<LevelAttributes>();
                yield return StartCoroutine(Singleton<LevelDataHandler>.instance.InitAssetSections(levelAttribs.levelData));
                Singleton<LevelDataHandler>.instance.InitAssetThresholds(levelAttribs.levelData);
            }
            else yield return StartCoroutine(Singleton<LevelDataHandler>.instance.ParseNextSections(level, model.missionData.missionStartPoint, model.missionData.missionEndPoint));
            Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInitCoroutine2");
            // Runs after either branch, once the level data is in place; StartInitCoroutine polls
            // the pool for this before it generates the level.
            yield return StartCoroutine(ObjectPool.instance.InitMissionParameters(level, model.missionData.missionStartPoint, model.missionData.missionEndPoint));
            Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("AwakeInitCoroutine3");
        }
    }
    
    private void StartInit()
    {
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("RunnerProtoInit");
        StartCoroutine(StartInitCoroutine());
    }
    
    private IEnumerator StartInitCoroutine()
    {
        Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine0");
        // This call is not yielded, so metadata compilation runs alongside the rest of this
        // coroutine instead of finishing first.
        StartCoroutine(MetadataListCompiler.instance.Init(false));
        Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine1");
        if (prevModel != null)
        {
            string level = string.Empty + prevModel.missionData.levelDesignId;
            RunnerGameModel model = new RunnerGameModel(prevModel);
            if (MissionManager.Instance) // if MainRoad scene, then handle boss levels
            {
                MissionManager.Instance.DetermineBossLevel(model);    
            }
            if (model.missionData != null)
            {
                // Builds the run-start payload by hand; for example, mission id 12 gives
                // {"mission": {"id": 12}}. The null callback means no response is handled here.
                string startDataJson = "{\"mission\": {\"id\": " + model.missionData.id + "}}";
                JsonObject startData = JsonMapper.ToObject(startDataJson);
                Singleton<SessionManager>.instance.SendRunStart(startData, null);    
            }
            
            Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine2");
            if (model.missionData != null)
            {
                Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine3");
                Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine4");
                if (missionAmountTextMesh != null)
                {
                    // Shows the first number parsed from star1Value; for example, "(250, 0)"
                    // parses to [250, 0] and the label shows 250.
                    missionAmountTextMesh.text = string.Empty + ParseMissionIntData(model.missionData.star1Value)[0];
                    missionAmountTextMesh.Commit();
                }
                if (missionObjectiveTextMesh != null)
                {
                    missionObjectiveTextMesh.text = model.missionData.description;
                    missionObjectiveTextMesh.Commit();
                }
                // Goal i takes condition i and value i: RunnerMissionGoal uses star1,
                // RunnerMissionStar1 uses star2 and RunnerMissionStar2 uses star3. Only the first
                // goal carries names and a description; the star goals pass null for both.
                MissionGoalManager.AddMissionGoal(RunnerMissionGoalType.RunnerMissionGoal.ToString(), ParseMissionStarData(model.missionData.star1Condition) , ParseMissionIntData(model.missionData.star1Value), ParseNameStrings(model.missionData.name), ParseDescripString(model.missionData.description));
                MissionGoalManager.AddMissionGoal(RunnerMissionGoalType.RunnerMissionStar1.ToString(), ParseMissionStarData(model.missionData.star2Condition), ParseMissionIntData(model.missionData.star2Value), null, null);
                MissionGoalManager.AddMissionGoal(RunnerMissionGoalType.RunnerMissionStar2.ToString(), ParseMissionStarData(model.missionData.star3Condition), ParseMissionIntData(model.missionData.star3Value), null, null);
                MissionGoalManager.SetMissionData(model.missionData);
                TutorialManager.Init();
            }
            
            if (player)
            {
                // The model is handed to the player before player.Init runs, and Init is awaited,
                // so the icon and results setup below happens once the player is ready.
                player.SetModel(model);
                yield return StartCoroutine(player.Init());                
            }
            
            Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine5");
            if (uiMissionImages != null)
            {
                foreach (MissionIconSelector missionImage in uiMissionImages)
                {
                    // Every icon in the list gets the first stat name from star1Condition.
                    missionImage.SetIconImage(ParseMissionStarData(model.missionData.star1Condition)[0]);
                }
            }
            if (uiMissionFailedResult)
            {
                uiMissionFailedResult.SetIconImage(ParseMissionStarData(model.missionData.star1Condition)[0]);
            }
            if (resultsDisplay)
            {
                resultsDisplay.SetLevelInfo(model);
            }
            Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine6");
            while (!ObjectPool.instance.ObjectPoolInitialized()) yield return null; 
            yield return StartCoroutine(LevelGenerator.instance.Init(level));   
        }
        Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine7");
        // Memory cleanup, UI setup and the mission label run whether or not a previous model
        // existed.
        yield return StartCoroutine(Singleton<MemoryCleanupManager>.instance.MemoryCleanup());
        Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("StartInitCoroutine8");
        // InitUI hides the scene transition popup, and then ShowMissionLabel shows the mission id
        // taken from MissionGoalManager.
        InitUI();
        ShowMissionLabel();
		
        Ixdalor.SocialService.resumeWebViewCoreThread();        
        
        //HACK: Since mission 7 and up must be launched by the map (it is the tut complete trigger), the shouldn't do this now
        if (Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId < 7 && MissionManager.Instance)
            MissionManager.Instance.MissionSetup(); // after showing the mission layout
        
        yield return null;
    }
    
    private void HideMissionLabel()
    {
        missionLabel.gameObject.SetActive(false);
        missionNumberLabel.gameObject.SetActive(false);
    }

    private void ShowMissionLabel()
    {
        ShowMissionLabel(MissionGoalManager.GetMissionId());
    }

    private void ShowMissionLabel(int missionId)
    {
        missionLabel.gameObject.SetActive(true);
        missionNumberLabel.gameObject.SetActive(true);
        missionNumberLabel.text = string.Empty + missionId;
    }

    //THE FOLLOWING PARSERS ARE QUITE HACKY AND DEPEND ON THE FIXED ORDER OF THE STAR_DATA
    public static string[] ParseMissionStarData(string dataToParse)
    {
        // Reads the first two runs of digits from a string such as "(3, 5)" and maps each through
        // RunnerStats.GetStatName as a RunnerStatType. After the first match, Remove(1, length)
        // cuts the number out on the assumption that it starts at index 1, behind one leading
        // character, and the second match then finds the next run. A string with fewer than two
        // runs of digits gives an empty match, and int.Parse throws on it.
        int firstNumber = 0;
        int secondNumber = 0;
        string data = Regex.Match(dataToParse, @"\d+").Value;
        firstNumber = int.Parse(data);
        dataToParse = dataToParse.Remove(1, data.Length);
        dataToParse = dataToParse.Trim().Trim(char.Parse(","));
        data = Regex.Match(dataToParse, @"\d+").Value;
        secondNumber = int.Parse(data);
        string[] retData = { RunnerStats.GetStatName((RunnerStats.RunnerStatType)firstNumber), RunnerStats.GetStatName((RunnerStats.RunnerStatType)secondNumber) };
        return retData;
    }

    /// <summary>
    /// Uses the same parsing as ParseMissionStarData but returns the two numbers themselves; for
    /// example, "(250, 0)" becomes "(, 0)" after the removal, which yields [250, 0].
    /// </summary>
    public static int[] ParseMissionIntData(string dataToParse)
    {
        int firstNumber = 0;
        int secondNumber = 0;
        string data = Regex.Match(dataToParse, @"\d+").Value;
        firstNumber = int.Parse(data);
        dataToParse = dataToParse.Remove(1, data.Length);
        dataToParse = dataToParse.Trim().Trim(char.Parse(","));
        data = Regex.Match(dataToParse, @"\d+").Value;
        secondNumber = int.Parse(data);
        int[] retData = { firstNumber, secondNumber };
        return retData;
    }

    /// <summary>
    /// Wraps the whole description as a single-item list without splitting it.
    /// </summary>
    List<string> ParseDescripString(string descripts)
    {
        List<string> retList = new List<string>();
        retList.Add(descripts);
        return retList;
    }

    /// <summary>
    /// Strips all parentheses, splits on commas and drops one leading space from each piece; for
    /// example, "(Alpha, Beta)" gives ["Alpha", "Beta"]. Only one space is removed, so a piece that
    /// follows two spaces keeps one.
    /// </summary>
    List<string> ParseNameStrings(string descripts)
    {
        descripts = descripts.Replace("(", string.Empty);
        descripts = descripts.Replace(")", string.Empty);
        string[] names = descripts.Split(new char[] { ',' });
        List<string> retList = new List<string>();
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i].StartsWith(" "))
            {
                names[i] = names[i].Substring(1);
            }
            retList.Add(names[i]);
        }
        return retList;
    }

    
    private void InitUI()
    {
        LoadingPopupManager.HideSceneTransitionPopUp();
    }

    private void ShareForFreeContinue()
    {
        Jukebox.PlaySFX("sfx_button");
        // Subscribing before the share starts means the result event cannot be missed;
        // OnSharedForFreeContinueEvent removes the handler when it runs.
        Singleton<SocialManager>.instance.OnSharedForFreeContinueEvent += OnSharedForFreeContinueEvent;
        Singleton<SocialManager>.instance.ShareOnFacebookForFreeContinue();    
    }
    
    private void OnSharedForFreeContinueEvent(bool success)
    {
        Singleton<SocialManager>.instance.OnSharedForFreeContinueEvent -= OnSharedForFreeContinueEvent;
        
        if (success)
        {
            JsonObject request = new JsonObject();
            // The free continue is granted only inside the server response callback, which does
            // not inspect the response or the JSON.
            Singleton<SessionManager>.instance.SendSharedOnFbForContinueEvent(request, (ServerUtilities.BaseResponse response, JsonObject json) => 
            {                
                MissionManager.Instance.ContinueMissionForFree();
            });
            
        }
        else
        {
            // When the share fails, shows a localized connection-error popup with a single OK
            // button.
            string errorTitle = Singleton<LocalizationManager>.instance.Get("ui_notification_connection_error_title");
            string errorMessage = Singleton<LocalizationManager>.instance.Get("ui_notification_popup_error_description");
            PopupManager.ShowPopup(PopupDataModel.Ok(errorTitle, errorMessage));
        }
    }
}
