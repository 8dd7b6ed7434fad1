using Ixdalor;

using UnityEngine;

using Holoville.HOTween;

/// <summary>
/// Empty component; attaching it adds no behaviour at start or per frame.
/// </summary>
public class Mode : MonoBehaviour 
{
    void Start () 
    {
    }
    
    
    // Update is called once per frame
    void Update () {
    
	}
}
