/*
 * Holds the warp level speed set in the inspector and returns it through GetWarpSpeed.
 */
using UnityEngine;

public class Warp : MonoBehaviour
{
    private PlayerComponent player;

    [SerializeField]
    private float warpLevelSpeed;

    void OnEnable()
    {
        
    }

    public float GetWarpSpeed()
    {
        return warpLevelSpeed;
    }
}
