/*
 * Declares velocity and acceleration fields with empty Start and Update methods.
 */
using UnityEngine;

public class PhysicsComponent : MonoBehaviour 
{
	private float velocity;
	private float acceleration;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
