/*
 * Shows the mission result screen when MissionManager raises MissionEndEvent. Awake hides all
 * result objects and subscribes; OnDestroy unsubscribes and turns sound effects back on. At
 * mission end, the success or failure objects are shown depending on whether the runner goal is
 * complete, and the black flash sprite is tweened toward toColor.
 */
using UnityEngine;

public class ResultsBehaviour : MonoBehaviour
{

    public GameObject[] missionSuccessObjects; // Turn these on
    public GameObject[] missionFailedObjects; // turn these on

    [SerializeField]
    private tk2dTextMesh failedResultText;
    [SerializeField]
    private tk2dTextMesh failedProgressText;
    [SerializeField]
    private tk2dTextMesh successResultText;


    [SerializeField]
    private tk2dSprite blackFlash;
    [SerializeField]
    private GoEaseType goEaseType;
    private GoTweenConfig config;
    [SerializeField]
    private float duration = 0.5f;
    [SerializeField]
    private Color toColor = Color.white;

    void Awake()
    {
        // The config is built once here and reused by every tween, so goEaseType and toColor are
        // read only at Awake.
        config = new GoTweenConfig().setEaseType(goEaseType).addTweenProperty(new ColorTweenProperty("color", toColor, false));

        for (int i = 0; i < missionSuccessObjects.Length; ++i)
        {
            missionSuccessObjects[i].SetActive(false);
        }

        for (int i = 0; i < missionFailedObjects.Length; ++i)
        {
            missionFailedObjects[i].SetActive(false);
        }

        MissionManager.MissionEndEvent += MissionEnded;
    }

    void OnDestroy()
    {
        MissionManager.MissionEndEvent -= MissionEnded;
        Jukebox.SfxEnabled = true;
    }

    void MissionEnded(float progress, int threshold)
    {
        // The sprite is reset to fully clear black so that each tween fades in from transparent
        // toward toColor.
        blackFlash.color = new Color(0, 0, 0, 0);

        if (MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionGoal.ToString()))
        {
            for (int i = 0; i < missionSuccessObjects.Length; ++i)
            {
                missionSuccessObjects[i].SetActive(true);
            }
        }
        else
        {
            // Progress shows as, for example, "3.5/10" for a progress of 3.5 and a threshold of
            // 10; Commit makes the tk2d mesh display the new text.
            failedProgressText.text = progress + "/" + threshold;
            
            failedProgressText.Commit();
            

            for (int i = 0; i < missionFailedObjects.Length; ++i)
            {
                missionFailedObjects[i].SetActive(true);
            }
        }

        DoTween(blackFlash);
    }

    void DoTween(tk2dSprite tweener)
    {
        Go.to(tweener, duration, config);
    }
}
