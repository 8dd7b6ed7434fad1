/*
 * Starts a warp when the player collects this power-up and, if the player reports success, turns
 * on the portal through the PortalEnabler on this object's parent. By default the warp lasts
 * duration plus the player's warp extension. After SetWarpSettings, the custom duration and speed
 * are used and the extension is ignored.
 */
using UnityEngine;

public class WarpEffect : CollisionEffect
{
    public enum WarpTrigger
    {
        NORMAL,
        BOSS
    };

    /// <summary>
    /// Stays NORMAL unless SetWarpSettings assigns a trigger.
    /// </summary>
    private WarpTrigger warpTrigger;

    /// <summary>
    /// The duration. to be extended from the base amount
    /// </summary>
    public float duration;

    private GameObject myParent;
    private PortalEnabler _portalEnabler;

    private bool customSettings; // used by AppManager when goaltype is boss
    private float customDuration;
    private float customSpeed;

    void Start()
    {
        if (!myParent)
        {
            // This expects a parent holding a PortalEnabler; DoEffect uses it whenever a warp
            // starts successfully.
            myParent = this.transform.parent.gameObject;
            _portalEnabler = myParent.GetComponent<PortalEnabler>();
        }
    }

    public override void DoEffect(PlayerComponent player)
    {
        // stats 
        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAnyPowerUp), 1);

        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatWarpPowerUp), 1);
        // stats changes end

        float tempDuration = 0;
        tempDuration = duration;
        tempDuration += player.GetWarpExtension();
        bool success = false;
        if (customSettings)
        {
            success = player.StartWarp(customDuration, customSpeed, warpTrigger);
        }
        else
        {
            success = player.StartWarp(tempDuration, warpTrigger);
        }

        if (success)
        {
            _portalEnabler.TurnPortalOn();
        }
    }

    // used by the AppManager when we're in boss fight
    public void SetWarpSettings(float duration, Vector3 position, float speed, WarpTrigger trigger)
    {
        // Nothing in this class clears customSettings, so every later pickup of this instance
        // keeps the custom values.
        customSettings = true;
        customDuration = duration;
        customSpeed = speed;
        warpTrigger = trigger;
    }
}
