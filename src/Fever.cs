/*
 * Runs the player's fever sequence. TransportPlayerUp pushes the player upward each frame until it
 * passes maxHeight, then turns on the flash, sets ShouldFever and pins the player to playerCeiling
 * while ShouldFever stays true. ReturnToNormalLevelGeneration clears fever, keeps the player at
 * the ceiling and, half a second later, zeroes vertical velocity, stops the coroutines, hides the
 * flash and disables this component.
 */
using UnityEngine;
using System.Collections;

public class Fever : MonoBehaviour
{

    private PlayerComponent player;

    public float upwardsSpeed;
    public GameObject maxHeight;
    public GameObject whiteScreenFlash; // Turn off and on this gameobject when we are entering FeverState
    public Transform playerCeiling;     // The level creates a set ceiling for the player to 'run on'.

    void Awake()
    {
        if (!player)
        {
            player = GetComponent<PlayerComponent>();
        }
    }

    public void ReturnPlayerToScene()
    {
        // TransportDown is invoked by its name as a string, so renaming that method silently
        // breaks this delayed call.
        Invoke("TransportDown", 0.3f);
    }

    public void TransportPlayerUp()
    {
        StartCoroutine(Upwards(true));
    }

    public void ReturnToNormalLevelGeneration()
    {
        TurnOnScreenFlash();
        player.SetFeverMode(false);
        player.ShouldFever = false;
        StartCoroutine(HoldPos());
        Invoke("TransportDown", 0.5f);
        Invoke("TurnOffFever", 0.5f);
    }

    public void TransportDown()
    {
        player.SetPlayersYVelocity(0.0f);
        // StopAllCoroutines ends every coroutine on this component, so it also stops Upwards if
        // that is still running.
        StopAllCoroutines();    // Stop HoldPos()
        TurnOffScreenFlash();

    }

    public void TurnOffScreenFlash()
    {
        if (whiteScreenFlash)
        {
            whiteScreenFlash.SetActive(false);
        }
    }
    
    public void TurnOnScreenFlash()
    {
        if(whiteScreenFlash)
        {
            whiteScreenFlash.SetActive(true);
        }
    }

    private void TurnOffFever()
    {
        this.enabled = false;
    }

    private IEnumerator HoldPos()
    {
        while (true)
        {
            this.transform.position = playerCeiling.position;
            player.SetPlayersYVelocity(0.0f);
            yield return null;
        }
    }

    private IEnumerator Upwards(bool shouldFever)
    {
        while (this.transform.position.y < maxHeight.transform.position.y)
        {
            player.SetPlayersYVelocity(2000.0f);
            yield return null;
        }

        TurnOnScreenFlash();
        player.ShouldFever = shouldFever; // we hit the ceiling, now we're ready to do fever stuff
        
        // ReturnToNormalLevelGeneration sets ShouldFever to false, which ends this loop; HoldPos
        // then keeps the same pin until TransportDown stops it.
        while (player.ShouldFever)
        {
            this.transform.position = playerCeiling.position;
            player.SetPlayersYVelocity(0.0f);
            yield return null;
        }
        yield return null;
    }


}
