using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessCoinShop : MonoBehaviour
{
    /// <summary>
    /// Fires on each enable; every toggle produces another coin shop event.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessCoinShop();
    }
}
