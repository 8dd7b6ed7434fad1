/*
 * Moves its object to the world origin each time it is enabled.
 */
using UnityEngine;

public class RecenterOnEnable : MonoBehaviour
{
	void OnEnable()
	{
		transform.position = Vector3.zero;
	}
	
}
