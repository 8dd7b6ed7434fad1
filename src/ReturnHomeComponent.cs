/*
 * Ends a run from the results screen. Each button handler records an analytics action, then
 * OnPressed builds the run's JSON and starts a coroutine. The coroutine sends the run to the
 * server, waits for a good reply, updates the profile and loads the next scene. The target travels
 * as a next mission id, an optional map UI id and a scene name of "map" or "game". The
 * pressHandled flag lets only the first press on this component through, and
 * FindNextUnlockMissionId sets moreMissionsExist, which decides whether a "game" request falls
 * back to the map.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;
using System.Globalization;

public class ReturnHomeComponent : MonoBehaviour
{
    /// <summary>
    /// Set only by the server callback; the coroutine checks it each frame.
    /// </summary>
    private bool validResponse = false;
    /// <summary>
    /// Never reset, so after one press every later handler call is ignored.
    /// </summary>
    private bool pressHandled = false;
    /// <summary>
    /// Written through the out parameter of FindNextUnlockMissionId before the scene choice reads
    /// it.
    /// </summary>
    private bool moreMissionsExist = true;

    [SerializeField]
    private FPSCounter frameCounter;

    // FPS stats
    private int totalFrames = 0;
    private int framesAbove30 = 0;
    private int framesBelow30 = 0;

    void Awake()
    {
        validResponse = false;
    }

    void Update()
    {
        // The back key leaves for the map only after a passed mission; on a failed run it does
        // nothing here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionGoal.ToString()))
            {
                GoToMap();
            }
        }
    }

    /// <summary>
    /// Example: current mission 12 gives 13; whether mission 13 exists is reported separately
    /// through moreMissionsExist.
    /// </summary>
    private int GetNextMission()
    {
        int nextMissionID = -1;

        nextMissionID = MissionGoalManager.GetMissionId();
        ++nextMissionID;

        return nextMissionID;
    }

    private void NextMission()
    {
        int energy = Singleton<UserProfileManager>.instance.UserProfile.Energy;

        // Starting another run needs at least one energy; without it the player goes to the map
        // instead, which logs a Map action.
        if (energy > 0)
        {
            AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.Next, frameCounter.GetStatistics());
            OnPressed("" + GetNextMission(), null, "game");
        }
        else
        {
            GoToMap();
        }
    }

    private void NextMissionMap()
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.Map, frameCounter.GetStatistics());
        OnPressed("" + GetNextMission(), null, "map");
    }

    private void CurrentMissionMap()
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.Map, frameCounter.GetStatistics());

        Jukebox.PlaySFX("sfx_button");
        OnPressed("" + MissionGoalManager.GetMissionId(), null, "map");
    }

    private void ReplayMission()
    {
        Jukebox.PlaySFX("sfx_button");

        int energy = Singleton<UserProfileManager>.instance.UserProfile.Energy;

        if (energy > 0)
        {
            AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.Replay, frameCounter.GetStatistics());
            OnPressed("" + MissionGoalManager.GetMissionId(), null, "game");
        }
        else
        {
            GoToMap();
        }
    }

    private void NextMissionAndUnlockedItem()
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.Next, frameCounter.GetStatistics());

        Jukebox.PlaySFX("sfx_button");

        OnPressed("" + GetNextMission(), null, "game");
    }

    private void GoToMap()
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.Map, frameCounter.GetStatistics());

        Jukebox.PlaySFX("sfx_button");
        OnPressed("" + MissionGoalManager.GetMissionId(), null, "map");
        // Cancels the mission after the results have been handed to OnPressed.
        MissionManager.CancelMission();
    }

    private void GoToInbox() 
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.BossReward, frameCounter.GetStatistics());
     
        Jukebox.PlaySFX("sfx_button");
        // The second argument ends up in MapSceneModel.UISceneId.
        OnPressed(""+GetNextMission(), "InboxProgression", "map");
    }

    private void GoToMountShop()
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.MountUnlock, frameCounter.GetStatistics());

        Jukebox.PlaySFX("sfx_button");
        OnPressed(""+GetNextMission(), "MountShop", "map");
    }

    private void GoToGachaShop()
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.GachaUnlock, frameCounter.GetStatistics());

        Jukebox.PlaySFX("sfx_button");
        OnPressed("" + GetNextMission(), "PetShop", "map");
    }

    private void GoToGachaShopNormal()
    {
        AnalyticsSender.AccessMissionNextAction(MissionGoalManager.GetMissionId(), MissionGoalManager.GetNumStarsAchieved(), Singleton<UserProfileManager>.instance.UserProfile.GetStars("" + MissionGoalManager.GetMissionId()), AnalyticsSender.ActionTaken.Shop, frameCounter.GetStatistics());

        // Unlike the other shop routes, this one keeps the current mission id rather than the next
        // one.
        OnPressed("" + MissionGoalManager.GetMissionId(), "PetShopNoBuy", "map");
    }

    private void OnPressed(string nextMissionId, string nextUIId, string desiredScene = "")
    {
        // prevent press twice
        if (pressHandled)
            return;
        pressHandled = true;

        // A paused game is set back to normal speed before leaving.
        if (Time.timeScale <= 0)
        {
            Time.timeScale = 1;
        }

        // The player may already be gone; with no PlayerComponent, distance, score, coins and
        // items all default to zero or empty.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        PlayerComponent playerComponent = player != null ? player.GetComponent<PlayerComponent>() : null;
        var distanceTravelled = playerComponent != null ? playerComponent.distanceTravelled : 0f;

        int totalCoins = 0, score = 0;
        if (playerComponent != null)
        {
            score = (int)Mathf.Round(StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatPoints)));
            totalCoins = (int)Mathf.Round(StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostGoldTotal)));
        }

        // item usage json
        string[] itemsUsed = new string[0];
        if (playerComponent != null && playerComponent.ItemsUsed != null)
        {
            itemsUsed = playerComponent.ItemsUsed.ToArray();
        }
        // Entries are joined raw, without quotes, so each item string must already be valid JSON
        // for the parse below; e.g. items 12 and 15 give [12,15].
        string itemUseJson = "[";
        itemUseJson += string.Join(",", itemsUsed);
        itemUseJson += "]";

        // mission stat json
        int missionId = MissionGoalManager.GetMissionId();
        int starsAchieved = MissionGoalManager.GetNumStarsAchieved();
        float missionStat = MissionGoalManager.GetMissionStat(RunnerMissionGoalType.RunnerMissionGoal.ToString());
        // Fractional values are written with a decimal point whatever the device's culture.
        string missionStatJson = "{ \"id\":" + missionId + ", \"stars\":" + starsAchieved + ", \"value\":" + missionStat.ToString(CultureInfo.InvariantCulture) + "}";

        // analytics json
        string analyticsStatJson = "{\"coin_collected\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAllCoins)).ToString(CultureInfo.InvariantCulture)
        + ",\"obs_destroyed\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDestroyAnyObstacle)).ToString(CultureInfo.InvariantCulture)
        + ",\"group_coin_bonus\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBonusCoinValue)).ToString(CultureInfo.InvariantCulture)
        + ",\"ghost_coins\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAllGhostCoins)).ToString(CultureInfo.InvariantCulture)
        + ",\"creatures\"  : " + (playerComponent != null ? playerComponent.GetCreatureJSON() : "[]") + "}";

        // run result json body
        string runResultJson = "{\"coin\"  : " + totalCoins +
               ",\"distance\"  : " + distanceTravelled.ToString(CultureInfo.InvariantCulture) +
               ",\"score\"  : " + score +
               ",\"items\"  : " + itemUseJson +
               ",\"mission\"  : " + missionStatJson +
               ",\"analytics\"  : " + analyticsStatJson + "}";

        // Parsing the hand-built string yields the object sent to the server; a malformed piece
        // makes LitJson throw here, before anything is sent.
        JsonObject runData = JsonMapper.ToObject(runResultJson);

        validResponse = false;

        Singleton<UserProfileManager>.instance.UserProfile.MarkPetsDirty();

        // nextUIId may be null, and desiredScene decides which scene the coroutine loads.
        StartCoroutine(SendRunResultsAndGoToNextScene(runData, itemsUsed, missionId, starsAchieved, score, nextMissionId, nextUIId, desiredScene));
    }

    private int sendRunResultsTryCount = 0;

    private IEnumerator SendRunResultsAndGoToNextScene(JsonObject runData, string[] itemsUsed, int missionId, int missionStars, int score, string nextMissionId, string nextUIId, string scene = "")
    {
        // Only a reply without an error sets validResponse; an error is just logged, so the loop
        // below keeps waiting.
        Singleton<SessionManager>.instance.SendRunResult(runData, (ServerUtilities.BaseResponse resp, JsonObject json) =>
        {
            if (resp.error != null)
            {
                Log.Error("ReturnHomeComponent.SendRunResult failed!");
            }
            else
            {
                validResponse = true;
            }
        });

        while (!validResponse)
        {
            yield return null;
        }

        // Used items are removed and the mission history is saved only after the server has
        // accepted the run.
        foreach (string s in itemsUsed)
        {
            Singleton<UserProfileManager>.instance.UserProfile.RemoveItem(s);
        }

        Singleton<UserProfileManager>.instance.UserProfile.SaveMissionHistory("" + missionId, missionStars, score);

        MapSceneModel mapModel = new MapSceneModel();
        if (mapModel != null)
        {
            mapModel.UISceneId = nextUIId;
            mapModel.LastMissionId = missionId.ToString();
            mapModel.LevelAutoStartId = nextMissionId;
            // Also sets moreMissionsExist for the scene choice below.
            mapModel.UnlockMissionId = FindNextUnlockMissionId(missionId, missionStars, out moreMissionsExist);
        }

        

        // A "map" request always loads the map, replacing the UI id with NoFurtherLevels when no
        // later mission exists.
        if (scene == "map")
        {
            if (!moreMissionsExist)
            {
                mapModel.UISceneId = "NoFurtherLevels";
            }
            LoadingManager.persistentStore["MapSceneModel"] = mapModel;
            LoadingManager.LoadMapFromMission(missionId.ToString());
        }
        else if (scene == "game")
   
        {
            // A "game" request with no later mission falls back to the map as well.
            if (!moreMissionsExist)
            {
                mapModel.UISceneId = "NoFurtherLevels";
                LoadingManager.persistentStore["MapSceneModel"] = mapModel;
                LoadingManager.LoadMapFromMission(missionId.ToString());
            }

            else 
            {

                // Example: a first clear of mission 5 with reached id 5 gives UnlockMissionId "6".
                // A replay press passes "5" as the next id, so the id is switched back to 5 and
                // mission 5 is loaded.
                if (!string.IsNullOrEmpty(mapModel.UnlockMissionId))
                {
                    //Create Mission Model Info

                    RunnerGameModel rgm = new RunnerGameModel();
                    if (nextMissionId == missionId.ToString())
                    {
                        mapModel.UnlockMissionId = nextMissionId;
                    }
                    rgm.missionData = Singleton<DMAccessManager>.instance.GetSingle<MissionDataModel>(Convert.ToInt32(mapModel.UnlockMissionId));

                    if (!string.IsNullOrEmpty(Singleton<UserProfileManager>.instance.UserProfile.SelectedMount))
                    {
                        // TryParse leaves vehicleID at 0 when the mount id is not numeric.
                        int.TryParse(Singleton<UserProfileManager>.instance.UserProfile.SelectedMount, out rgm.vehicleID);
                    }
                    rgm.petIDs = Singleton<UserProfileManager>.instance.UserProfile.SelectedPets;
                    LoadingManager.persistentStore["RunnerGameModel"] = rgm;
                    LoadingManager.LoadMissionFromMission(missionId.ToString(), nextMissionId);
                }
                else if (string.IsNullOrEmpty(nextUIId) && !string.IsNullOrEmpty(nextMissionId))
                {
                    // Reached when no mission was unlocked, e.g. when replaying an older mission,
                    // and the requested nextMissionId is loaded directly. With a UI id set and
                    // nothing unlocked, no scene is loaded here.
                    RunnerGameModel rgm = new RunnerGameModel();
                    mapModel.UnlockMissionId = nextMissionId;
                    rgm.missionData = Singleton<DMAccessManager>.instance.GetSingle<MissionDataModel>(Convert.ToInt32(mapModel.UnlockMissionId));
                    if (!string.IsNullOrEmpty(Singleton<UserProfileManager>.instance.UserProfile.SelectedMount))
                    {
                        int.TryParse(Singleton<UserProfileManager>.instance.UserProfile.SelectedMount, out rgm.vehicleID);
                    }
                    rgm.petIDs = Singleton<UserProfileManager>.instance.UserProfile.SelectedPets;
                    LoadingManager.persistentStore["RunnerGameModel"] = rgm;
                    LoadingManager.LoadMissionFromMission(missionId.ToString(), nextMissionId);
                }
            }

        }
        // Runs after every path, including a scene name that matched neither branch.
        Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("SendRunResultsAndGoToNextScene");
    }

    /// <summary>
    /// Restarts the send with an empty scene name, so after a good reply neither branch loads a
    /// scene; the counter records the retry.
    /// </summary>
    private void OnCloseErrorNotification(JsonObject runData, string[] itemsUsed, int missionId, int missionStars, int score, string nextMissionId, string nextUIId)
    {
        StartCoroutine(SendRunResultsAndGoToNextScene(runData, itemsUsed, missionId, missionStars, score, nextMissionId, nextUIId, ""));

        sendRunResultsTryCount++;
    }

    /// <summary>
    /// Returns the next mission id only on a first clear, meaning stars above 0 and a reached id
    /// equal to this mission. Example: mission 5, reached 5, 2 stars gives "6", with moreMissions
    /// true if mission 6's data exists. With reached 8 it gives null and moreMissions stays true.
    /// </summary>
    private string FindNextUnlockMissionId(int missionId, int missionStars, out bool moreMissions)
    {
        string nextMissionId = null;

        RunnerGameModel rgm = new RunnerGameModel();
        moreMissions = true;

        if (missionStars > 0)
        {
            int reachedMissionID = Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId;

            if (reachedMissionID == missionId)
            {
                Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId = missionId;

                int nextMissionIDSingle = missionId + 1;
                
                rgm.missionData = Singleton<DMAccessManager>.instance.GetSingle<MissionDataModel>(nextMissionIDSingle);

                if (rgm.missionData != null)
                {
                    moreMissions = true;
                }
                else
                {
                    moreMissions = false;
                }

                nextMissionId = "" + nextMissionIDSingle;
            }
        }

        return nextMissionId;
    }
}
