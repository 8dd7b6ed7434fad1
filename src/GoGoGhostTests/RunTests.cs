using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class RunTests
	{
		private GameServer.Server server;

		[SetUp]
		public void SetUp()
		{
			TestScene.Reset();
			server = TestScene.StartServer();
			AppConfig.ServerDev = null;
			RunScene.player = null;
		}

		[TearDown]
		public void TearDown()
		{
			server.Stop();
		}

		[Test]
		public void ARunIsSetUpGeneratedAndPlayedToTheMissionEnd()
		{
			RunScene.LoadMission("1", new RunnerGameModel());
			Assert.That(RunScene.RunUntilPlaying(), Is.True);
			Assert.That(server.Player.Energy, Is.EqualTo(4));
			Assert.That(RunScene.player.GetActiveLevelCount(), Is.GreaterThan(0));

			Assert.That(EngineLoop.RunUntil(() => MissionManager.Instance.missionState == MissionManager.MissionState.Ended, 2400), Is.True);
			Assert.That(StatHandler.GetStatValue("RunnerStatDistance"), Is.GreaterThanOrEqualTo(500));
			Assert.That(StatHandler.GetStatValue("RunnerStatAllCoins"), Is.GreaterThan(0));
			Assert.That(MissionGoalManager.IsMissionComplete("RunnerMissionGoal"), Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}
	}
}
