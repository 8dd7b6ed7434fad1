using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessEnergyShop : MonoBehaviour
{
    /// <summary>
    /// Each time this object is enabled, one energy shop event is sent.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessEnergyShop();
    }
}
