using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogClientError : MonoBehaviour
{
    void OnEnable()
    {
        // The null screen name is reported as "Unspecified", with both ids "0".
        AnalyticsSender.ClientError(0, null, 0);
    }
}
