using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogAccessPetShop : MonoBehaviour
{
    /// <summary>
    /// Every enable of this object reports one pet shop access.
    /// </summary>
    void OnEnable()
    {
        AnalyticsSender.AccessPetShop();
    }
}
