using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessFriendInvite : MonoBehaviour
{
    /// <summary>
    /// Sends an invite page event whenever this object becomes enabled.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessInvitePage();
    }
}
