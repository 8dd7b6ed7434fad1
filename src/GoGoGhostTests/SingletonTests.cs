/*
 * Checks that Singleton hands out one ToolManager on a shared "-SingletonManager" object that
 * outlives a level load, and that ExecuteAfterCoroutine holds its action back until the coroutine
 * finishes. Each test starts from TestScene.Reset().
 */
using System.Collections;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class SingletonTests
	{
		[SetUp]
		public void SetUp()
		{
			TestScene.Reset();
		}

		[Test]
		public void InstanceIsCreatedOnceOnTheSharedObjectAndSurvivesALevelLoad()
		{
			ToolManager first = Singleton<ToolManager>.instance;
			Assert.That(Singleton<ToolManager>.instance, Is.SameAs(first));
			Assert.That(first.gameObject.name, Is.EqualTo("-SingletonManager"));

			new GameObject("SceneObject");
			Application.LoadLevel("MapScene");
			EngineLoop.Frame();

			Assert.That(GameObject.Find("SceneObject") == null, Is.True);
			// Unity's == reports a destroyed object as null, so false here means the manager
			// survived the load.
			Assert.That(first == null, Is.False);
			Assert.That(GameObject.Find("-SingletonManager"), Is.SameAs(first.gameObject));
			Assert.That(first.gameObject.GetComponents<ToolManager>().Length, Is.EqualTo(1));
		}

		[Test]
		public void ExecuteAfterCoroutineRunsTheActionOnlyWhenTheCoroutineEnds()
		{
			bool coroutineDone = false;
			bool actionRan = false;
			// An assertion failing inside the action would show up in EngineLoop.Exceptions, which
			// the last line requires to be empty.
			Singleton<ToolManager>.instance.ExecuteAfterCoroutine(Wait(1f, () => coroutineDone = true), () => {
				Assert.That(coroutineDone, Is.True);
				actionRan = true;
			});

			EngineLoop.Frames(10);
			Assert.That(actionRan, Is.False);

			Assert.That(EngineLoop.RunUntil(() => actionRan, 60), Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		private static IEnumerator Wait(float seconds, System.Action done)
		{
			yield return new WaitForSeconds(seconds);
			done();
		}
	}
}
