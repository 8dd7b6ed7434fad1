/*
 * Base for effects run by a Collidable: DoEffect must be implemented, and the reset, disable and
 * enable hooks do nothing by default.
 */
using UnityEngine;

public abstract class CollisionEffect : MonoBehaviour
{	
	public abstract void DoEffect(PlayerComponent player);
	
	public virtual void ResetEffect()
	{
		
	}

	public virtual void OnDisableCollider()
	{
		
	}
	
	public virtual void EnableEffect()
	{
	}
	
	public virtual void DisableEffect()
	{
	}
	
}
