using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessCharacterShop : MonoBehaviour
{
    /// <summary>
    /// Runs on every enable, so toggling the object sends one event each time.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessCharacterShop();
    }
}
