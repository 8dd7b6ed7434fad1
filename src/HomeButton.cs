/*
 * Loads the map through LoadingManager whenever an OnClick message arrives.
 */
using UnityEngine;

public class HomeButton : MonoBehaviour {

	void OnClick ()
    {
        LoadingManager.LoadMap();
	}
}
