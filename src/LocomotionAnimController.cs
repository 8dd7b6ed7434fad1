/*
 * Turns a LocomotionController's run, jump, double jump and land events into skeleton animations;
 * OnEnable subscribes the four handlers and OnDisable removes them, so only an enabled component
 * plays anything.
 */
using UnityEngine;

namespace LocomotionControllerNS
{
	/// <summary>
	/// Plays a skeleton's run, jump, double jump and land animations as its LocomotionController
	/// reports them; an empty name plays nothing.
	/// </summary>
	public class LocomotionAnimController : MonoBehaviour
	{
		[SerializeField]
		private LocomotionController locoController;
		[SerializeField]
		private SkeletonAnimation skelAnim;
		[SerializeField]
		private string runAnim = "run";
		[SerializeField]
		private string jumpAnim = "jump";
		[SerializeField]
		private string doubleJumpAnim = "double_jump";
		[SerializeField]
		private string landAnim = "land";

		/// <summary>
		/// Swaps the skeleton at runtime; the next event plays on the new one, since Play reads the
		/// field at call time.
		/// </summary>
		public void SetSkelAnim(SkeletonAnimation anim)
		{
			skelAnim = anim;
		}

		void OnEnable()
		{
			// With no controller assigned nothing is subscribed, and the same check in OnDisable
			// keeps removal in step.
			if (locoController)
			{
				locoController.StartRunEvent += OnStartRun;
				locoController.JumpEvent += OnJump;
				locoController.DoubleJumpEvent += OnDoubleJump;
				locoController.LandEvent += OnLand;
			}
		}

		void OnDisable()
		{
			if (locoController)
			{
				locoController.StartRunEvent -= OnStartRun;
				locoController.JumpEvent -= OnJump;
				locoController.DoubleJumpEvent -= OnDoubleJump;
				locoController.LandEvent -= OnLand;
			}
		}

		/// <summary>
		/// Only the run loops; jump, double jump and land each play once.
		/// </summary>
		void OnStartRun() { Play(runAnim, true); }
		void OnJump() { Play(jumpAnim, false); }
		void OnDoubleJump() { Play(doubleJumpAnim, false); }
		void OnLand() { Play(landAnim, false); }

		void Play(string anim, bool loop)
		{
			// An unset or destroyed skeleton skips the call as well.
			if (skelAnim && anim != string.Empty)
			{
				skelAnim.PlayAnimation(anim, loop, true);
			}
		}
	}
}
