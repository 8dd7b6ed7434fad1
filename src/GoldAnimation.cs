/*
 * Hides both displays at start. On each enable it shows the first display after firstActivate
 * seconds, and after timeUntilSwitch seconds it swaps to the second display if the runner mission
 * goal is complete.
 */
using UnityEngine;
using System.Collections;

public class GoldAnimation : MonoBehaviour 
{
    public GameObject firstDisplay;
    public GameObject secondDisplay;

    public float firstActivate;
    public float timeUntilSwitch;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start () 
    {
        if (firstDisplay)
        {
            firstDisplay.SetActive(false);
        }

        if (secondDisplay)
        {
            secondDisplay.SetActive(false);
        }
    }

    void OnEnable()
    {
        if (firstDisplay)
        {
            StartCoroutine(DelayActivate(firstDisplay, firstActivate));
        }

        // This timer runs independently of the first-display delay and restarts on every enable.
        StartCoroutine(ToggleActivated(timeUntilSwitch));
     }

    private IEnumerator DelayActivate(GameObject target, float time)
    {
        // The countdown uses scaled Time.deltaTime, so a zero delay still waits one frame and a
        // time scale of zero stalls it.
        while (time >= 0f)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        target.SetActive(true);
        yield return null; 
    }

    private IEnumerator ToggleActivated(float time)
    {
        while (time >= 0f)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        if (MissionGoalManager.IsMissionComplete(RunnerMissionGoalType.RunnerMissionGoal.ToString()) == true)
        {
            firstDisplay.SetActive(false);
            secondDisplay.SetActive(true);
        }
        yield return null; 
    }
}
