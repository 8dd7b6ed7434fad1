using UnityEngine;

/// <summary>
/// Each physics step, eases x back toward the starting x and keeps y and z as they are.
/// </summary>
public class ResetPositionDeltaT : MonoBehaviour
{

    Vector3 vInitialPosition;
    public float fResetSpeed; // how fast should the object return back to its initial position
    PlayerComponent player;
    Transform _transform;

    // Use this for initialization
    void Start()
    {
        SetInitialPosition();

        // When a player is attached, the pull stops after death so the body is not dragged back.
        player = GetComponent<PlayerComponent>();   // if we're a player we need to not return our position if we've died. Unparent this script!
    }

    public void SetInitialPosition()
    {
        _transform = transform;

        vInitialPosition = transform.position;
    }

    void FixedUpdate()
    {
        if (player != null && !player.IsAlive())
        {
            return;
        }
            
        // The target is in world space: the starting world x with the current world y and z.
        Vector3 newpos = new Vector3(vInitialPosition.x, _transform.position.y, _transform.position.z);

        if (_transform.position.x <= vInitialPosition.x)
            _transform.position = Vector3.Lerp(_transform.position, newpos, fResetSpeed * Time.deltaTime);
        else if (_transform.position.x >= vInitialPosition.x)
            _transform.position = Vector3.Lerp(_transform.position, newpos, fResetSpeed * Time.deltaTime);
    }
}
