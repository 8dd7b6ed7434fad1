using UnityEngine;

/// <summary>
/// This behaviour has no logic of its own.
/// </summary>
public class WarpTunnelBehavior : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
