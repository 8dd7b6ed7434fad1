/*
 * Checks how TutorialManager.Init picks up the step kept in the TUTORIAL key-value storage and how
 * TutorialState advances, notifies StepChanged listeners and reports being done. Each test first
 * clears the engine and PlayerPrefs state through TestScene.Reset.
 */
using System.Collections.Generic;
using NUnit.Framework;

namespace GoGoGhostTests
{
	[TestFixture]
	public class TutorialTests
	{
		private KeyValueStorage store;

		[SetUp]
		public void SetUp()
		{
			TestScene.Reset();
			// Values written here land under the TUTORIAL. prefix in PlayerPrefs.
			store = KeyValueStorage.Instance(KeyValueStorage.Storage.TUTORIAL);
		}

		[Test]
		public void TheTutorialResumesAtTheStoredStepAndAdvanceEndsIt()
		{
			store.SetValue<string>("CURRENT_STEP", "Register");
			TutorialManager.Init();
			List<TutorialState.Step> heard = new List<TutorialState.Step>();
			// The handler records each step it hears. The expected list shows that Advance reports
			// Register and then _END.
			TutorialState.StepChanged += step => { heard.Add(step); return step != TutorialState.Step._END; };
			Assert.That(TutorialState.IsDone, Is.False);

			TutorialState.Advance();
			Assert.That(heard, Is.EqualTo(new TutorialState.Step[] { TutorialState.Step.Register, TutorialState.Step._END }));
			Assert.That(TutorialState.IsDone, Is.True);
			// The end state is written back as the step's enum name.
			Assert.That(store.GetValue<string>("CURRENT_STEP"), Is.EqualTo("_END"));
		}

		[Test]
		public void AnUnknownStoredStepEndsTheTutorialAndSkipTutorialBypassesIt()
		{
			store.SetValue<string>("CURRENT_STEP", "Jump");
			TutorialManager.Init();
			// Jump matches no step name, so Init settles on _END.
			Assert.That(TutorialState.CurrentStep, Is.EqualTo(TutorialState.Step._END));

			store.SetValue<string>("CURRENT_STEP", "Register");
			AppConfig.skipTutorial = true;
			// With skipTutorial set, the stored step is still loaded, but IsDone reports true.
			TutorialManager.Init();
			Assert.That(TutorialState.CurrentStep, Is.EqualTo(TutorialState.Step.Register));
			Assert.That(TutorialState.IsDone, Is.True);
		}
	}
}
