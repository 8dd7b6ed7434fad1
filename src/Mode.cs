using Ixdalor;
using Nugget;
using LitJson0;

using UnityEngine;

using ServerUtilities;
using ModuleApp;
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
