/*
 * Places a shadow sprite under the player from values PlayerPhysics pushes through
 * PhysicsUpdateEvent, then applies them in Update, so the sprite shows the most recent physics
 * step.
 */
using UnityEngine;

public class PlayerShadow : MonoBehaviour 
{
	[SerializeField]
	private tk2dSprite shadowSprite;
	
	[SerializeField]
	private PlayerPhysics physics;
	
	private Vector3 shadowPos;
	private float desiredAlpha;
	
	private void Awake()
	{
		physics.PhysicsUpdateEvent += OnPhysicsUpdate;
	}
	
	private void OnDestroy()
	{
		physics.PhysicsUpdateEvent -= OnPhysicsUpdate;
	}
	
	private void OnPhysicsUpdate(Vector3 playerPos, float groundY)
	{
		shadowPos = playerPos;
		// The shadow sits 20 units below the ground line at a fixed z of -1.
		shadowPos.y = groundY-20f;
		shadowPos.z = -1f;
		
		// Alpha falls linearly with height, e.g. 100 units above ground gives 0.5, and 200 or more
		// gives 0.
		desiredAlpha = 1f - Mathf.Clamp((playerPos.y-groundY)/200f, 0f, 1f);
	}
	
	private void Update()
	{
		shadowSprite.Alpha = desiredAlpha;
		shadowSprite.transform.position = shadowPos;
	}
}
