/*
 * Checks that the data-model access layer reads the test content database built in SetUp. Each
 * test first calls Connect on the file and then reads through GetSingle or GetAll, since reads
 * made before Connect fail with NotConnected. Errors come back as returned objects rather than
 * exceptions: a null result means success, and otherwise its code names the failure.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class ContentDatabaseTests
	{
		private DMAccessManager access;

		[SetUp]
		public void SetUp()
		{
			// The scene is reset before the database is built, and the manager is fetched after
			// both steps, so the field refers to the instance in place after the reset.
			TestScene.Reset();
			TestScene.BuildContentDb(DataModelFile.path);
			access = Singleton<DMAccessManager>.instance;
		}

		[Test]
		public void ConnectReadsTheDatabaseVersionAndHash()
		{
			ConnectDataModel connect;
			// Connect returns its error object, so a null result is the success case. The details
			// arrive through the out parameter.
			Assert.That(access.Connect(DataModelFile.path, out connect), Is.Null);

			string md5;
			using (MD5 hash = MD5.Create())
			{
				// Builds the file's MD5 as lowercase hex with no dashes so it can be compared with
				// the hash Connect reports. Both sides are lowercased because the reported hash's
				// case is not fixed here.
				md5 = System.BitConverter.ToString(hash.ComputeHash(File.ReadAllBytes(DataModelFile.path))).Replace("-", "").ToLowerInvariant();
			}
			Assert.That(connect.version, Is.EqualTo(1));
			Assert.That(connect.hash.ToLowerInvariant(), Is.EqualTo(md5));
			Assert.That(connect.assetUrl, Is.EqualTo("assets/"));
		}

		[Test]
		public void EveryModelTheGameAsksForIsRead()
		{
			ConnectDataModel connect;
			access.Connect(DataModelFile.path, out connect);

			MissionDataModel mission = access.GetSingle<MissionDataModel>(3);
			Assert.That(mission.bossId, Is.EqualTo(5000101));
			Assert.That(mission.star1Condition, Is.EqualTo("(6,1)"));
			Assert.That(mission.keyName, Is.EqualTo("mission_name_3"));
			Assert.That(access.GetSingle<CharacterDataModel>("1000101").keyName, Is.EqualTo("character_name_1000101"));

			// Each reader fills its rows' ids and at least one typed column.
			Assert.That(access.GetAll<AreaDataModel>(), Is.Not.Empty);
			Assert.That(access.GetAll<BossDataModel>()[0].health, Is.GreaterThan(0));
			Assert.That(access.GetAll<CreatureDataModel>()[0].keyRarity, Is.Not.Empty);
			// The list is searched by id rather than indexed, so the check does not depend on row
			// order.
			Assert.That(access.GetAll<ItemDataModel>().Exists(i => i.id == "9000201"), Is.True);
			Assert.That(access.GetAll<MountDataModel>()[0].id, Does.StartWith("3"));
			Assert.That(access.GetAll<ShopDataModel>()[0].price, Is.GreaterThan(0));
			Assert.That(access.GetAll<GachaDataModel>(), Is.Not.Empty);
			Assert.That(access.GetAll<GachaExtraDataModel>()[0].gachaId, Is.GreaterThan(0));
			Assert.That(access.GetAll<RewardDataModel>(), Is.Not.Empty);
			foreach (System.Type type in new System.Type[] { typeof(AssetBundlesDataModel), typeof(CharacterGrowthDataModel), typeof(CharacterSkillsDataModel), typeof(ConfigDataModel), typeof(ConstantDataModel), typeof(CreatureGrowthDataModel), typeof(GiftDataModel), typeof(HelpDataModel), typeof(MapDataModel), typeof(MissionPopupTextDataModel), typeof(MountGrowthDataModel), typeof(MountSkillsDataModel), typeof(ShopBundleDataModel), typeof(TipsDataModel), typeof(TutorialKeyValueDataModel) })
			{
				// The generic GetAll has to be reached by reflection because the type is only
				// known at run time. It is looked up on DataModelAccess with no parameters, which
				// selects the overload without an out argument.
				System.Collections.IList rows = (System.Collections.IList)typeof(DataModelAccess).GetMethod("GetAll", System.Type.EmptyTypes).MakeGenericMethod(type).Invoke(access, null);
				Assert.That(rows, Is.Not.Empty, type.Name);
			}

			List<LocalizationItemDataModel> texts;
			// The out overload returns an error object like Connect does, null on success.
			Assert.That(access.GetAll<LocalizationItemDataModel>(out texts), Is.Null);
			Assert.That(texts.Exists(t => t.id == "mission_name_1" && !string.IsNullOrEmpty(t.englishString)), Is.True);
			List<TipsDataModel> tips;
			Assert.That(access.GetAll<TipsDataModel>(out tips), Is.Null);
			Assert.That(tips, Is.Not.Empty);
		}

		[Test]
		public void ConstantsAndTutorialDataAreCached()
		{
			ConnectDataModel connect;
			access.Connect(DataModelFile.path, out connect);

			// Caching only works after a connect. It fills static fields on CacheManager, which
			// are read straight after.
			Assert.That(access.CacheRequiredTables(), Is.Null);
			Assert.That(CacheManager.constantsDM.energyRechargeRate, Is.EqualTo(300));
			Assert.That(CacheManager.constantsDM.pointWin, Is.EqualTo(2));
			Assert.That(CacheManager.tutorialKeyValueDM, Is.Not.Empty);
		}

		[Test]
		public void ErrorsComeBackAsAccessBaseErrors()
		{
			List<TipsDataModel> tips;
			// Runs before any Connect on purpose, so the first read fails with NotConnected.
			Assert.That(access.GetAll<TipsDataModel>(out tips).code, Is.EqualTo(AccessBase.Error.Code.NotConnected));

			ConnectDataModel connect;
			// Appending a suffix to the real path gives a file that does not exist, which produces
			// NotFound.
			Assert.That(access.Connect(DataModelFile.path + ".missing", out connect).code, Is.EqualTo(AccessBase.Error.Code.NotFound));
			access.Connect(DataModelFile.path, out connect);

			List<AreaDataModel> areas;
			// After a good connect, this out overload still reports WrongDataModel for
			// AreaDataModel, even though the parameterless GetAll of the same type returns rows in
			// the test above.
			Assert.That(access.GetAll<AreaDataModel>(out areas).code, Is.EqualTo(AccessBase.Error.Code.WrongDataModel));
			AssetBundleDataModel bundle;
			Assert.That(access.GetSingleAssetBundle(424242, out bundle).code, Is.EqualTo(AccessBase.Error.Code.NotFound));
			// An unknown id makes GetSingle return null rather than an error.
			Assert.That(access.GetSingle<MissionDataModel>(424242), Is.Null);
		}
	}
}
