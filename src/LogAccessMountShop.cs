using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessMountShop : MonoBehaviour
{
    /// <summary>
    /// One mount shop event per enable, including every later re-enable.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessMountShop();
    }
}
