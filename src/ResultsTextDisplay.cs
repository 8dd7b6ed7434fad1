/*
 * Fills in the results screen when a run ends. OnEnable sets the score title and hides the stars,
 * fireworks and unlock popup. MissionManager's end event then drives MissionEnded, which counts
 * stars from completed mission goals, shows them and adds a coin bonus. On a first clear it also
 * opens one shared unlock popup and gives energy. Those unlock and energy steps depend on the
 * level model stored by SetLevelInfo, and return early without it. Several unlock paths write to
 * the same popup fields, so whichever runs last decides what it shows. A cancel-continue event
 * instead swaps the living result screens for the death screens.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that handles displaying text to the user when they get to the results screen. 
/// User can see distance and coin score, as well as the title based off those stats.
/// </summary>
public class ResultsTextDisplay : MonoBehaviour
{
    //Useful for setting up title position as different resolutions
    public Transform leftMidAnchor, rightMidAnchor;
    
    [SerializeField]
    private tk2dTextMesh resultsTitle;
    [SerializeField]
    private tk2dTextMesh missionStatus;
    [SerializeField]
    private tk2dTextMesh weeklyBestScore;
    [SerializeField]
    private tk2dTextMesh weeklyBestText;
    [SerializeField]
    private tk2dSprite star1;
    [SerializeField]
    private tk2dSprite star2;
    [SerializeField]
    private tk2dSprite star3;

    [SerializeField]
    private GameObject completionBanner;

    [SerializeField]
    private GameObject missionPassedButtons;
    [SerializeField]
    private GameObject missionFailedButtons;
    [SerializeField]
    private tk2dTextMesh starBonusPercent;
    [SerializeField]
    private GameObject starBonus;

    [SerializeField]
    private tk2dTextMesh energyBonusText;
    [SerializeField]
    private GameObject energyBonus;

    [SerializeField]
    private GameObject unlockPopup;
    [SerializeField]
    private GameObject unlockInputBlocker;
    [SerializeField]
    private tk2dUIItem gachaUnlockBtn;
    [SerializeField]
    private tk2dUIItem mountUnlockBtn;
    [SerializeField]
    private tk2dUIItem itemUnlockBtn;
    [SerializeField]
    private tk2dUIItem checkRewardBtn;
    [SerializeField]
    private tk2dSprite unlockImage;
    [SerializeField]
    private tk2dSlicedSprite itemUnlockImage;
    [SerializeField]
    private tk2dTextMesh unlockItemName;
    [SerializeField]
    private tk2dTextMesh unlockItemDesc;

    [SerializeField]
    private GameObject preResultsBanner;

    /// <summary>
    /// Mission being shown, supplied through SetLevelInfo; its missionData id must parse as an
    /// integer for the unlock and energy steps.
    /// </summary>
    private RunnerGameModel levelModel;

    [SerializeField]
    private GameObject extraFireworks;

    /// <summary>
    /// Each death screen must carry a TweenScaleFromTo component, because TurnOffScreens reads it
    /// without a null check.
    /// </summary>
    public GameObject[] deathResultScreens;
    public GameObject[] aliveResultScreens;

    private bool canUnlock = false;

    private void Awake()
    {
        // Starts hidden; only the unlock popup paths switch it on.
        unlockInputBlocker.SetActive(false);

        // These are static events, so OnDestroy must remove the handlers or the events would keep
        // calling into a destroyed object.
        MissionManager.MissionCancelContinueEvent += TurnOffScreens;
        MissionManager.MissionEndEvent += MissionEnded;
   

    }//end Awake

    private void OnDestroy()
    {
        MissionManager.MissionCancelContinueEvent -= TurnOffScreens;
        MissionManager.MissionEndEvent -= MissionEnded;
        // MissionEnded turns sound effects off after its end sound; this turns them back on when
        // the screen is destroyed.
        Jukebox.SfxEnabled = true;
    }
        

    private void OnEnable()
    {
        // Example: a score of 1200 against a stored best of 1000 takes the record branch and saves
        // 1200; a score of 900 keeps 1000 and shows it as "1000pt.".
        int score = (int)StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatPoints));
        int highScore = Singleton<UserProfileManager>.instance.UserProfile.HighScore;

        if(score > highScore)
        {
            highScore = score;
            Singleton<UserProfileManager>.instance.UserProfile.HighScore = highScore;
            resultsTitle.text = Singleton<LocalizationManager>.instance.Get("ui_results_title_record");

            weeklyBestText.gameObject.SetActive(false);
        }
        else
        {
            resultsTitle.text = Singleton<LocalizationManager>.instance.Get("ui_results_title_score");
            weeklyBestText.gameObject.SetActive(true);

            weeklyBestScore.text = highScore + "pt.";
            // tk2d text meshes only show new text after Commit.
            weeklyBestScore.Commit();
        }

        resultsTitle.Commit();

        // Reset each time the screen is enabled, so stars, fireworks and the popup appear only
        // once MissionEnded turns them on for this run.
        unlockPopup.SetActive(false);

        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);
        extraFireworks.SetActive(false);
    }//end OnEnable()

    void MissionEnded(float progress, int threshold)
    {
        // Counted once so the sound choice and the star display agree; zero stars means the main
        // goal was not completed.
        int numStars = GetNumStars();

        Jukebox.PlayBGM("Main");

        if (numStars <= 0)
        {
            Jukebox.PlaySFX("sfx_lose_level");
        }
        else
        {
            Jukebox.PlaySFX("sfx_end_level");
        }
        // Sound effects are switched off right after the end sound is requested and stay off until
        // OnDestroy.
        Jukebox.SfxEnabled = false;

        if (MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionGoal.ToString()))
        {
            UpdateStars(numStars);
            missionStatus.text = Singleton<LocalizationManager>.instance.Get("ui_results_mission_passed");
            completionBanner.SetActive(true);

            // Example: 3 stars give 0.5; with 240 coins earned, bonusCoins is 120, stored as the
            // star bonus stat and added to the total, and the label reads "50% Bonus".
            float bonus = GetStarBonus(numStars);
            float coinsGained = StatHandler.GetStatValue(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostGoldEarned));
            float bonusCoins = Mathf.RoundToInt(bonus * coinsGained);

            StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostGoldBonusFromStars), bonusCoins);
            StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostGoldTotal), bonusCoins);
            
            int bonusPercent = (int)(bonus * 100);
            starBonusPercent.text = bonusPercent + "% Bonus";

            missionFailedButtons.SetActive(false);

           

            // Both steps act only when this mission's id is above the profile's reached id, so
            // replaying a cleared mission gives no unlock popup and no energy.
            DetermineAwardedUnlock();
            DetermineEnergyBonus();   
        }
        else
        {
            // A failed mission hides every pass-only element; the stars are already hidden by
            // OnEnable.
            energyBonus.SetActive(false);
            missionStatus.text = Singleton<LocalizationManager>.instance.Get("ui_results_mission_failed");
            preResultsBanner.SetActive(false);
            completionBanner.SetActive(false);
            missionPassedButtons.SetActive(false);
            starBonus.SetActive(false);

        }
    }

    private void TurnOffScreens()
    {
        // A completed mission keeps its results screens; the swap applies only to runs that did
        // not pass.
        if(MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionGoal.ToString()))
        {
            return;
        }

        for (int i = 0; i < aliveResultScreens.Length; i++)
        {
            aliveResultScreens[i].SetActive(false);
        }
        for (int j = 0; j < deathResultScreens.Length; j++)
        {
            deathResultScreens[j].SetActive(true);
            // Zero delay makes the death screens scale in at once instead of waiting for their
            // configured delay.
            deathResultScreens[j].GetComponent<TweenScaleFromTo>().startDelay = 0;
        }
    }
    /// <summary>
    /// Update the stars that are displayed based on the number of stars a player earned.
    /// </summary>
    private void UpdateStars(int numStars)
    {
        // The nested checks light stars cumulatively: 2 shows stars one and two, and 0 or less
        // shows nothing and leaves the fireworks off.
        if (numStars >= 1)
        {
            star1.gameObject.SetActive(true);
            extraFireworks.SetActive(true);
            if (numStars >= 2)
            {
                star2.gameObject.SetActive(true);
                if (numStars >= 3)
                {
                    star3.gameObject.SetActive(true);
                }
            }
        }
    }//end UpdateStars

    

    /// <summary>
    /// Stars are earned in order: the main goal gives the first, Star1 gives the second only after
    /// that, and Star2 gives the third only after both. Example: goal and Star2 done but Star1 not
    /// gives 1, because the Star2 check is never reached.
    /// </summary>
    private int GetNumStars()
    {
        int numStars = 0;

        if (MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionGoal.ToString()))
        {
            numStars ++;
            
            if (MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionStar1.ToString()))
            {
                numStars++;

                if (MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionStar2.ToString()))
                {
                    numStars++;
                }
            }
        }
        
        return numStars;
    }//end GetNumStars
    /// <summary>
    /// Returns the coin bonus fraction for a star count; any count outside 1 to 3 gives 0.
    /// </summary>
    private float GetStarBonus(int numStars)
    {
        float bonus = 0.0f;

        switch (numStars)
        {
            case 1:
                bonus = 0.1f;
                break;
            case 2:
                bonus = 0.2f;
                break;
            case 3:
                bonus = 0.5f;
                break;
        }
        return bonus;
    }

    /// <summary>
    /// Must be called before MissionEnded fires; otherwise the unlock and energy steps find no
    /// model and skip.
    /// </summary>
    public void SetLevelInfo(RunnerGameModel currentLevel)
    {
        levelModel = currentLevel;
    }

    private void DetermineEnergyBonus()
    {
        if(levelModel == null)
        {
            return;
        }

        // int.Parse throws on a non-numeric id; the value is compared with the highest mission id
        // the profile has reached.
        float missionID = int.Parse(levelModel.missionData.id);
        // Only a mission beyond the reached id counts as a first clear and earns the energy;
        // otherwise the bonus panel is hidden.
        if (missionID <= Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId)
        {
            energyBonus.SetActive(false);
            return;
        }
        
        energyBonusText.text = "+" + Singleton<LocalizationManager>.instance.Get("ui_run_result_energy_text");
        energyBonusText.Commit();

        // Invoke finds the method by name, so renaming DeactivateStarBonus would silently stop the
        // star bonus from being hidden after five seconds.
        Invoke("DeactivateStarBonus", 5.0f);

        
        Singleton<UserProfileManager>.instance.GiftEnergyForMission(1);

    }

    /// <summary>
    /// Determines if the player gets a new item for beating the mission in question.
    /// </summary>
    private void DetermineAwardedUnlock()
    {
        if (levelModel == null)
        {
            return;
        }

        int missionID = int.Parse(levelModel.missionData.id);

        // Replays of missions at or below the reached id award nothing, including the PlayerPrefs
        // flag below.
        if (missionID <= Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId)
            return;
        
        //Find Gacha unlocks 
        List<GachaDataModel> unlocksGacha = new List<GachaDataModel>();
        // Only the first gacha entry whose unlockedAftMissionId matches is shown.
        Singleton<DMAccessManager>.instance.GetAll<GachaDataModel>(out unlocksGacha);

        for(int i = 0; i < unlocksGacha.Count; i++)
        {
            if (unlocksGacha[i].unlockedAftMissionId == missionID)
            {
                UnlockGachaItem(unlocksGacha[i]);
                break;
            }
        }
        
        List<ShopDataModel> unlocksNonGacha = new List<ShopDataModel>();
        // A matching shop entry is shown after the gacha one and overwrites the same popup fields,
        // so it wins if both match.
        Singleton<DMAccessManager>.instance.GetAll<ShopDataModel>(out unlocksNonGacha);

        for (int i = 0; i < unlocksNonGacha.Count; i++)
        {
            if (unlocksNonGacha[i].unlockedAftMissionId == missionID)
            {
                UnlockNonGachaItem(unlocksNonGacha[i]);
                break;
            }
        }

        //Unlock Items by MissionID
        if (missionID % 10 == 0)
        {
            // Example: mission 20 calls CheckRewards(20), which reuses the popup again and
            // replaces anything set above when its mission and reward are found.
            CheckRewards(missionID);
        }

        // Boss defeat stuffs
        if (missionID == 11 || missionID == 21 || missionID == 31 || missionID == 41 || missionID == 51 || missionID == 61)
        {
            // Stored in PlayerPrefs, so the value persists beyond this scene.
            PlayerPrefs.SetInt("NeedsToSeeInvite", 1);
        }

    } //end DetermineAwardedUnlock()

    private void CheckRewards(int currentMissionId)
    {
        Log.Warning("ResultsTextDisplay.CheckRewards > " + currentMissionId);
        // If either the mission or its reward record is missing, the popup is left as it was.
        MissionDataModel mission = Singleton<DMAccessManager>.instance.GetSingle<MissionDataModel>(currentMissionId);
        if(mission != null)
        {
            RewardDataModel reward = Singleton<DMAccessManager>.instance.GetSingle<RewardDataModel>(mission.rewardId);
            if (reward != null)
            {
                unlockPopup.SetActive(true);
                unlockInputBlocker.SetActive(true);

                gachaUnlockBtn.gameObject.SetActive(false);
                mountUnlockBtn.gameObject.SetActive(false);
                itemUnlockBtn.gameObject.SetActive(false);
                checkRewardBtn.gameObject.SetActive(true);

                unlockImage.gameObject.SetActive(false);
                itemUnlockImage.gameObject.SetActive(true);

                // These defaults remain when the reward kind is not handled: the icon name stays
                // empty and both texts use the title key.
                string bgUnlockSprite = "PopupContainer";
                string iconSprite = string.Empty;
                string unlockItemNameText = Singleton<LocalizationManager>.instance.Get("boos_defeated_reward_title");
                string unlockItemDescText = Singleton<LocalizationManager>.instance.Get("boos_defeated_reward_title");

                switch (reward.rewardType)
                {
                    // Only reward type 6 with object type 8 is handled, giving the diamond icon
                    // and the reward's own description.
                    case 6:
                        // diamond
                        if(reward.objectType == 8)
                        {
                            iconSprite = "DiamondIcon";
                            unlockItemDescText = Singleton<LocalizationManager>.instance.Get(reward.keyDescription);
                        } 
                        else
                        {
                            Log.Warning("ResultsTextDisplay.CheckRewards: Object type not supported: " + reward.objectType);
                        }
                        break; 
                    default:
                        Log.Warning("ResultsTextDisplay.CheckRewards: Reward type not supported: " + reward.rewardType);
                        break;
                }
                
                // The icon goes on the first tk2dSprite found under itemUnlockImage, and the
                // background goes on itemUnlockImage itself.
                itemUnlockImage.GetComponentInChildren<tk2dSprite>().SetSprite(iconSprite);
                itemUnlockImage.SetSprite(bgUnlockSprite);
                // The title and description are already localized above.
                unlockItemName.text = unlockItemNameText;
                unlockItemDesc.text = unlockItemDescText;
            }
        }
    }//end of CheckRewards

    private void UnlockNonGachaItem(ShopDataModel unlockedItem)
    {
        // Object type 1 opens the popup as an item unlock with a metadata icon, and type 2 as a
        // mount unlock. Any other type leaves the popup as it was but still overwrites its name
        // and description texts.
        if (unlockedItem.objectType == 1)
        {
            unlockPopup.SetActive(true);
            unlockInputBlocker.SetActive(true);
            gachaUnlockBtn.gameObject.SetActive(false);
            checkRewardBtn.gameObject.SetActive(false);
            mountUnlockBtn.gameObject.SetActive(false);
            itemUnlockBtn.gameObject.SetActive(true);

            unlockImage.gameObject.SetActive(false);
            itemUnlockImage.gameObject.SetActive(true);

            itemUnlockImage.GetComponentInChildren<tk2dSprite>().SetSprite(GetSpriteFromMetadata(unlockedItem));
            itemUnlockImage.SetSprite("PopupContainer");
        }
        else if(unlockedItem.objectType == 2)
        {
            unlockPopup.SetActive(true);
            unlockInputBlocker.SetActive(true);
            gachaUnlockBtn.gameObject.SetActive(false);
            checkRewardBtn.gameObject.SetActive(false);
            itemUnlockBtn.gameObject.SetActive(false);
            mountUnlockBtn.gameObject.SetActive(true);

            itemUnlockImage.gameObject.SetActive(false);
            unlockImage.gameObject.SetActive(true);

            unlockImage.SetSprite("UnlockMount");
        }

        unlockItemName.text = Singleton<LocalizationManager>.instance.Get(unlockedItem.keyName);
        unlockItemDesc.text = Singleton<LocalizationManager>.instance.Get(unlockedItem.keyDescription);

    }//end UnlockNonGachaItem

    /// <summary>
    /// Maps a shop objectId to an icon sprite name; 4000103 and unknown ids give an empty name.
    /// </summary>
    private string GetSpriteFromMetadata(ShopDataModel item)
    {
        if (item.objectId == 4000101)
        {
            // tornado powerup
            return "Tornado";
        }
        else if (item.objectId == 4000102)
        {
            // shield powerup
            return "Shield";
        }
        else if (item.objectId == 4000103)
        {
            return string.Empty;
        }
        else if (item.objectId == 4000104)
        {
            // attackboost powerup
            return "AttackBoost";
        }
        else if (item.objectId == 4000105)
        {
            // typhoon powerup
            return "SuperTornado";
        }
        else
        {
            return string.Empty;
        }
    }

    private void UnlockGachaItem(GachaDataModel unlockedItem)
    {
        // Shows the gacha button and the pet shop picture, hiding the other three buttons and the
        // item icon.
        unlockInputBlocker.SetActive(true);
        unlockPopup.SetActive(true);
        mountUnlockBtn.gameObject.SetActive(false);
        itemUnlockBtn.gameObject.SetActive(false);
        checkRewardBtn.gameObject.SetActive(false);
        gachaUnlockBtn.gameObject.SetActive(true);

        itemUnlockImage.gameObject.SetActive(false);
        unlockImage.gameObject.SetActive(true);

        unlockImage.SetSprite("UnlockPetshop");
        unlockItemName.text = Singleton<LocalizationManager>.instance.Get(unlockedItem.keyName);
        unlockItemDesc.text = Singleton<LocalizationManager>.instance.Get(unlockedItem.keyDescription);
    }

    /// <summary>
    /// Used to prevent players cheating their way into the starbonus state by spamming the buttons + figuring out the starbonus never goes away
    /// </summary>
    private void DeactivateStarBonus()
    {
        // Runs only through the Invoke set up in DetermineEnergyBonus.
        starBonus.SetActive(false);
    }


}//end ResultsTextDisplay
