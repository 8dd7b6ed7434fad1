/*
 * Each frame Update handles a jump press first and then switches the sibling ResetPositionDeltaT
 * component on while PlayerPhysics reports the player on the ground and off while airborne. Both
 * components are fetched from this GameObject in Start, so Update relies on Start having run and
 * on a PlayerPhysics being present.
 */
using UnityEngine;

/// <summary>
/// Reads the space key and new touches each frame, asks PlayerPhysics to jump and maps the result
/// to animation and stats.
/// </summary>
public class PlayerJump : MonoBehaviour 
{
	private bool bIsTouchingPlatform = false;
	private bool bAirJumpAllowed = false;
	public Vector3 v3GroundJumpVelocity;
	public Vector3 v3AirJumpVelocity;
	private bool bDoGroundJump;
	private bool bDoAirJump;
	private PlayerPhysics playerPhysics;
	private ResetPositionDeltaT resetPositionDeltaT;
	[SerializeField]
	private LocomotionController locoController;

    // Use this for initialization
	void Start () 
	{
		if(v3GroundJumpVelocity == Vector3.zero)
		{
		}
		if(v3AirJumpVelocity == Vector3.zero)
		{
		}

		playerPhysics = this.GetComponent<PlayerPhysics>();
		resetPositionDeltaT = this.GetComponent<ResetPositionDeltaT>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		CheckInput();
		TogglePositionReset();
	}

	void InputJump()
	{
		int nJumpResult = playerPhysics.Jump();
		// Result 1 counts a jump and plays Jump, 2 plays DoubleJump and counts a double jump, 3
		// plays DoubleJump without counting anything, and any other value does nothing.
		switch (nJumpResult)
		{
			
			case 1:
				{
					StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatJump),1);
					// locoController may be left unassigned in the inspector; the stat is still
					// counted without it.
					if (locoController)
						locoController.Jump();
					break;
				}
			case 2:
				{
					if(locoController)
						locoController.DoubleJump();
					StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDoubleJump),1);
					break;
				}
			case 3:
				{
					if (locoController)
						locoController.DoubleJump();
					break;
				}
		}
	}

	void CheckInput()
	{
		// Only the first entry in Unity's touch list is checked, so a finger that lands while
		// another is already held does not jump.
		if (Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
		{
			InputJump();
		}
	}

	void TogglePositionReset()
	{
		if (playerPhysics.IsOnGround())
		{
			// A missing ResetPositionDeltaT is tolerated, and the toggle is skipped.
			if (resetPositionDeltaT)
			{
				resetPositionDeltaT.enabled = true;
			}
		}
		else
		{
			if (resetPositionDeltaT)
			{
				resetPositionDeltaT.enabled = false;
			}
		}
	}
}
