/*
 * Locks the attached camera to a 2:3 width-to-height aspect on Awake, also in edit mode.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
[ExecuteInEditMode]
public class FixedAspectRatio : MonoBehaviour {

	void Awake() {
		gameObject.camera.aspect = 2f/3f;
	}
}
