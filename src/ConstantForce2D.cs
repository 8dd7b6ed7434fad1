using UnityEngine;

/// <summary>
/// Adds a steady force while falling or still, so it builds the fall but never the rise.
/// </summary>
public class ConstantForce2D : MonoBehaviour
{
	
	[SerializeField]
	private Vector2 force;
	// Adds a constant force to the object while it is not moving upwards

	void FixedUpdate()
	{
		if(rigidbody2D.velocity.y <= 0)
		{
			rigidbody2D.AddForce( force * Time.fixedDeltaTime );
		}
	}

}
