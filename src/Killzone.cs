using UnityEngine;

/// <summary>
/// Killzone boxes kill the player on contact.
/// </summary>
public class Killzone : MonoBehaviour
{
    private float fKillzone;

    public PlayerComponent player;
    public string sAxis;

	/// <summary>
	/// Caches the killzone position on its axis and registers it with the player.
	/// </summary>
	void Awake () 
	{
        if (!string.IsNullOrEmpty(sAxis))
        {
            sAxis = sAxis.ToLower();
        }

        // With any other axis value, fKillzone stays 0 and CheckKillzone never triggers.
        if (sAxis == "x")
        {
            fKillzone = transform.position.x;
        }
        else if (sAxis == "y")
        {
            fKillzone = transform.position.y;
        }
        else if (sAxis == "z")
        {
            fKillzone = transform.position.z;
        }

        // If the player is null because something/somewhere is disabled...
        if (player)
        {
            player.RegisterKillzone(this);
        }
	}

	/// <summary>
	/// Checks if the player is above or below a killzone.
	/// </summary>
	/// <param name="playerPos">the position of the player.</param>
	public void CheckKillzone(Vector3 playerPos) 
    {
        // A death is triggered only below the line on the chosen axis; positions at or above it
        // are ignored.
        if (sAxis == "x")
        {
            if (playerPos.x < fKillzone)
            {
                player.KillzoneDeath();
            }
        }
        else if (sAxis == "y")
        {
            // The y axis alone goes through CheckPlayerState, so fever mode can end instead of the
            // player dying.
            if (playerPos.y < fKillzone)
            {
                CheckPlayerState();
            }
        }
        else if (sAxis == "z")
        {
            if (playerPos.z < fKillzone)
            {
                player.KillzoneDeath();
            }
        }
	}

    /// <summary>
    /// For a killzone on the Y axis, if the player is in fever, he sholud return to normal only. 
    /// When he's not in fever, he dies.
    /// </summary>
    private void CheckPlayerState()
    {
        if (player.ShouldFever)
        {
            player.ReturnPlayerToNormalMode();
        }
        else
        {
            player.KillzoneDeath();
        }
    }
}
