using UnityEngine;
using System;

/// <summary>
/// Tells its listeners (sounds, animations) how the runner moves: a run starts, a jump, a double
/// jump, a landing.
/// </summary>
public class LocomotionController : MonoBehaviour
{
	public event Action StartRunEvent;
	public event Action JumpEvent;
	public event Action DoubleJumpEvent;
	public event Action LandEvent;

	public void StartRun()
	{
		if (StartRunEvent != null)
			StartRunEvent();
	}

	public void Jump()
	{
		if (JumpEvent != null)
			JumpEvent();
	}

	public void DoubleJump()
	{
		if (DoubleJumpEvent != null)
			DoubleJumpEvent();
	}

	public void Land()
	{
		if (LandEvent != null)
			LandEvent();
	}
}
