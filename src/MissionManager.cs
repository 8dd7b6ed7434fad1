/*
 * Drives one mission run through its states, from setup and start to play, death, continue or end,
 * and reports each step through static Action events. Awake registers the singleton, finds the
 * player and subscribes to player death, max distance, shop purchase success and added mission
 * goals; OnDestroy removes these subscriptions. The first added goal fixes which stats are
 * tracked, and their latest values are cached for the end event. After a death the run waits for a
 * paid or free continue, while goal completion or reaching max distance schedules MissionEnd,
 * which switches the UI and raises the finish and end events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Globalization;

public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Shop items whose objectId falls in [MIN_CONTINUE_ID, MAX_CONTINUE_ID) count as continue
    /// offers; the upper bound is excluded, so 9000300 itself is not one.
    /// </summary>
    const int MIN_CONTINUE_ID = 9000201;
    const int MAX_CONTINUE_ID = 9000300;

    /// <summary>
    /// When false, a death skips the continue prompt and ends the mission after one second.
    /// </summary>
    bool ENABLE_CONTINUE = true;
    public enum MissionState
    {
        None,
        PlayerPurchasing,
        PlayerMovingToPosition,
        Playing,
        WaitToContinue,
        Ended,
        Canceled
    }

    public MissionState missionState;

    public static MissionManager Instance
    {
        get;
        private set;
    }

    public static Action MissionPlayerMoveEvent;
    public static Action MissionStartEvent;
    public static Action MissionWaitToContinueEvent;
    public static Action MissionCancelContinueEvent;
    public static Action MissionContinuePurchaseEvent;
    public static Action<bool> MissionContinueEvent;
    public static Action MissionFinishedEvent;
    public static Action<float, int> MissionEndEvent;

    [SerializeField]
    List<GameObject> missionEndActivate;

    [SerializeField]
    List<GameObject> missionEndDeactivate;

    [SerializeField]
    List<GameObject> missionSetupDeactivate;

    [SerializeField]
    string continueShopDataId;

    private string missionName;
    private int missionProgress;
    private string statName;
    private int statThresh;
    private PlayerComponent pc;

    /// <summary>
    /// Latest values of the tracked stats, indexed in the same order as missionStatAnalyst; the end
    /// event reads slot 0.
    /// </summary>
    private float[] statValues = new float[2];
    private List<StatAnalyst> missionStatAnalyst = new List<StatAnalyst>();

    private bool bossLevel = false;

    /// <summary>
    /// Filled on first use by GetCurrentContiuneShopData and kept for the lifetime of this object.
    /// </summary>
    private ShopDataModel[] continueDataItems;

    void Awake()
    {
        Instance = this;

        // Expects an object tagged Player that carries a PlayerComponent to exist when this Awake
        // runs.
        pc = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerComponent>();
        PlayerComponent.PlayerDiedEvent += OnMissionWaitToContinue;
        PlayerComponent.PlayerMaxDistanceEvent += OnMissionEnd;
        ShopManager.PurchaseRequestSuccessAction += OnShopPurchaseSuccess;
        MissionGoalManager.MissionGoalAddedDelegate += OnMissionGoalAdded;
        // End-of-mission UI starts hidden and is shown by MissionEnd.
        for (int i = 0; i < missionEndActivate.Count; ++i)
        {
            missionEndActivate[i].SetActive(false);
        }
    }

    void OnDestroy()
    {
        PlayerComponent.PlayerDiedEvent -= OnMissionWaitToContinue;
        PlayerComponent.PlayerMaxDistanceEvent -= OnMissionEnd;
        ShopManager.PurchaseRequestSuccessAction -= OnShopPurchaseSuccess;
        MissionGoalManager.MissionGoalAddedDelegate -= OnMissionGoalAdded;
        // A goal-complete subscription exists only after OnMissionGoalAdded has set missionName.
        if (!string.IsNullOrEmpty(missionName))
        {
            MissionGoalManager.UnsubscribeFromMissionGoalComplete(missionName, OnMissionGoalComplete);
        }
        for (int i = 0; i < missionStatAnalyst.Count; ++i)
        {
            StatHandler.UnsubscribeFromChanged(missionStatAnalyst[i].GetName(), OnStatChanged);
        }
    }


    public void MissionSetup()          // called from item shop, from item to level transition
    {
        Jukebox.PlaySFX("sfx_button");

        Ixdalor.SocialService.pauseWebViewCoreThread();

        // The state changes and the setup UI is hidden before MissionPlayerMoveEvent fires, so
        // listeners already see PlayerMovingToPosition.
        missionState = MissionState.PlayerMovingToPosition;

        foreach (GameObject uiElement in missionSetupDeactivate)
            uiElement.SetActive(false);

        if (MissionPlayerMoveEvent != null)
            MissionPlayerMoveEvent();

        pc.InitNewlyPurchasedItems();

    }

    public void MissionStart()
    {
        missionState = MissionState.Playing;
        if (MissionStartEvent != null)
            MissionStartEvent();
        LoadingPopupManager.HideSceneTransitionPopUp();
    }

    void OnMissionGoalAdded(string missionGoalName)
    {
        // statName stays null until the first goal is handled, so only the first added goal is
        // tracked and later additions are ignored; after the loop statName holds the last
        // analyst's name.
        if (statName == null)
        {
            missionName = missionGoalName;
            MissionGoalManager.SubscribeToMissionGoalComplete(missionGoalName, OnMissionGoalComplete);
            // GetMissionGoalInfo replaces missionStatAnalyst through its out parameter, and each
            // stat it lists is then subscribed for changes.
            if (MissionGoalManager.GetMissionGoalInfo(missionName, out missionStatAnalyst))
            {
                for (int i = 0; i < missionStatAnalyst.Count; ++i)
                {
                    statName = missionStatAnalyst[i].GetName();
                    StatHandler.SubscribeToChanged(statName, OnStatChanged);
                }
            }
        }
    }

    void OnStatChanged(StatHandler.StatInfo stat)
    {
        for (int i = 0; i < missionStatAnalyst.Count; ++i)
        {
            // Matching by name puts the value in its analyst's slot; for example, a change to the
            // second analyst's stat writes statValues[1].
            if (missionStatAnalyst[i].GetName() == stat.Name)
            {
                statValues[i] = stat.Value;
            }
        }
    }

    /// <summary>
    /// These static queries read the current Instance; the three state checks return false when no
    /// instance exists, while IsMissionBossLevel and CancelMission need one.
    /// </summary>
    public static bool IsMissionBossLevel()
    {
        return Instance.bossLevel;
    }

    public static bool IsMissionPlaying()
    {
        return Instance && Instance.missionState == MissionState.Playing;
    }

    public static bool IsMissionEnded()
    {
        return Instance && Instance.missionState == MissionState.Ended;
    }

    public static bool IsMissionCanceled()
    {
        return Instance && Instance.missionState == MissionState.Canceled;
    }

    public static void CancelMission()
    {
        Instance.missionState = MissionState.Canceled;
        // Cancelling also drops any pending scheduled MissionEnd, so the end UI and events are not
        // shown for this run.
        Instance.CancelInvoke("MissionEnd");
    }

    void OnMissionGoalComplete(string missionName)
    {
        EndMission();
    }


    /// <summary>
    /// Handles player death by resuming the web view thread and waiting. With continues enabled the
    /// wait prompt fires after 2 seconds; otherwise CancelContinueMission runs after 1 second and
    /// ends the mission.
    /// </summary>
    void OnMissionWaitToContinue()
    {
        Ixdalor.SocialService.resumeWebViewCoreThread();
        missionState = MissionState.WaitToContinue;

        if (ENABLE_CONTINUE)
        {
            Invoke("FireWaitToContinueEvents", 2f);
        }
        else
        {
            Invoke("CancelContinueMission", 1f);
        }
      
    }

    void FireWaitToContinueEvents()
    {
        if (MissionWaitToContinueEvent != null)
            MissionWaitToContinueEvent();
    }

    void SaveLevelProgress()
    {
    }

    void OnMissionEnd()
    {
        SaveLevelProgress();
        EndMission();
    }

    /// <summary>
    /// The guard makes goal completion and max distance arriving together schedule MissionEnd only
    /// once; any pending call is cancelled before the new one is set 1.5 seconds out.
    /// </summary>
    void EndMission()
    {
        if (missionState != MissionState.Ended)
        {
            missionState = MissionState.Ended;
            CancelInvoke("MissionEnd");
            Invoke("MissionEnd",1.5f);
        }
    }

    /// <summary>
    /// Clears pending end calls, then ends the mission at once instead of after the usual delay.
    /// </summary>
    void CancelContinueMission()
    {
        CancelInvoke("EndMission");
        CancelInvoke("MissionEnd");

        Jukebox.PlaySFX("sfx_button");
        if (MissionCancelContinueEvent != null)
            MissionCancelContinueEvent();
        MissionEnd();
    }

    void SendContinueAnalyticCancel()
    {
        SendContinueAnalytic(false, 0, 0, AnalyticsSender.ButtonPressed.Cancel, false);
    }

    /// <summary>
    /// Adds the mission id, stars achieved and distance travelled to the given continue details
    /// before sending them.
    /// </summary>
    void SendContinueAnalytic(bool reloadedCurrency, int sku, int price, AnalyticsSender.ButtonPressed buttonClicked, bool purchaseSuccess)
    {
        int id = MissionGoalManager.GetMissionId();
        int stars = MissionGoalManager.GetNumStarsAchieved();
        float score = pc.distanceTravelled;

        AnalyticsSender.AccessMissionContinue(id, stars, score, reloadedCurrency, sku, price, buttonClicked, purchaseSuccess);
    }

    string GetCurrentContiuneShopDataId()
    {
        return GetCurrentContiuneShopData().id;
    }

    /// <summary>
    /// The continue offer depends on how many continues the player has used. That count indexes the
    /// sorted offers and is clamped to the last entry; with three offers and 5 continues used,
    /// index min(5, 2) = 2 is returned.
    /// </summary>
    ShopDataModel GetCurrentContiuneShopData()
    {
        // initialize to all the continueDataItems if not yet done
        if (continueDataItems == null)
        {
            List<ShopDataModel> continues = new List<ShopDataModel>();
            List<ShopDataModel> shopData = new List<ShopDataModel>();

            Singleton<DMAccessManager>.instance.GetAll(out shopData);
            for (int ctr = 0; ctr < shopData.Count; ctr++)
            {
                if (shopData[ctr].objectId >= MIN_CONTINUE_ID &&
                    shopData[ctr].objectId < MAX_CONTINUE_ID)
                {
                    continues.Add(shopData[ctr]);
                }
            }

            // Sorts offers by ascending objectId so that index 0 is the first continue.
            continues.Sort((x, y) => {
                    if (x.objectId > y.objectId)
                        return 1;
                    else
                        return -1;
            });  

            continueDataItems = continues.ToArray();
        }

        // get the current continueShopData
        int numContinues = pc.GetContinuesUsed();
        numContinues = Mathf.Min(numContinues, continueDataItems.Length - 1);
        return continueDataItems[numContinues];
    }

    
    /// <summary>
    /// Starts a paid continue by clearing pending end calls and requesting the purchase with the
    /// objectId as text; the continue itself happens in OnShopPurchaseSuccess.
    /// </summary>
    void ContinueMission()
    {
        CancelInvoke("EndMission");
        CancelInvoke("MissionEnd");

        Jukebox.PlaySFX("sfx_button");

        ShopDataModel continueShopData = Singleton<DMAccessManager>.instance.GetSingle<ShopDataModel>(GetCurrentContiuneShopDataId());

        if (continueShopData != null)
        {
            ShopManager.PurchaseRequestObjectId((""+continueShopData.objectId));
        }
    }

    void OnShopPurchaseSuccess(string objectId)
    {
        // This event fires for every shop purchase, so a continue happens only when the bought
        // objectId text matches the current continue item.
        ShopDataModel continueShopData = Singleton<DMAccessManager>.instance.GetSingle<ShopDataModel>(GetCurrentContiuneShopDataId());

        if (continueShopData != null && (""+continueShopData.objectId) == objectId)
        {
            SendContinueAnalytic(false, continueShopData.objectId, continueShopData.price, AnalyticsSender.ButtonPressed.Ok, true);
            DoContinue();
        }
    }



    //Optional freeFromFB parameter, in order to track its ied as well --> use this instead of having to send another analytic event for facebook continue
    void DoContinue(bool freeFromFB = false)
    {
        if (MissionContinueEvent != null)
            MissionContinueEvent(freeFromFB);
        missionState = MissionState.Playing;

        if (freeFromFB == true)
        {
            Singleton<UserProfileManager>.instance.UserProfile.LastUsedFreeContinue = TimeUtility.ServerTs;
            Singleton<SessionManager>.instance.SendRunContinue(true, null);

        }
    }

    public void ContinueMissionForFree()
    {
        
        DoContinue(true);
        // The Facebook continue analytic is sent after the continue has already been applied.
        SendContinueAnalytic(false, 0, 0, AnalyticsSender.ButtonPressed.Facebook, true);
    }


    void SendMissionEndEvent()
    {
        if (MissionEndEvent != null)
        {
            // Reloads analyst info for the runner mission goal type; the event receives the cached
            // value of the first tracked stat and the first analyst's threshold.
            MissionGoalManager.GetMissionGoalInfo(RunnerMissionGoalType.RunnerMissionGoal.ToString(), out missionStatAnalyst);
            MissionEndEvent(statValues[0], missionStatAnalyst[0].GetThresh());
        }
    }

    void MissionEnd()
    {
        // Shows the end UI, hides the listed elements (null entries are skipped), then raises the
        // finished event and after it the end event.
        foreach (GameObject uiElement in missionEndActivate)
            uiElement.SetActive(true);
        foreach (GameObject uiElement in missionEndDeactivate)
            if (uiElement != null) uiElement.SetActive(false);
        if (MissionFinishedEvent != null)
            MissionFinishedEvent();

        SendMissionEndEvent();
    }

    /// <summary>
    /// Builds a run summary as JSON text by concatenation. Coin and score are rounded stat values,
    /// and the used items are joined with commas inside brackets as they are. Mission and analytics
    /// objects are nested inside the summary.
    /// </summary>
    string GetRunResultsData()
    {
        int coins = 0;
        int score = 0;
        if (pc != null)
        {
            score = (int)Mathf.Round(StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatPoints)));
            coins = (int)Mathf.Round(StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostGoldTotal)));
        }
        string[] itemsUsed = new string[0];
        if (pc.ItemsUsed != null)
        {
            itemsUsed = pc.ItemsUsed.ToArray();
        }
        string itemsUsedJSON = "[" + string.Join(",", itemsUsed) + "]";

        int missionId = MissionGoalManager.GetMissionId();
        int missionStars = MissionGoalManager.GetNumStarsAchieved();
        float missionStat = MissionGoalManager.GetMissionStat(RunnerMissionGoalType.RunnerMissionGoal.ToString());
        // JSON is built by hand; fractional numbers are written with a decimal point whatever
        // the device's culture.
        string missionJSON = "{ \"id\":" + missionId
                                   + ", \"stars\":" + missionStars
                                    + ", \"value\":" + missionStat.ToString(CultureInfo.InvariantCulture)
                                    + "}";

        // analytics 
        string analyticsJSON =
            "{\"coin_collected\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAllCoins)).ToString(CultureInfo.InvariantCulture) +
            ",\"obs_destroyed\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDestroyAnyObstacle)).ToString(CultureInfo.InvariantCulture) + 
            ",\"group_coin_bonus\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBonusCoinValue)).ToString(CultureInfo.InvariantCulture) +
            ",\"ghost_coins\"  : " + StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAllGhostCoins)).ToString(CultureInfo.InvariantCulture) +
            ",\"creatures\"  : " + pc.GetCreatureJSON() +
            "}";

        string gameResultsJSON = "{\"coin\"  : " + coins
                                    + ",\"distance\"  : " + pc.distanceTravelled.ToString(CultureInfo.InvariantCulture)
                                    + ",\"score\"  : " + score
                                    + ",\"items\"  : " + itemsUsedJSON
                                    + ",\"mission\"  : " + missionJSON
                                    + ",\"analytics\"  : " + analyticsJSON
                                    + "}";

        return gameResultsJSON;
    }

    public void DetermineBossLevel(RunnerGameModel rgm)
    {
        // Any positive bossId marks a boss level; zero or a negative value clears the flag.
        if (rgm.missionData.bossId > 0)
            bossLevel = true;
        else
            bossLevel = false;
    }
}
