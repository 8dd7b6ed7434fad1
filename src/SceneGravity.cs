/*
 * Applies the inspector gravity vector to Physics.gravity once at Start.
 */
using UnityEngine;

public class SceneGravity : MonoBehaviour {
    public Vector3 gravity;
   

    void Start()
    {
        Physics.gravity = gravity;
    }

	void Update () {
	}
}
