/*
 * Plays a configured sound through Jukebox when the assigned locomotion controller raises its
 * start-run, jump, double-jump or land events. The handlers are attached in OnEnable and detached
 * in OnDisable, so sounds play only while the component is enabled. Each handler plays nothing
 * when its name field is empty or the object is inactive.
 */
using UnityEngine;

public class LocomotionJukeBoxSfxComponent : MonoBehaviour
{
    [SerializeField]
    private LocomotionController locoController;
    
    [SerializeField]
    private string runSfxName = string.Empty;

    [SerializeField]
    private string jumpSfxName = string.Empty;

    [SerializeField]
    private string doubleJumpSfxName = string.Empty;

    [SerializeField]
    private string landSfxName = string.Empty;
    
    void OnEnable()
    {
        // With no controller assigned nothing is subscribed, and the component stays silent.
        if (locoController)
        {
            locoController.StartRunEvent += OnStartRun;
            locoController.JumpEvent += OnJump;
            locoController.DoubleJumpEvent += OnDoubleJump;
            locoController.LandEvent += OnLand;
        }
    }

    /// <summary>
    /// Removing the same four handlers that OnEnable added stops repeated enable and disable cycles
    /// from stacking duplicate subscriptions.
    /// </summary>
    void OnDisable()
    {
        if (locoController)
        {
            locoController.StartRunEvent -= OnStartRun;
            locoController.JumpEvent -= OnJump;
            locoController.DoubleJumpEvent -= OnDoubleJump;
            locoController.LandEvent -= OnLand;
        }
    }

    void OnStartRun()
    {
        // activeSelf checks only this object's own flag, not whether a parent is inactive.
        if (this.gameObject.activeSelf && runSfxName != string.Empty)
        {
            Jukebox.PlaySFX(runSfxName);
        }        
    }

    void OnJump()
    {
        if (this.gameObject.activeSelf && jumpSfxName != string.Empty)
        {
            Jukebox.PlaySFX(jumpSfxName);
        }
    }

    void OnDoubleJump()
    {
        if (this.gameObject.activeSelf && doubleJumpSfxName != string.Empty)
        {
            Jukebox.PlaySFX(doubleJumpSfxName);
        }
    }

    void OnLand()
    {
        if (this.gameObject.activeSelf && landSfxName != string.Empty)
        {
            Jukebox.PlaySFX(landSfxName);
        }
    }
    
}
