/*
 * Steps through the screens shown after a level. MoveToNextTransition reads the shared
 * MapSceneModel, picks one progression state per call and clears UISceneId so the next call
 * advances; when nothing is left, it sends the main UI to the home scene. Calls come from
 * OnBeginTransition, from OnEnable once a model is held, and from the MissionProgressionEnd
 * message, which first clears UnlockMissionId. The last two paths do nothing until
 * OnBeginTransition has supplied a model.
 */
using UnityEngine;

public class PostLevelProgression : MonoBehaviour
{
    [SerializeField]
    private GobStateMachine progressionStateMachine;
    [SerializeField]
    private GameObject mountShopState;
    [SerializeField]
    private GameObject petShopState;
    [SerializeField]
    private GameObject petShopNormalState;
    [SerializeField]
    private GameObject progressionTravelState;
    [SerializeField]
    private GameObject unlockLevelState;
    [SerializeField]
    private GameObject levelReplayState;
    [SerializeField]
    private GameObject noAdditionalLevelsState;
    [SerializeField]
    private GameObject newPlayerPopupState;
    [SerializeField]
    private GameObject inboxState;
    [SerializeField]
    private GameObject inboxStateProgression;
    [SerializeField]
    private GameObject friendInviteState;

    [SerializeField]
    private GobStateMachine mainUITransitions;
    [SerializeField]
    private GameObject homeSceneState;
    [SerializeField]
    private GameObject homeSceneStateOpenSlideout;

    /// <summary>
    /// The model is modified in place, so cleared ids are also seen by anything else holding the
    /// same object.
    /// </summary>
    private MapSceneModel mapSceneModel;

    [SerializeField]
    private UpdateInfoUI updateInfoDialog;

    private void Awake()
    {
        // Subscribing in Awake keeps the handler live while this object is disabled; OnDestroy
        // removes it so the event stops calling a destroyed component.
        MessageHandler.MissionProgressionEnd += OnMissionProgressionEnd;
    }

    private void OnDestroy()
    {
        MessageHandler.MissionProgressionEnd -= OnMissionProgressionEnd;
    }

    public void OnBeginTransition(MapSceneModel prevModel)
    {
        mapSceneModel = prevModel;
        MoveToNextTransition();
    }
    
    void OnEnable()
    {
        // Re-enabling this object resumes the sequence where the model left off.
        if (mapSceneModel != null)
        {
            MoveToNextTransition();
        }
    }

    private void OnMissionProgressionEnd()
    {
        if (mapSceneModel != null)
        {
            // Clearing the id here stops the unlock branch from starting the same travel again on
            // the call below.
            mapSceneModel.UnlockMissionId = null;
        }
        
        if (mapSceneModel != null)
        {
            MoveToNextTransition();
        }
    }

    private void MoveToNextTransition()
    {
        bool handled = false;
        if (mapSceneModel != null)
        {
            // Branches are checked in order: a named UISceneId wins over a pending
            // UnlockMissionId, which wins over LevelAutoStartId. For example, "PetShop" with an
            // UnlockMissionId set shows the pet shop first, and the next call then plays the
            // travel.
            if (mapSceneModel.UISceneId == "MountShop")
            {
                handled = true;
                progressionStateMachine.ChangeState(mountShopState);
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (mapSceneModel.UISceneId == "PetShop")
            {
                handled = true;
                progressionStateMachine.ChangeState(petShopState);
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (mapSceneModel.UISceneId == "PetShopNoBuy")
            {
                handled = true;
                progressionStateMachine.ChangeState(petShopNormalState);
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (mapSceneModel.UISceneId == "UnlockedItem")
            {
                handled = true;
                
                // Cleared like the other screens, so the call after the travel ends moves on.
                MessageHandler.MissionProgressionStartEvent(mapSceneModel.UnlockMissionId);
                progressionStateMachine.ChangeState(progressionTravelState);                
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (mapSceneModel.UISceneId == "Inbox")
            {
                handled = true;
                progressionStateMachine.ChangeState(inboxState);
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (mapSceneModel.UISceneId == "InboxProgression")
            {
                handled = true;
                progressionStateMachine.ChangeState(inboxStateProgression);
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (mapSceneModel.UISceneId == "FriendInvite")
            {
                handled = true;
                progressionStateMachine.ChangeState(friendInviteState);
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (mapSceneModel.UISceneId == "NoFurtherLevels")
            {
                handled = true;
                progressionStateMachine.ChangeState(noAdditionalLevelsState);
                mapSceneModel.UISceneId = string.Empty;
            }
            else if (!string.IsNullOrEmpty(mapSceneModel.UnlockMissionId))
            {
                handled = true;
                // This branch leaves UnlockMissionId set; it stays until OnMissionProgressionEnd
                // clears it.
                MessageHandler.MissionProgressionStartEvent(mapSceneModel.UnlockMissionId);
                
                //Just play the travel. We'll wait until dialogs are unlocked
                progressionStateMachine.ChangeState(progressionTravelState);
                updateInfoDialog.RequestUpdateInfo();
            }
            else if (!string.IsNullOrEmpty(mapSceneModel.LevelAutoStartId))
            {
                handled = true;
                // Because this check comes last, a replay starts only after every named screen and
                // any unlock travel have been handled.
                progressionStateMachine.ChangeState(levelReplayState);
            }


        }
        
        if (!handled)
        {
            // Reached when the model is null, or when no UISceneId matches and both ids are empty;
            // the progression state machine keeps its current state.
            mainUITransitions.ChangeState(homeSceneState);
        }
    }
}
