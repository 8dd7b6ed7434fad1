using UnityEngine;

/// <summary>
/// Activates the warp powerup and its portal together whenever this object is enabled.
/// </summary>
public class PortalEnabler : MonoBehaviour
{
    public GameObject powerup;  // The WarpBehavior GO reference
    public GameObject portal;   // The portal. The powerup needs to know when the portal is set active, which is going to be by the level generator.

    void Awake()
    {
        if (!powerup || !portal)
        {
            Debug.LogWarning("Missing a reference!", this);
        }
    }

    void OnEnable()
    {
        // If a reference is missing this throws, even though Awake only warned about it.
        powerup.SetActive(true);

        portal.SetActive(true);
    }

    public void TurnPortalOn()
    {
        portal.GetComponent<WarpPortal>().ActivateThePortal();
    }
}
