using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class BootTests
	{
		private GameServer.Server server;

		[SetUp]
		public void SetUp()
		{
			TestScene.Reset();
			server = TestScene.StartServer();
		}

		[TearDown]
		public void TearDown()
		{
			server.Stop();
		}

		[Test]
		public void ChoosingTheServerLeadsThroughTheSessionToTheMap()
		{
			AppConfig.ServerDev = null;
			EngineLoop.AddSceneComponent<ServersSelectionPopUpController>(new GameObject("ServersSelectionPopUp"));

			Assert.That(EngineLoop.RunUntil(() => EngineLoop.LoadedLevels.Contains("MapScene"), 900), Is.True);
			Assert.That(AppConfig.Server, Is.EqualTo(server.Url));
			Assert.That(Singleton<SessionManager>.instance.connectedState, Is.EqualTo(SessionManager.ConnectedState.Connected));
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount, Is.EqualTo(server.Player.Coin));
			Assert.That(AppConfig.InitManager.dataModelVersion, Is.EqualTo(1));
			Assert.That(GameObject.Find("ServersSelectionPopUp") == null, Is.True);
		}
	}
}
