/*
 * Tests the shop against a test server. Connect sets the server's coins and diamonds and the
 * social service's balance, opens a session and creates the inactive holder for prefabs, so it has
 * to run before OpenShop. OpenShop builds a ShopManager and a ShopUI by hand over the item, pet or
 * mount metadata group. It wires in a generated shop button prefab, popup states and click
 * targets, then runs 15 frames. Tests click through tk2dUIItem.SimulateClick or call the manager
 * directly, wait on the engine loop for the spinner, popups or server state, and compare the
 * session's profile with the server's player.
 */
using System.Collections.Generic;
using System.IO;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class ShopTests : ServerFixture
	{
		/// <summary>
		/// The profile of the session Connect opens. It is compared with server.Player after each
		/// request.
		/// </summary>
		private UserProfile profile;
		/// <summary>
		/// Inactive holder for the shop button prefab, so the prefab stays inactive in the
		/// hierarchy while ShopUI copies it.
		/// </summary>
		private GameObject prefabs;
		private ShopManager manager;
		private ShopUI shop;
		/// <summary>
		/// The manager's loading spinner, hidden by OpenShop. Tests use it to see whether a
		/// purchase is still waiting.
		/// </summary>
		private GameObject spinner;
		private GameObject gachaDialog;
		private GameObject buyPopup;

		[Test]
		public void TheBuyButtonBuysTheActivatedItemWithCoins()
		{
			// 1000 coins, 10 diamonds and a bank balance of 0.
			Connect(1000, 10, 0);
			OpenShop("items");

			// Activating the button opens the buy popup, priced at 300 coins.
			Press(Button("4000102"), "activated");
			Assert.That(buyPopup.activeSelf, Is.True);
			Assert.That(RunScene.Get<GameObject>(shop, "buyButtonStandard").GetComponentInChildren<tk2dTextMesh>().text, Is.EqualTo("300"));
			ClickBuy();
			Assert.That(spinner.activeSelf, Is.True);
			Assert.That(EngineLoop.RunUntil(() => !spinner.activeSelf, 300), Is.True);

			// 1000 - 300 = 700, on both the profile and the server.
			Assert.That(profile.CurrencyCount, Is.EqualTo(700));
			Assert.That(server.Player.Coin, Is.EqualTo(700));
			Assert.That(profile.Items["4000102"], Is.EqualTo(1));
			Assert.That(server.Player.Items["4000102"], Is.EqualTo(1));
			Assert.That(buyPopup.activeSelf, Is.False);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void BuyingAMountDeliversItAndSendsTheLastMission()
		{
			Connect(5000, 10, 0);
			// Set before the purchase, so the logged request carries mission_id 2.
			profile.LastSelectedMission = "2";
			StringWriter log = WatchServer();
			OpenShop("mounts");

			Press(Button("3000101"), "activated");
			ClickBuy();
			Assert.That(EngineLoop.RunUntil(() => !spinner.activeSelf, 300), Is.True);

			Assert.That(server.Player.Mounts, Is.EqualTo(new string[] { "3000101" }));
			Assert.That(profile.Mounts, Is.EqualTo(new string[] { "3000101" }));
			// The mount cost 1000, going from 5000 to 4000.
			Assert.That(profile.CurrencyCount, Is.EqualTo(4000));
			Assert.That(server.Player.Coin, Is.EqualTo(4000));
			Assert.That(log.ToString(), Does.Contain("\"shop\":\"mount\", \"mission_id\":\"2\", \"sku\":3000101"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void RealMoneyGoesToTheBankWhichLeavesItUnpaid()
		{
			Connect(1000, 10, 0);
			OpenShop("items");
			List<bool> bankScreen = new List<bool>();
			// Records every change in the bank UI's visibility.
			IxdalorTools.IxdalorHelper.IxdalorUIVisibleEventHandler watch = delegate(bool visible) { bankScreen.Add(visible); };
			IxdalorTools.IxdalorHelper.Instance.OnIxdalorUIVisibleEventChanged += watch;

			// Requested straight through the static ShopManager call, with no button.
			ShopManager.PurchaseRequestObjectId("7000201");
			EngineLoop.Frames(20);
			IxdalorTools.IxdalorHelper.Instance.OnIxdalorUIVisibleEventChanged -= watch;

			// The bank's purchase screen tells the player; the game adds no popup of its own.
			Assert.That(bankScreen, Is.EqualTo(new bool[] { true, false }));
			// Nothing was paid: diamonds and coins are unchanged, no spinner shows and
			// transactionInProgress is cleared.
			Assert.That(server.Player.Diamonds, Is.EqualTo(10));
			Assert.That(profile.CurrencyCount, Is.EqualTo(1000));
			Assert.That(spinner.activeSelf, Is.False);
			Assert.That(RunScene.Get<bool>(manager, "transactionInProgress"), Is.False);
			Assert.That(PopupTitles(), Is.Empty);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void DiamondsBuyEnergyAndCoins()
		{
			// The bank balance of 20 passes the diamond checks. The charges land on the server's
			// diamonds.
			Connect(1000, 20, 20);
			OpenShop("items");
			int energy = profile.Energy;
			StringWriter log = WatchServer();

			ShopManager.PurchaseRequestObjectId("8000101");
			// A second request while the first is in flight is refused and leaves the first one running.
			ShopManager.PurchaseRequestObjectId("7000101");
			// The flag and the input blocker show the first purchase still running.
			Assert.That(RunScene.Get<bool>(manager, "transactionInProgress"), Is.True);
			Assert.That(RunScene.Get<GameObject>(manager, "inputBlocker").activeSelf, Is.True);
			Assert.That(EngineLoop.RunUntil(() => PopupTitles().Count > 0, 300), Is.True);
			Assert.That(PopupTitles(), Is.EqualTo(new string[] { "Purchase successful" }));
			Assert.That(TestScene.Popup().Message, Is.EqualTo("You bought 5 energy"));
			// Energy goes up 5 and diamonds go from 20 to 15.
			Assert.That(profile.Energy, Is.EqualTo(energy + 5));
			Assert.That(server.Player.Diamonds, Is.EqualTo(15));
			Assert.That(log.ToString(), Does.Contain("{\"currency\": \"diamonds\", \"shop\":\"energy\", \"mission_id\":\"\", \"sku\":8000101, \"transaction_id\":\"none\"}"));
			// The popup is closed before the next request.
			CloseShownPopup();

			ShopManager.PurchaseRequestObjectId("7000101");
			Assert.That(EngineLoop.RunUntil(() => PopupTitles().Count > 0, 300), Is.True);
			// Coins go from 1000 to 2000 and diamonds from 15 to 5.
			Assert.That(profile.CurrencyCount, Is.EqualTo(2000));
			Assert.That(server.Player.Coin, Is.EqualTo(2000));
			Assert.That(server.Player.Diamonds, Is.EqualTo(5));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ShortOfCoinsOrDiamondsTheShopShowsItsDialogAndBuysNothing()
		{
			// 100 coins cannot pay the 300 item. With a bank balance of 1, the energy request is
			// refused even though the server holds 20 diamonds.
			Connect(100, 20, 1);
			OpenShop("items");
			GobStateMachine shopScreens = RunScene.Get<GobStateMachine>(manager, "shopStateMachine");

			Press(Button("4000102"), "activated");
			ClickBuy();
			Assert.That(PopupTitles(), Is.EqualTo(new string[] { "Not enough coins" }));
			Assert.That(spinner.activeSelf, Is.False);
			CloseShownPopup();
			// Closing the popup moves the shop to its currency screen.
			Assert.That(shopScreens.currentState, Is.SameAs(RunScene.Get<GameObject>(manager, "currencyShopState")));

			ShopManager.PurchaseRequestObjectId("8000101");
			EngineLoop.Frames(10);
			Assert.That(PopupTitles(), Is.EqualTo(new string[] { "Not enough diamonds" }));
			CloseShownPopup();
			// The diamond refusal leads to the premium screen instead.
			Assert.That(shopScreens.currentState, Is.SameAs(RunScene.Get<GameObject>(manager, "premiumShopState")));

			EngineLoop.Frames(10);
			// Nothing was charged or delivered by either refusal.
			Assert.That(server.Player.Coin, Is.EqualTo(100));
			Assert.That(server.Player.Diamonds, Is.EqualTo(20));
			Assert.That(server.Player.Items, Is.Empty);
			Assert.That(spinner.activeSelf, Is.False);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void APurchaseLeftUnansweredEndsAfterFiveSecondsWithTheTransmissionError()
		{
			Connect(1000, 10, 0);
			OpenShop("items");
			Press(Button("4000102"), "activated");

			// The server goes into maintenance: the purchase gets no answer, and the player dismisses the notice.
			server.Maintenance = "Back soon";
			// Game time at the click, used to measure how long the answer takes.
			float start = Time.time;
			ClickBuy();
			// The first popup, within 60 frames, is the maintenance notice.
			Assert.That(EngineLoop.RunUntil(() => PopupTitles().Count > 0, 60), Is.True);
			CloseShownPopup();
			// The spinner still shows after the notice is closed, so the purchase is still
			// waiting.
			Assert.That(spinner.activeSelf, Is.True);

			Assert.That(EngineLoop.RunUntil(() => PopupTitles().Count > 0, 600), Is.True);
			// The error comes at least 5 seconds of game time after the click, and no coins are
			// taken.
			Assert.That(Time.time - start, Is.GreaterThanOrEqualTo(5f));
			Assert.That(PopupTitles(), Is.EqualTo(new string[] { "Transmission error" }));
			Assert.That(spinner.activeSelf, Is.False);
			Assert.That(server.Player.Coin, Is.EqualTo(1000));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void GachaDrawsShowThePetAndKeepingItSelectsIt()
		{
			Connect(1000, 10, 50);
			OpenShop("pets");
			GachaResultsUI card = gachaDialog.GetComponent<GachaResultsUI>();

			// The coin draw costs 100, taking coins from 1000 to 900.
			shop.OnBuyGachaCreature();
			Assert.That(EngineLoop.RunUntil(() => gachaDialog.activeSelf, 300), Is.True);
			Assert.That(card.currentPetId, Is.EqualTo("2000201"));
			Assert.That(RunScene.Get<tk2dTextMesh>(card, "creatureNameTextMesh").text, Is.EqualTo("Drip"));
			Assert.That(server.Player.Coin, Is.EqualTo(900));
			// Keeping the drawn pet selects it on the server.
			manager.SendMessage("OnAddResultGachaCreature");
			RunUntilAnswered(() => server.Player.FindPet("2000201").Selected);
			Assert.That(gachaDialog.activeSelf, Is.False);
			// The kept pet is added after the pet that was already selected.
			Assert.That(profile.SelectedPets, Is.EqualTo(new string[] { "2000101", "2000201" }));

			// A card without the ability points bar still shows the pet.
			RunScene.Set(card, "currentAbilityPointsBar", null);
			// The premium draw takes diamonds from 10 to 5.
			shop.OnBuyPremiumGachaCreature();
			Assert.That(EngineLoop.RunUntil(() => gachaDialog.activeSelf, 300), Is.True);
			Assert.That(card.currentPetId, Is.EqualTo("2000301"));
			Assert.That(server.Player.Diamonds, Is.EqualTo(5));
			// Closing without keeping leaves the pet unselected and the selection unchanged.
			manager.SendMessage("OnCloseGachaResultsDialog");
			EngineLoop.Frames(20);
			Assert.That(gachaDialog.activeSelf, Is.False);
			Assert.That(server.Player.FindPet("2000301").Selected, Is.False);
			Assert.That(profile.SelectedPets, Is.EqualTo(new string[] { "2000101", "2000201" }));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void SelectingTheMountTellsTheServerAndTheProfile()
		{
			// The mount is owned on the server before connecting, so the session starts with it.
			server.Player.Mounts.Add("3000101");
			Connect(1000, 10, 0);
			OpenShop("mounts");
			ShopButton mount = Button("3000101");

			Press(mount, "selected");
			RunUntilAnswered(() => server.Player.SelectedMount == "3000101");
			Assert.That(profile.SelectedMount, Is.EqualTo("3000101"));
			Assert.That(mount.IsSelected(), Is.True);

			// A second press deselects, and the server's SelectedMount becomes an empty string.
			Press(mount, "selected");
			RunUntilAnswered(() => server.Player.SelectedMount == "");
			Assert.That(profile.SelectedMount, Is.Empty);
			Assert.That(mount.IsSelected(), Is.False);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void SelectingPetsTellsTheServerAndTheProfile()
		{
			Connect(1000, 10, 0);
			OpenShop("pets");
			ShopButton owned = Button("2000101");
			// The owned pet starts out both activated and selected.
			Assert.That(owned.IsActivated() && owned.IsSelected(), Is.True);

			// Select on the selected pet deselects it.
			ClickSelect();
			RunUntilAnswered(() => !server.Player.FindPet("2000101").Selected);
			Assert.That(profile.SelectedPets, Is.Empty);
			Assert.That(owned.IsSelected(), Is.False);

			// A pet not owned is not selected.
			Press(Button("2000201"), "activated");
			// Selecting the unowned pet changes nothing after 20 frames.
			ClickSelect();
			EngineLoop.Frames(20);
			Assert.That(profile.SelectedPets, Is.Empty);
			Assert.That(Button("2000201").IsSelected(), Is.False);

			Press(owned, "activated");
			ClickSelect();
			RunUntilAnswered(() => server.Player.FindPet("2000101").Selected);
			Assert.That(profile.SelectedPets, Is.EqualTo(new string[] { "2000101" }));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void RefreshingThePremiumBalanceTellsTheShopAndUnlocksThePremiumDraw()
		{
			Connect(1000, 10, 0);
			OpenShop("pets");
			// A value of -1 means no balance update has been seen.
			int seen = -1;
			ShopManager.PremiumBalanceUpdateAction += delegate(int balance) { seen = balance; };

			// With a bank balance of 0, the premium draw is refused.
			shop.OnBuyPremiumGachaCreature();
			Assert.That(PopupTitles(), Is.EqualTo(new string[] { "Not enough diamonds" }));
			CloseShownPopup();

			Ixdalor.SocialService.TestSetBalance(42);
			// UpdateBalance passes the new bank balance of 42 to the event, and the premium draw
			// then goes through.
			manager.UpdateBalance();
			Assert.That(seen, Is.EqualTo(42));
			shop.OnBuyPremiumGachaCreature();
			Assert.That(EngineLoop.RunUntil(() => gachaDialog.activeSelf, 300), Is.True);
			Assert.That(server.Player.Diamonds, Is.EqualTo(5));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheBankDialogOpensTheIxdalorBank()
		{
			Connect(1000, 10, 0);
			List<bool> bankScreen = new List<bool>();
			IxdalorTools.IxdalorHelper.IxdalorUIVisibleEventHandler watch = delegate(bool visible) { bankScreen.Add(visible); };
			IxdalorTools.IxdalorHelper.Instance.OnIxdalorUIVisibleEventChanged += watch;

			// Both visibility changes arrive within this call, since the watch is removed before
			// any frame runs.
			Singleton<BankManager>.instance.ShowIxdalorBank();
			IxdalorTools.IxdalorHelper.Instance.OnIxdalorUIVisibleEventChanged -= watch;

			Assert.That(bankScreen, Is.EqualTo(new bool[] { true, false }));
		}

		[Test]
		public void ThePreRunItemShopShowsTheItemsForANormalStage()
		{
			server.Player.ReachedMission = 1;
			Connect(1000, 10, 0);
			OpenShop("items");

			List<string> shown = new List<string>();
			// Only buttons active in the scene are listed, with a * after the activated one.
			foreach (ShopButton button in RunScene.Get<List<ShopButton>>(shop, "shopButtons"))
			{
				if (button.gameObject.activeSelf)
				{
					shown.Add(button.GetObjectId() + (button.IsActivated() ? "*" : ""));
				}
			}
			// Coin-priced items come dearest first; the first one shown is activated and detailed.
			Assert.That(shown, Is.EqualTo(new string[] { "4000105*", "4000101", "4000102" }));
			Assert.That(RunScene.Get<tk2dTextMesh>(shop, "selectedNameTextMesh").text, Is.EqualTo("Super tornado"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheMainShopScreenOpensOnThePetTabAndSwitchesTabs()
		{
			GameObject screen = new GameObject("MainShop");
			MainShopController main = EngineLoop.AddSceneComponent<MainShopController>(screen);
			main.tabTitles = new string[] { "Pets", "Mounts", "Energy", "Gold", "Diamonds" };
			main.tabViews = new GameObject[5];
			main.tabButtons = new tk2dBaseSprite[5];
			main.deselectedTabButtonColor = new Color[5];
			// Five tabs, each with a view and a sprite button, and gray as the deselected color.
			for (int i = 0; i < 5; i++)
			{
				main.tabViews[i] = RunScene.Child(screen, "View" + i, true);
				main.tabButtons[i] = RunScene.Child(screen, "Tab" + i, true).AddComponent<tk2dSprite>();
				main.deselectedTabButtonColor[i] = Color.gray;
			}
			main.goldCounter = Counter(screen, "Gold");
			main.diamondsCounter = Counter(screen, "Diamonds");
			// Made active here, and hidden again once the controller starts.
			main.gachaResultsView.SetActive(true);
			EngineLoop.Frames(2);

			Assert.That(main.titleText.text, Is.EqualTo("Pets"));
			Assert.That(main.tabViews[0].activeSelf && !main.tabViews[1].activeSelf, Is.True);
			Assert.That(main.shopTabsView.activeSelf && !main.gachaResultsView.activeSelf, Is.True);
			Assert.That(main.diamondsCounter.fundsText.text, Is.EqualTo("0"));
			Assert.That(main.diamondsCounter.icon.CurrentSprite.name, Is.EqualTo("DiamondIcon"));

			// SendMessage runs the handler straight away, so the checks follow without a frame.
			screen.SendMessage("ShowDiamondsTab");
			Assert.That(main.titleText.text, Is.EqualTo("Diamonds"));
			Assert.That(main.tabViews[4].activeSelf && !main.tabViews[0].activeSelf, Is.True);
			// The chosen tab's button turns white and the others keep the gray set above.
			Assert.That(main.tabButtons[4].color, Is.EqualTo(Color.white));
			Assert.That(main.tabButtons[0].color, Is.EqualTo(Color.gray));

			screen.SendMessage("BuyPet");
			Assert.That(main.gachaResultsView.activeSelf && !main.shopTabsView.activeSelf, Is.True);
			screen.SendMessage("Close");
			Assert.That(main.shopTabsView.activeSelf && !main.gachaResultsView.activeSelf, Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheDeckShowsTheSelectedPetsBoostsAndReportsTheDeck()
		{
			// A second selected pet, reported as current_creature_id2.
			server.Player.Pets.Add(new GameServer.PlayerState.Pet { Id = "2000201", Selected = true });
			Connect(1000, 10, 0);
			GameObject deck = new GameObject("Deck");
			// Built inactive so the ability arrays are set before the deck starts.
			deck.SetActive(false);
			DeckBoostUI boosts = EngineLoop.AddSceneComponent<DeckBoostUI>(deck);
			tk2dTextMesh[] abilityTexts = new tk2dTextMesh[4];
			tk2dSprite[] abilityIcons = new tk2dSprite[4];
			for (int i = 0; i < 4; i++)
			{
				abilityTexts[i] = RunScene.Child(deck, "Ability" + i, true).AddComponent<tk2dTextMesh>();
				abilityIcons[i] = RunScene.Child(deck, "Icon" + i, true).AddComponent<tk2dSprite>();
			}
			RunScene.Set(boosts, "petAbilityValues", abilityTexts);
			RunScene.Set(boosts, "petAbilitySprites", abilityIcons);

			deck.SetActive(true);
			// Activating the deck sends its analytics report.
			Assert.That(EngineLoop.RunUntil(() => server.Player.Analytics.Count > 0, 300), Is.True);

			Assert.That(RunScene.Get<tk2dTextMesh>(boosts, "baseScoreValueTextMesh").text, Is.EqualTo(" +30%"));
			Assert.That(RunScene.Get<tk2dTextMesh>(boosts, "redGhostCoinValueTextMesh").text, Does.StartWith("10"));
			Assert.That(RunScene.Get<tk2dTextMesh>(boosts, "blueGhostCoinValueTextMesh").text, Does.StartWith("15"));
			Assert.That(RunScene.Get<tk2dTextMesh>(boosts, "greenGhostCoinValueTextMesh").text, Does.StartWith("0"));
			// The first ability shows 2s. The second slot has an empty text while its icon shows,
			// and the third icon is hidden.
			Assert.That(abilityTexts[0].text, Is.EqualTo("2s"));
			Assert.That(abilityTexts[1].text, Is.Empty);
			Assert.That(abilityIcons[1].gameObject.activeSelf && !abilityIcons[2].gameObject.activeSelf, Is.True);
			Assert.That(server.Player.Analytics[0], Does.Contain("CURRENTDECKINFO").And.Contain("\"current_creature_id2\":\"2000201\""));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ItemDetailsShowTheActivatedItemAndReportItsView()
		{
			Connect(1000, 10, 0);
			OpenShop("items");

			Press(Button("4000102"), "activated");
			Assert.That(RunScene.Get<tk2dTextMesh>(shop, "selectedNameTextMesh").text, Is.EqualTo("Shield"));
			Assert.That(RunScene.Get<tk2dTextMesh>(shop, "selectedDescriptionTextMesh").text, Is.Not.Empty);
			Assert.That(RunScene.Get<tk2dTextMesh>(shop, "selectedPriceTextMesh").text, Is.EqualTo("300"));
			// Waits for an ITEMINFO report that names the item.
			Assert.That(EngineLoop.RunUntil(() => server.Player.Analytics.Exists(report => report.Contains("\"evid\":\"ITEMINFO\"") && report.Contains("\"4000102\"")), 300), Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void OpeningEachShopReportsItsAccess()
		{
			Connect(1000, 10, 0);

			foreach (System.Type log in new System.Type[] { typeof(LogAccessPetShop), typeof(LogAccessMountShop), typeof(LogAccessCoinShop), typeof(LogAccessEnergyShop), typeof(LogAccessCharacterShop) })
			{
				// Each access component is added on its own object. Together they send five
				// reports.
				EngineLoop.AddSceneComponent(new GameObject(log.Name), log);
			}
			Assert.That(EngineLoop.RunUntil(() => server.Player.Analytics.Count == 5, 300), Is.True);

			// Reduces each report to its evid field.
			List<string> events = server.Player.Analytics.ConvertAll(report => LitJson.JsonMapper.ToObject(report)["evid"].ToString());
			// The reports come in the order the components were added.
			Assert.That(events, Is.EqualTo(new string[] { "CUSTOMIZECREATUREDECK", "CUSTOMIZEMOUNTDECK", "ACCESSCOINSHOP", "ACCESSENERGYSHOP", "CUSTOMIZEDCHARADECK" }));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		// The server's and the bank's funds, then the session as the startup connects it.
		private void Connect(int coins, int diamonds, int bank)
		{
			server.Player.Coin = coins;
			server.Player.Diamonds = diamonds;
			Ixdalor.SocialService.TestSetBalance(bank);
			// The session connects after the balances are set, so it reads them.
			TestScene.ConnectSession();
			profile = Singleton<UserProfileManager>.instance.UserProfile;
			// The prefab holder is created here, so OpenShop depends on Connect running first.
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			TestScene.AddDialogPrefab();
		}

		// The shop scene: the ShopManager with its spinner hidden and the gacha results card, and a ShopUI over
		// the compiled metadata group of kind ("items", "pets" or "mounts").
		private void OpenShop(string kind)
		{
			MetadataListCompiler compiler = MetadataListCompiler.instance;
			// Init runs as a coroutine. The groups below are handed to ShopUI before it has run
			// any frames, and the 15 frames at the end let it advance.
			compiler.StartCoroutine(compiler.Init(true));

			GameObject managerObject = new GameObject("ShopManager");
			// Inactive until 1037, so the spinner and dialog are set before the manager starts.
			managerObject.SetActive(false);
			manager = EngineLoop.AddSceneComponent<ShopManager>(managerObject);
			// Read straight after AddSceneComponent, so the component already holds its spinner.
			spinner = RunScene.Get<GameObject>(manager, "loadingSpinner");
			spinner.SetActive(false);
			gachaDialog = new GameObject("GachaResults");
			GachaResultsUI card = EngineLoop.AddSceneComponent<GachaResultsUI>(gachaDialog);
			foreach (string text in new string[] { "rarityTitleTextMesh", "levelTitleTextMesh", "levelTextMesh" })
			{
				// These three text meshes each get a renderer.
				RunScene.Get<tk2dTextMesh>(card, text).gameObject.AddComponent<MeshRenderer>();
			}
			RunScene.Set(manager, "gachaResultsDialog", gachaDialog);
			managerObject.SetActive(true);

			GameObject shopObject = new GameObject("ShopUI");
			shopObject.SetActive(false);
			shop = EngineLoop.AddSceneComponent<ShopUI>(shopObject);
			RunScene.Set(shop, "shopButtonPrefab", ShopButtonPrefab());
			RunScene.Set(shop, "metaDataCompiler", compiler);
			// Any kind other than items or pets gets the mount group.
			RunScene.Set(shop, "metaDataGroup", kind == "items" ? compiler.itemGroup : kind == "pets" ? compiler.petGroup : compiler.mountGroup);
			RunScene.Get<tk2dUIScrollableArea>(shop, "scrollableArea").contentContainer = new GameObject("Content");
			RunScene.Set(shop, "purchasePopupState", null);
			GobStateMachine popups = new GameObject("Popups").AddComponent<GobStateMachine>();
			RunScene.Set(shop, "popupStateMachine", popups);
			// Each popup state is an inactive child of the popups machine, set into the ShopUI
			// field of the same name.
			foreach (string state in new string[] { "buyPopupState", "buyPremiumPopupState", "selectPopupState", "cannotPurchasePopupState" })
			{
				GameObject popup = RunScene.Child(popups.gameObject, state, false);
				RunScene.Set(shop, state, popup);
			}
			buyPopup = RunScene.Get<GameObject>(shop, "buyPopupState");
			RunScene.Child(RunScene.Get<GameObject>(shop, "buyButtonPremium"), "Price", true).AddComponent<tk2dTextMesh>();
			GameObject buy = RunScene.Get<GameObject>(shop, "buyButtonStandard");
			RunScene.Child(buy, "Price", true).AddComponent<tk2dTextMesh>();
			// Clicks on the buy button send OnBuyButtonPressed to the ShopUI object, which
			// ClickBuy relies on.
			SendsOnClick(buy, shopObject, "OnBuyButtonPressed");
			SendsOnClick(RunScene.Get<GameObject>(shop, "selectButton"), shopObject, "OnSelectPet");
			shopObject.SetActive(true);
			// Fifteen frames let the compiler and the ShopUI start and build their buttons.
			EngineLoop.Frames(15);
		}

		// A shop button: activated, selected and purchased state machines, each with its state and the
		// ChangeStateRequestDelegate of its own tk2dUIItem.
		private GameObject ShopButtonPrefab()
		{
			// Made under the inactive holder.
			GameObject root = RunScene.Child(prefabs, "ShopButton", true);
			ShopButton button = root.AddComponent<ShopButton>();
			// For each kind there is a machine and an inactive state, set by reflection into
			// fields named after the kind. A request delegate's uiItem is a child named kind plus
			// Button, which Press finds by that name.
			foreach (string kind in new string[] { "activated", "selected", "purchased" })
			{
				GobStateMachine machine = RunScene.Child(root, kind + "Machine", true).AddComponent<GobStateMachine>();
				GameObject state = RunScene.Child(machine.gameObject, kind + "State", false);
				RunScene.Set(button, kind + "StateMachine", machine);
				RunScene.Set(button, kind + "State", state);
				ChangeStateRequestDelegate request = root.AddComponent<ChangeStateRequestDelegate>();
				request.stateMachine = machine;
				request.requestedState = state;
				RunScene.Set(request, "uiItem", RunScene.Child(root, kind + "Button", true).AddComponent<tk2dUIItem>());
			}
			return root;
		}

		// What the server is asked, from here on.
		private StringWriter WatchServer()
		{
			StringWriter log = new StringWriter();
			// Wrapped with TextWriter.Synchronized so that writes are serialized. Tests read the
			// plain writer's text.
			server.Log = TextWriter.Synchronized(log);
			return log;
		}

		// A funds counter as its prefab holds it: the icon and the text.
		private static FundsCounter Counter(GameObject parent, string name)
		{
			FundsCounter counter = RunScene.Child(parent, name, true).AddComponent<FundsCounter>();
			counter.icon = RunScene.Child(counter.gameObject, "Icon", true).AddComponent<tk2dSprite>();
			counter.fundsText = RunScene.Child(counter.gameObject, "Text", true).AddComponent<tk2dTextMesh>();
			return counter;
		}

		// The server has taken the request; a few more frames let the client take the answer.
		private static void RunUntilAnswered(System.Func<bool> serverDone)
		{
			// Waits up to 300 frames for the server, then 5 more frames for the client.
			Assert.That(EngineLoop.RunUntil(serverDone, 300), Is.True);
			EngineLoop.Frames(5);
		}

		private static void SendsOnClick(GameObject button, GameObject target, string message)
		{
			tk2dUIItem item = button.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = target;
			item.SendMessageOnClickMethodName = message;
		}

		private ShopButton Button(string objectId)
		{
			// Returns null when no button has the id.
			return RunScene.Get<List<ShopButton>>(shop, "shopButtons").Find(button => button.GetObjectId() == objectId);
		}

		private static void Press(ShopButton button, string kind)
		{
			// The kind is activated, selected or purchased, matching the child names
			// ShopButtonPrefab makes.
			button.transform.Find(kind + "Button").GetComponent<tk2dUIItem>().SimulateClick();
		}

		private void ClickBuy()
		{
			RunScene.Get<GameObject>(shop, "buyButtonStandard").GetComponent<tk2dUIItem>().SimulateClick();
		}

		private void ClickSelect()
		{
			RunScene.Get<GameObject>(shop, "selectButton").GetComponent<tk2dUIItem>().SimulateClick();
		}

		private static List<string> PopupTitles()
		{
			List<string> titles = new List<string>();
			// Every ErrorDialogController in the scene counts, so an empty list means no popup is
			// shown.
			foreach (ErrorDialogController popup in Object.FindObjectsOfType<ErrorDialogController>())
			{
				titles.Add(popup.Title);
			}
			return titles;
		}

		// The player presses the shown popup's button.
		private static void CloseShownPopup()
		{
			// Okay goes to the popup TestScene returns, and one frame lets it close.
			TestScene.Popup().SendMessage("Okay");
			EngineLoop.Frame();
		}
	}
}
