using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessRanking : MonoBehaviour
{
    /// <summary>
    /// Sends a ranking access event each time the object is enabled.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessRanking();
    }
}
