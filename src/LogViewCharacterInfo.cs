using UnityEngine;

/// <summary>
/// For testing, attach this script to an empty GameObject on a MonoBehaviour scene to send an analytics for test purposes.
/// </summary>
public class LogViewCharacterInfo : MonoBehaviour
{
    void OnEnable()
    {
        // Reports character id "0" with player_owns "False".
        AnalyticsSender.ViewCharacterInfo(0, false);
    }
}
