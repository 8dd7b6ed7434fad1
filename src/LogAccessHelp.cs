using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessHelp : MonoBehaviour
{
    /// <summary>
    /// Re-enabling the object sends the help event again each time.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessHelp();
    }
}
