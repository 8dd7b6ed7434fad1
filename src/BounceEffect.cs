/*
 * On collision, pushes the player up or down and, a frame later if the player is still present,
 * deactivates the parent obstacle. For an ObstacleBehavior parent it then waits one more frame and
 * runs that obstacle's coin production coroutine. ResetEffect reactivates the same obstacle.
 */
using UnityEngine;
using System.Collections;

public class BounceEffect : CollisionEffect
{
	[SerializeField] private bool	upwards        = true;

	private ObstacleBehavior 		ob;
	private ObstacleThornBehavior	otb;
	/// <summary>
	/// Set once in Start: 1 when upwards is ticked, -1 otherwise.
	/// </summary>
	private float					bounceDirection;

	public override void DoEffect(PlayerComponent player)
	{
		if(player)
		{
			// With a null player no bounce happens, but the coroutine still starts and skips the
			// deactivation.
			player.DoBounce(bounceDirection);
		}
		StartCoroutine(DoBounceEffect(player));
	}

	IEnumerator DoBounceEffect(PlayerComponent player)
	{
		yield return null;
		if(player != null)
		{
			if(ob)
			{
				ob.Deactivate();
				yield return null;
				yield return StartCoroutine(ob.ProduceCoin(player));
			}
			else if(otb)
			{
				otb.Deactivate();
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// Only the first matching parent component is kept, so a parent holding both types is
		// treated as an ObstacleBehavior.
		if(gameObject.transform.parent.GetComponent<ObstacleBehavior>())
		{
			ob = gameObject.transform.parent.GetComponent<ObstacleBehavior>();
		}
		else if(gameObject.transform.parent.GetComponent<ObstacleThornBehavior>())
		{
			otb = gameObject.transform.parent.GetComponent<ObstacleThornBehavior>();
		}

		if(upwards)
		{
			bounceDirection = 1f;
		}
		else
		{
			bounceDirection = -1f;
		}
	}

	public override void ResetEffect ()
	{
		if(ob)
		{
			ob.Activate();
		}
	}
}
