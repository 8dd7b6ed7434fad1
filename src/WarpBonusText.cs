/*
 * Shows the warp bonus text background when the referenced player raises WarpStartedEvent with the
 * BOSS trigger. Awake hides the background and subscribes and OnDestroy unsubscribes, so player
 * must be assigned before Awake runs.
 */
using UnityEngine;

public class WarpBonusText : MonoBehaviour
{

    [SerializeField]
    private tk2dTextMesh warpBonusText;
    [SerializeField]
    private GameObject warpBonusTextBackground;
    [SerializeField]
    private PlayerComponent player;

    void Awake()
    {
        warpBonusTextBackground.SetActive(false);
        player.WarpStartedEvent += WarpStarted;
    }

    void OnDestroy()
    {
        player.WarpStartedEvent -= WarpStarted;
    }

    void WarpStarted(float desiredSpeed, Vector3 portalPos, float numberTunnels, WarpEffect.WarpTrigger warpTrigger)
    {
        if(warpTrigger == WarpEffect.WarpTrigger.BOSS)
        {
            ShowWarpBonusText();
        }
    }

    void ShowWarpBonusText()
    {
        warpBonusTextBackground.SetActive(true);
    }
}
