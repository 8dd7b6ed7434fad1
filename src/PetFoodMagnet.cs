/*
 * Moves a pet-food item. With a target, BeginMovement turns on CoinMagnetMover at speed 2 toward
 * it. Without one, the item tweens over half a second to 300 units left of the object named
 * XKillzone. Awake also prepares a paused two-step chain that pushes spine 50 units right and
 * back. OnDisable stops the mover and drops the throw tween, so a pooled item starts clean when
 * reused.
 */
using UnityEngine;

public class PetFoodMagnet : MonoBehaviour
{
	CoinMagnetMover coinMagnetMover;
	PetFoodEffect petFoodEffect;

	[SerializeField]
	private GameObject spine;

	[SerializeField]
	private GameObject[] petList;
	[SerializeField]
	private GameObject petTarget;

	Collidable collidable;

	private GameObject leftSide;

	GoTweenChain gemToPet;
	GoTween throwGemAway;
	GoTweenConfig offscreenConfig;
	Transform _transform;

	void Awake()
	{        
		coinMagnetMover = GetComponent<CoinMagnetMover>();
		collidable = GetComponent<Collidable>();        
		gemToPet = new GoTweenChain();
		GoTweenConfig tweenConfig = new GoTweenConfig()
			.setEaseType(GoEaseType.BackOut)
				.localPosition(Vector3.right * 50f);
		var tween = new GoTween(spine.transform, 0.25f, tweenConfig);
		gemToPet.append(tween);
		tweenConfig = new GoTweenConfig()
			.setEaseType(GoEaseType.BackIn)
				.localPosition(Vector3.zero);
		tween = new GoTween(spine.transform, 0.25f, tweenConfig);
		gemToPet.append(tween);
		gemToPet.pause();

		offscreenConfig = new GoTweenConfig()
			.setEaseType(GoEaseType.Linear);

		if (!leftSide)
		{
			// Looked up by name once per instance. ThrowGemAway needs it to exist.
			leftSide = GameObject.Find("XKillzone"); 			
		}
		_transform = gameObject.transform;
	}


	void OnDestroy()
	{
		gemToPet.destroy();
		if (throwGemAway != null)
		{
			throwGemAway.destroy();
		}
	}

	public void BeginMovement(GameObject target)
	{
		if (target)
		{
			coinMagnetMover.enabled = true;
			coinMagnetMover.SetSpeed(2f);
			coinMagnetMover.SetTarget(target.transform);
		}
		else 
		{
			ThrowGemAway();
		}
	}

	/// <summary>
	/// Runs when pooling deactivates the object, so reused items don't inherit movement.
	/// </summary>
	void OnDisable()
	{
		CancelInvoke("BeginMovement");
		coinMagnetMover.enabled = false;
		gemToPet.pause();
		if (throwGemAway != null)
		{
			throwGemAway.destroy();
			throwGemAway = null;
		}
	}

	void ThrowGemAway()
	{
		Vector3 newPos = leftSide.transform.position;
		newPos.x = leftSide.transform.position.x - 300f;
		// A new config each throw, so a reused coin's tween holds only this throw's position.
		offscreenConfig = new GoTweenConfig().setEaseType(GoEaseType.Linear).position(newPos);
		throwGemAway = Go.to(_transform, 0.5f, offscreenConfig);
	}

}
