/*
 * Launches the map's selected level every time this object is enabled, provided a map controller
 * is assigned.
 */
using UnityEngine;

public class LaunchSelectedLevelOnEnable : MonoBehaviour {

	[SerializeField]
	private MapController mapController;

	public void OnEnable() {
		if(mapController != null) {
			mapController.LaunchSelectedLevel();
		}
	}
}
