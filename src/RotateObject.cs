/*
 * Spins the object steadily and resets it to its Awake-time rotation each time it is enabled.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {
	[SerializeField]
	private Vector3 rotateRate;
	private Quaternion initialRotation;

	void Awake() {
		initialRotation = transform.rotation;
	}

	void OnEnable() {
		transform.rotation = initialRotation;
	}

	void Update() {
		// rotateRate is in degrees per second about local axes, scaled by deltaTime.
		transform.Rotate(rotateRate * Time.deltaTime);
	}
}
