using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogUserReceivedNotification : MonoBehaviour
{
    void OnEnable()
    {
        // The three null strings are all reported as "Unspecified", and the ids as "0".
        AnalyticsSender.UserReceivedNotification(0, null, null, null, 0, 0);
    }
}
