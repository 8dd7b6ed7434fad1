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
			Time.timeScale = 0.5f;

			delayed.OnDelayedDeactivate();
			EngineLoop.Frames(45);
			Assert.That(go.activeSelf, Is.True);

			// A second call restarts the one-second delay instead of adding another.
			delayed.OnDelayedDeactivate();
			EngineLoop.Frames(45);
			Assert.That(go.activeSelf, Is.True);

			Assert.That(EngineLoop.RunUntil(() => !go.activeSelf, 20), Is.True);
			Assert.That(Time.time, Is.GreaterThanOrEqualTo(1.75f - 0.001f));
		}
	}
}
