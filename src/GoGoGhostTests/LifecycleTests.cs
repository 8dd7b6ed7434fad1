/*
 * Checks two reusable components that are driven frame by frame through EngineLoop. One is a
 * delayed deactivation that restarts its timer when called again; the other is a screen-relative
 * mover that must start over from its start point when it is disabled and enabled for reuse.
 */
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class LifecycleTests
	{
		[SetUp]
		public void SetUp()
		{
			TestScene.Reset();
		}

		[Test]
		public void DelayedDeactivateHidesAfterItsDelayInScaledTimeAndRestartsOnEachCall()
		{
			GameObject go = new GameObject("Popup");
			DelayedDeactivate delayed = go.AddComponent<DelayedDeactivate>();
			// Half time scale shows that the delay is counted in scaled time.
			Time.timeScale = 0.5f;

			delayed.OnDelayedDeactivate();
			EngineLoop.Frames(45);
			Assert.That(go.activeSelf, Is.True);

			// A second call restarts the one-second delay instead of adding another.
			delayed.OnDelayedDeactivate();
			EngineLoop.Frames(45);
			Assert.That(go.activeSelf, Is.True);

			Assert.That(EngineLoop.RunUntil(() => !go.activeSelf, 20), Is.True);
			// Time.time is scaled time. A lower bound of 1.75 means the one-second delay was
			// counted from the second call, after its first 45 frames, and not from the first
			// call.
			Assert.That(Time.time, Is.GreaterThanOrEqualTo(1.75f - 0.001f));
		}

		[Test]
		public void AMoverEnabledAgainForReuseSetsOffAgainFromItsStart()
		{
			GameObject cam = new GameObject("Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().orthographic = true;
			GameObject go = new GameObject("Mover");
			MoveToPosition mover = go.AddComponent<MoveToPosition>();
			// Setting the low and high screen percentages equal makes the destination fixed, at
			// the right edge and half height. Any value from that range gives the same target.
			mover.lowPosScreenPercentage = new Vector3(1f, 0.5f, 0f);
			mover.highPosScreenPercentage = mover.lowPosScreenPercentage;
			EngineLoop.Frames(90);
			Vector3 destination = go.transform.position;
			Assert.That(destination.x, Is.GreaterThan(1f));

			// Disabled, it goes back to its start; enabled again it takes the two seconds again.
			go.SetActive(false);
			Assert.That(go.transform.position.x, Is.EqualTo(0f));
			EngineLoop.Frames(10);
			go.SetActive(true);
			EngineLoop.Frames(30);
			// Thirty frames after enabling again, the mover is expected to be exactly halfway.
			// That holds when the move is timed afresh from the re-enable rather than continuing
			// the first run.
			Assert.That(go.transform.position.x, Is.EqualTo(destination.x / 2f).Within(0.01f));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}
	}
}
