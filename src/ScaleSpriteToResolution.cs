/*
 * Holds empty Start and Update methods, so it changes nothing at runtime.
 */
using UnityEngine;

public class ScaleSpriteToResolution : MonoBehaviour {

	void Start () {
	    
	}
	
	void Update () {
	    
	}
}
