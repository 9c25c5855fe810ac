// The village jobs, one test a job as a new member past the tutorial plays it from the
// title screen into the village, against the game server's stand-in: what the client shows and holds afterwards and
// what a later readTribal gives (the member's state on the server). Then the rules the jobs rest on: the costs and
// build limits of the static tables, paying in soul gems when coins are short, the "not enough" branches, harvests
// and the tribe's level-up.
// A tap on a building or a dialog button is what its listener does (UIEventListener.OnTap, as the Raycaster gives it):
// the blank prefabs put a dialog's buttons on one spot, behind the camera filter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class VillageTests
	{
		/// <summary>
		/// These are looked up on every access, so each test reaches the objects of its own
		/// harness.
		/// </summary>
		static DatabaseManager dbm { get { return DatabaseManager.getRuntime(); } }
		static TribalInfoObject tribe { get { return dbm.tribeInfo; } }
		static TribalManager village { get { return GameObject.Find("Managers").GetComponent<TribalManager>(); } }
		static WindowManager windows { get { return WindowManager.getRuntime(); } }
		static HouseDialogs houseDialogs { get { return windows.houseDialogs; } }
		const string dialogs = "WindowManager/houseDialogs/";

		// a member past the tutorial, as `prepare` sets it up, from the title into the village; the announcements closed
		static GameServer.Member villager(GameHarness h, Action<GameServer.Member> prepare = null)
		{
			GameServer.Member m;
			// The member is prepared under the server lock and before the title starts, so the
			// client reads the prepared state at sign-in.
			lock (h.server.state)
			{
				m = h.server.state.newMember("Tester", 1, EvreVioSdk.defaultUserId.ToString(), GameServer.Server.now);
				// First throws if newMember gives no task of group 1000, so the setup fails loudly
				// rather than leaving the tutorial on.
				m.tasks.Remove(m.tasks.First(t => (int)t["groupId"] == 1000));
				m.tribe["dailyLogin"]["receiveTime"] = GameServer.Server.now;
				if (prepare != null)
					prepare(m);
			}
			h.startTitle();
			h.tap("TitlePage/startClick");
			h.waitForVillage();
			h.run(60);
			// Closes one dialog at a time until none comes up within 60 frames. Each one must
			// close within 120.
			while (h.runUntil(() => windows.isShowing(), 60))
			{
				windows.menuDialogs.exit.turnOn();
				Assert.True(h.runUntil(() => !windows.isShowing(), 120), "a dialog stays");
			}
			return m;
		}

		static void press(GameHarness h, GameObject g, int frames = 10)
		{
			g.GetComponent<UIEventListener>().OnTap();
			h.run(frames);
		}

		static void press(GameHarness h, string path, int frames = 10)
		{
			// Waits up to 300 frames for the object, and the failure message lists what is open.
			Assert.True(h.runUntil(() => GameObject.Find(path) != null, 300), "no " + path + ": " + debug());
			press(h, GameObject.Find(path), frames);
		}

		// what is open, for a failing test's message
		static string debug()
		{
			string s = "";
			foreach (IDialogEntries g in new IDialogEntries[] { windows.houseDialogs, windows.dinoDialogs, windows.pvpDialogs, windows.menuDialogs, windows.storeDialogs })
				if (g != null && g.collider2D != null && g.collider2D.enabled) s += g + " shows; ";
			foreach (string d in systemDialogs) if (shown(d) != null) s += d + ": " + shown(d) + "; ";
			foreach (Transform t in houseDialogs.transform) { UIComponent c = t.GetComponent<UIComponent>(); if (c != null && !c.isHiding()) s += t.name + " open; "; }
			return s;
		}

		static readonly string[] systemDialogs = { "YesNoDialog", "ConfirmDialog", "ConfirmSpendSoulgemDialog" };

		// taps a building; its flow moves the camera there and shows a dialog (the first time, with its guide: closed)
		static void open(GameHarness h, Component building)
		{
			press(h, building.gameObject, 1);
			// The wait ends on a house dialog or a system dialog, since some buildings answer the
			// tap with a YesNoDialog.
			h.runUntil(() => windows.isShowing() || systemDialogs.Any(d => shown(d) != null), 300);
			h.run(10);
			closeGuide(h);
		}

		// a dialog's guide the first time it opens
		static void closeGuide(GameHarness h)
		{
			GameObject guide = GameObject.Find(dialogs + "GameIllustrationDialog(Clone)");
			if (guide != null && !guide.GetComponent<UIComponent>().isHiding())
				press(h, dialogs + "GameIllustrationDialog(Clone)/InfoCloseBtn");
		}

		static void leave(GameHarness h)
		{
			// At most 10 rounds, so a dialog that never closes fails the assert below instead of
			// hanging the test. The guide is closed first on each round.
			for (int i = 0; i < 10 && windows.isShowing(); i++)
			{
				closeGuide(h);
				houseDialogs.exit.turnOn();
				h.run(30);
			}
			Assert.False(windows.isShowing(), "the dialog stays: " + debug());
		}

		// the text of a system dialog on the screen (YesNoDialog, ConfirmSpendSoulgemDialog, ...), null when none shows
		static string shown(string dialog)
		{
			GameObject label = GameObject.Find(dialog + "(Clone)/Label");
			UIComponent d = GameObject.Find(dialog + "(Clone)")?.GetComponent<UIComponent>();
			// Label is a child of the clone, so d is found whenever label is. A dialog that is
			// hiding counts as not shown.
			return label == null || d.isHiding() ? null : text(label);
		}

		// what an object's text shows (a TextMeshEx keeps it in a child), without the rich-text tags
		static string text(GameObject g)
		{
			// Returns the first non-empty text after the tags are stripped, or "" when every text
			// is empty.
			return g.transform.GetComponentsInChildren<TextMesh>().Select(t => System.Text.RegularExpressions.Regex.Replace(t.text, "<[^>]*>", "")).FirstOrDefault(t => t != "") ?? "";
		}

		// waits for a system dialog and returns its text
		static string waitFor(GameHarness h, string dialog)
		{
			Assert.True(h.runUntil(() => shown(dialog) != null, 300), "no " + dialog);
			return shown(dialog);
		}

		static void answer(GameHarness h, string dialog, bool yes, int frames = 30)
		{
			waitFor(h, dialog);
			press(h, dialog + "(Clone)/" + (yes ? "YesButton" : "NoButton"), frames);
		}

		static JsonObject server(GameHarness h, GameServer.Member m)
		{
			// A deep copy is taken under the lock, so callers read a snapshot while the server
			// keeps handling requests.
			lock (h.server.state)
				return (JsonObject)m.tribe.DeepClone();
		}

		static long get(JsonNode n, string key) { return GameServer.Call.toLong(n[key]); }

		static JsonObject serverHouse(GameHarness h, GameServer.Member m, int id)
		{
			// First throws when the server has no house with that id.
			return ((JsonArray)server(h, m)["houses"]).OfType<JsonObject>().First(x => get(x, "id") == id);
		}

		// waits until the server holds what the client sends
		static void synced(GameHarness h, GameServer.Member m, Func<JsonObject, bool> what, string why)
		{
			Assert.True(h.runUntil(() => what(server(h, m)), 300), why);
		}

		// coins and soul gems the same on both sides
		static void holds(GameHarness h, GameServer.Member m, int coin, int soulGem)
		{
			// 30 frames first, so the requests just sent have reached the server.
			h.run(30);
			JsonObject s = server(h, m);
			// The pair is compared as one array, so a failure shows coins and soul gems together.
			Assert.Equal(new long[] { coin, soulGem }, new long[] { tribe.coin, tribe.soulGem });
			Assert.Equal(new long[] { coin, soulGem }, new long[] { get(s, "coin"), get(s, "soulGem") });
		}

		// a finger held on the sky, moved by dx pixels and held still: the view follows it (CameraControl), with no fling
		static void pan(GameHarness h, float dx)
		{
			// With dx = 1000, the finger goes from x 640 to 1640 in 10 steps of 100 pixels. The 20
			// frames held still before release keep the view from flinging on.
			Vector3 from = new Vector3(640f, 500f, 0f);
			for (int i = 0; i <= 10; i++)
				Input.feedMouse(from + Vector3.right * dx * i / 10f, true);
			h.run(20);
			Input.feedMouse(from + Vector3.right * dx, false);
			h.run(2);
		}

		// where the object takes a tap on the screen, null while it is off the screen or takes none
		static Vector3? onScreen(GameObject g)
		{
			Vector3? p = g == null ? null : ScreenView.tapPoint(g);
			// Only points inside 0..Screen.width and 0..Screen.height count as on the screen.
			return p != null && p.Value.x >= 0f && p.Value.x <= Screen.width && p.Value.y >= 0f && p.Value.y <= Screen.height ? p : null;
		}

		static SLGHouse slg(House h) { return h.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>(); }
		static House firstOfType(int type) { return village.houseManager.houses.First(x => x.type == type); }

		// an empty lot -> a house (300 coins, houseReq.dat), under construction; sped up for 1 soul gem
		[Fact]
		public void BuildAHouseOnAFreeLotAndSpeedItUp()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				// Type 6 is the empty lot, as SellATower shows once the tower is gone.
				House lot = firstOfType(6);
				int position = lot.positionID;
				open(h, slg(lot));
				press(h, dialogs + "ChooseBuildingDialog(Clone)/ChooseHouse/Button", 30);
				House built = village.houseManager.getHouseByPositionID(position);
				// profitType 6 marks a house under construction; it becomes 1 once finished.
				Assert.Equal(new[] { 1, 6 }, new[] { built.type, built.profitType });
				synced(h, m, s => get(serverHouse(h, m, built.id), "type") == 1, "the server has no house there");
				// 3000 starting coins - 300 = 2700. Soul gems stay at 100.
				holds(h, m, 2700, 100);

				open(h, slg(built));
				Assert.Equal("Spend 1 Soul Gems to finish building now?", waitFor(h, "ConfirmSpendSoulgemDialog"));
				answer(h, "ConfirmSpendSoulgemDialog", true);
				Assert.Equal(1, built.profitType);
				synced(h, m, s => get(serverHouse(h, m, built.id), "profitType") == 1, "still built on the server");
				// 100 - 1 soul gem = 99. The 20 exp is the house's share from eventExp.dat.
				holds(h, m, 2700, 99);
				Assert.Equal(20, tribe.tribalExp);
				Assert.Equal(20, get(server(h, m), "tribalExp"));
				UILabel exp = WindowManager.getRuntime().statusBar.expPointNumberAdder.targetLable;	// the status bar counts up to it
				Assert.True(h.runUntil(() => exp.text == "20", 300), "the status bar shows " + exp.text);
			}
		}

		// the house (level 1, full with its two villagers) one level up for 500 coins (house.dat), exp 30
		[Fact]
		public void UpgradeTheHouse()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				House house = firstOfType(1);
				open(h, slg(house));
				press(h, dialogs + "HouseEditDialog(Clone)/UpgradeHouse");
				press(h, dialogs + "UpgradeComfirmDialog(Clone)/Confirm", 120);
				leave(h);
				Assert.Equal(2, house.level);
				synced(h, m, s => get(serverHouse(h, m, house.id), "level") == 2, "level 1 on the server");
				// 3000 - 500 = 2500.
				holds(h, m, 2500, 100);
				Assert.Equal(new long[] { 30, 30 }, new long[] { tribe.tribalExp, get(server(h, m), "tribalExp") });
			}
		}

		// the house and the arrow tower held down and dragged onto other lots (House -> Move, tapped where the screen
		// lists them); the buildings between make room (HouseMover), the server has the same places
		[Fact]
		public void MoveAHouseAndATower()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				House house = firstOfType(1), tower = firstOfType(2);
				h.tap("House_001(Clone)/SLGHouse(Clone)");
				h.tap(dialogs + "GameIllustrationDialog(Clone)/InfoCloseBtn");	// the guide, the first time
				h.tap(dialogs + "HouseEditDialog(Clone)/MoveHouse");
				// The neighbouring lot. carry checks that the place really changed.
				carry(h, house, house.positionID + 1);
				h.tap(dialogs + "HouseEditDialog(Clone)/ButtonCancel");
				h.tap("CameraPivot/UIAnchors/BottomLeft/positionNaviBar/totemBtn");	// the view went along with the house
				h.run(60);
				for (int k = 0; k <= 10; k++)	// a swipe to the tower, left of the totem
					Input.feedMouse(new Vector3(300f + 50f * k, 400f, 0f), true);
				Input.feedMouse(new Vector3(800f, 400f, 0f), false);
				h.run(60);
				h.tap("ArrowTower_001(Clone)/SLGHouse(Clone)");
				h.run(30);	// the dialog comes up
				h.tap(dialogs + "TowerEditDialog(Clone)/MoveHouse");
				carry(h, tower, tower.positionID - 1);
				h.tap(dialogs + "TowerEditDialog(Clone)/ButtonCancel");
				Assert.True(h.runUntil(() => !windows.isShowing(), 120), "the tower's dialog stays");
				var places = tribe.houses.Select(x => x.id + "@" + x.positionID).ToArray();
				synced(h, m, s => get(serverHouse(h, m, tower.id), "positionID") == tower.positionID, "the server keeps the old place");
				Assert.Equal(places, ((JsonArray)server(h, m)["houses"]).Select(x => get(x, "id") + "@" + get(x, "positionID")).ToArray());
			}
		}

		// the user holds the building, drags it onto the lot at `lot` and lets it go (HouseDrager follows the finger once
		// it is pulled up): it stands on another lot, the others in their order around it
		static void carry(GameHarness h, House building, int lot)
		{
			// Lots are taken in positionID order; positions of 0 or below are left out.
			Func<int[]> order = () => village.houseManager.houses.Where(x => x.positionID > 0).OrderBy(x => x.positionID).Select(x => x.id).ToArray();
			List<int> expected = order().ToList();
			int from = building.positionID;
			// Value throws when the building is off the screen or takes no tap.
			Vector3 start = ScreenView.tapPoint(slg(building).gameObject).Value;
			Vector3 end = ScreenView.tapPoint(slg(village.houseManager.getHouseByPositionID(lot)).gameObject).Value;
			// Held for 20 frames before moving, so the press counts as a hold that picks the
			// building up. Then 30 steps of 2 frames each, and 30 more frames at the target before
			// letting go.
			Input.feedMouse(start, true);
			h.run(20);
			for (int k = 1; k <= 30; k++)
			{
				Input.feedMouse(start + (end - start) * (k / 30f), true);
				h.run(2);
			}
			h.run(30);
			Input.feedMouse(end, false);
			h.run(60);
			Assert.NotEqual(from, building.positionID);
			expected.Remove(building.id);
			// Positions start at 1 with no gaps, so the list index is positionID - 1. A building
			// moved from position 3 to 4 turns [a,b,c,d,e] into [a,b,d,c,e].
			expected.Insert(building.positionID - 1, building.id);
			Assert.Equal(expected, order());
		}

		// the arrow tower sold for the "sell" of its level (200); an empty lot is left
		[Fact]
		public void SellATower()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				House tower = firstOfType(2);
				int id = tower.id;
				open(h, slg(tower));
				press(h, dialogs + "TowerEditDialog(Clone)/SellHouse");
				Assert.Equal("Selling returns 200 coins. Sell it?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", true);
				Assert.Equal(6, tribe.houses.First(x => x.id == id).type);
				synced(h, m, s => get(serverHouse(h, m, id), "type") == 6, "the tower stays on the server");
				// 3000 + 200 = 3200.
				holds(h, m, 3200, 100);
			}
		}

		// an hour of the house's two villagers (2 x 1 coin a minute) and of the totem (1000 SP a day)
		[Fact]
		public void HarvestCoinsAndSummonPoints()
		{
			using (GameHarness h = new GameHarness())
			{
				// 3600000 ms is one hour.
				long hourAgo = GameServer.Server.now - 3600000;
				GameServer.Member m = villager(h, x =>
				{
					x.houses.OfType<JsonObject>().First(y => get(y, "type") == 1)["profitStartTime"] = hourAgo;
					x.tribe["profitSpStartTime"] = hourAgo;
				});
				House house = firstOfType(1);
				press(h, slg(house).transform.Find("HarvestCoinBubble").gameObject);
				press(h, GameObject.Find("Totem(Clone)/SLGTotem(Clone)/HarvestSummonPointBubble"));
				// 2 villagers x 1 coin x 60 minutes = 120, so 3000 + 120 = 3120.
				holds(h, m, 3120, 100);
				// 104 = 2500 / 24, rounded down: the day's limit of 1000 + 3 x 500, earned over
				// one hour.
				Assert.Equal(104, tribe.summonPoint);	// a day's limit: 1000 + 500 a summon gem (3)
				Assert.Equal(104, get(server(h, m), "summonPoint"));

				// a rival's raid: at the next sign-in its report, then the ghost fires where its soldiers fell, off to the left
				// (PVP/Replay: the big one and one more, 10 exp); one is tapped before they go out by themselves (30 s)
				BattleTests.raid(h, BattleTests.member(h, "Rival", "7001", 2));
				BattleTests.login(h, m);
				Assert.True(h.runUntil(() => GameHarness.tapPoint("CameraPivot/WindowManager/pvpDialogs/pvpNotificationDialog/OKButton") != null));
				h.tap("CameraPivot/WindowManager/pvpDialogs/pvpNotificationDialog/OKButton");
				h.tap("CameraPivot/WindowManager/menuDialogs/advertisementDialog/ButtonCancel");
				pan(h, 1000f);
				// The exp is read before the tap, so only the ghost fire's 10 counts.
				long exp = get(server(h, m), "tribalExp");
				h.tap(onScreen(GameObject.Find("BigGhostfire(Clone)")).Value);
				synced(h, m, s => get(s, "tribalExp") == exp + 10, "no ghost fire on the server");
			}
		}

		// one soul-gem summon (15): the coin dropped on the totem, the eggs cracked, a new dino on both sides
		[Fact]
		public void SummonADinoAtTheTotem()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				int dinosBefore = tribe.dinos.Count;
				open(h, GameObject.Find("Totem(Clone)/SLGTotem(Clone)").transform);
				GameObject button = GameObject.Find(dialogs + "totemEditDlg/gachaPage/Soulgem_Bar/Soulgem1");
				press(h, button);
				GachaponAnimation gachapon = GameObject.Find("AnimationLayer").GetComponent<AnimationManager>().gachaponAnim;
				Assert.True(h.runUntil(() => GameObject.Find("Coin(Clone)") != null, 600), "no coin to drop");
				h.run(30);
				gachapon.insertCoin.turnOn();	// the coin dropped on the totem (GachaponCoin)
				// At most 40 rounds of 27 frames. The loop stops as soon as the new dino is held.
				for (int k = 0; k < 40 && tribe.dinos.Count == dinosBefore; k++)	// the eggs crack, a tap ends the show
				{
					h.tap(new Vector3(640, 360, 0));
					h.run(27);
				}
				leave(h);
				Assert.Equal(dinosBefore + 1, tribe.dinos.Count);
				DinoDynamicInfoObject dino = tribe.dinos.Last();
				JsonArray dinos = (JsonArray)server(h, m)["dinos"];
				Assert.Equal(dinosBefore + 1, dinos.Count);
				Assert.Equal(new long[] { dino.id, dino.staticDataID }, new long[] { get(dinos.Last(), "id"), get(dinos.Last(), "staticDataID") });
				Assert.True(dbm.dinoBookList[dino.staticDataID]);
				// 100 - 15 = 85 soul gems. The coins stay untouched.
				holds(h, m, 3000, 85);
			}
		}

		// the totem's skin (a dino of the dino book) and a blessing (10 soul gems, 8 hours)
		[Fact]
		public void ChangeTheTotemSkinAndBuyABlessing()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				open(h, GameObject.Find("Totem(Clone)/SLGTotem(Clone)").transform);
				press(h, dialogs + "totemEditDlg/ChangeSkinBtn");
				SelectTotemDisplay[] skins = GameObject.Find("CameraPivot").transform.GetComponentsInChildren<SelectTotemDisplay>();
				int[] book = dbm.dinoBookList.Where(x => x.Value).Select(x => x.Key).ToArray();	// the skins in their order
				Assert.Equal(book.Length, skins.Length);
				// The first skin that is not the current totem, so the change shows on both sides.
				int pick = Array.FindIndex(book, id => id != tribe.photoID_Totem);
				press(h, skins[pick].transform.Find("Button").gameObject);
				Assert.Equal(book[pick], tribe.photoID_Totem);
				synced(h, m, s => get(s, "totem") == book[pick], "the server keeps the old totem");

				press(h, dialogs + "totemEditDlg/PerchaseBlessingBtn");
				PurchaseBlessingDisplay[] blessings = GameObject.Find("CameraPivot").transform.GetComponentsInChildren<PurchaseBlessingDisplay>();
				press(h, blessings[0].transform.Find("Button").gameObject);
				Assert.Equal("Spend 10 Soul Gems to receive \"Murmur of Apatosaurus I\"?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", true);
				leave(h);
				Assert.Equal(DatabaseManager.BlessingID.grizzleOfApatosaurus1, tribe.blessings.Single().id);
				JsonObject blessing = (JsonObject)((JsonArray)server(h, m)["blessings"]).Single();
				Assert.Equal(1, get(blessing, "id"));
				// The client and the server set endTime on their own clocks, so up to 5 seconds
				// apart is accepted.
				Assert.InRange(get(blessing, "endTime") - tribe.blessings[0].endTime, -5000, 5000);
				// 100 - 10 = 90.
				holds(h, m, 3000, 90);
			}
		}

		// a new zoo (1000 coins) finished at once (1 soul gem), a hurt dino of the list put in it, fed and healed
		[Fact]
		public void BuildAZooAndPlaceADino()
		{
			using (GameHarness h = new GameHarness())
			{
				// At hp 0.5 the dino is hurt, so both feeding and healing apply.
				GameServer.Member m = villager(h, x => x.dinos[0]["hp"] = 0.5);
				ZooManager zoos = village.zooManager;
				open(h, zoos.buildZooSign);
				Assert.Equal("Spend 1000 coins to build a new dino pen?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", true);
				Zoo zoo = zoos.zoos.Last();
				Assert.True(zoo.isBuilding);
				synced(h, m, s => ((JsonArray)s["dinoZoos"]).Count == 2, "no zoo on the server");
				// The client uses the id the server answered with, here the second zoo's.
				Assert.Equal(2, zoo.id);	// the server's id

				open(h, zoo);
				Assert.Equal("Spend 1 Soul Gems to finish building now?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", true);
				Assert.False(zoo.isBuilding);
				synced(h, m, s => !(bool)s["dinoZoos"][1]["isBuilding"], "still built on the server");
				// 3000 - 1000 = 2000 coins, 100 - 1 = 99 soul gems.
				holds(h, m, 2000, 99);

				press(h, zoo.gameObject);	// the ribbon of the new zoo
				open(h, zoo);
				DinoListDialog list = windows.dinoDialogs.dinoListDialog;
				Assert.True(h.runUntil(() => !list.isHiding(), 120), "no dino list");
				// A negative dinoZooID marks a dino that is in no zoo.
				list.selectDino(tribe.dinos.First(d => d.dinoZooID < 0));	// a dino of the list tapped
				press(h, "WindowManager/dinoDialogs/dinoListDialog/OKButton", 60);
				Assert.NotNull(zoo.dino);
				int dino = zoo.dino.id;
				synced(h, m, s => get(s["dinoZoos"][1], "dinoInZoo") == dino, "no dino in the zoo on the server");

				// the hurt dino fed for coins in its zoo, then healed at once for soul gems (the dino commands)
				Assert.True(h.runUntil(() => windows.isShowing(), 300), "no zoo dialog");
				h.run(10);
				closeGuide(h);
				// The feed's price is not fixed here; only a drop in coins, the same on the
				// server, is checked.
				int coins = tribe.coin;
				press(h, dialogs + "ZooEditDialog(Clone)/DinoInfoArea/FeedPanel/FeedButton", 30);
				DinoDynamicInfoObject fed = tribe.dinos.First(d => d.id == dino);
				Assert.True(fed.healingSpeed > 0f && tribe.coin < coins, "not fed");
				synced(h, m, s => get(s, "coin") == tribe.coin, "the feed not paid on the server");
				press(h, dialogs + "ZooEditDialog(Clone)/DinoInfoArea/FeedPanel/SpeedupSoulgem");
				answer(h, "ConfirmSpendSoulgemDialog", true);
				Assert.Equal(1f, fed.hp);
				synced(h, m, s => (double)s["dinos"].AsArray().First(d => get(d, "id") == dino)["hp"] == 1.0, "still hurt on the server");
				// The heal's price is not fixed either, so the server must simply agree with the
				// client.
				Assert.Equal(tribe.soulGem, get(server(h, m), "soulGem"));
				leave(h);
			}
		}

		// a bone relic (500 coins, an hour) finished at once for a soul gem: three in the backpack
		[Fact]
		public void ProduceARelicInTheWorkshop()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				open(h, firstOfType(5));
				string relic = dialogs + "EvoWorkshopDialog(Clone)/ProductPage/ScrollField/Content/EvoItem11/Button";
				h.tap(relic);
				h.run(30);
				Assert.True(tribe.evoItemProductionInfos[11].isInProduction);
				// The relic is the server's first evoItem entry.
				synced(h, m, s => (bool)s["evoItem"][0]["producting"], "nothing in production on the server");
				// 3000 - 500 = 2500.
				holds(h, m, 2500, 100);

				h.run(30);
				h.tap(relic);
				Assert.Equal("Spend 1 Soul Gems to finish production now?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", true);
				leave(h);
				// One production gives three relics.
				Assert.Equal(3, tribe.backpack.First(x => x.type == 11).amount);
				synced(h, m, s => ((JsonArray)s["backpack"]).Any(x => get(x, "itemId") == 11 && get(x, "amount") == 3), "no relics on the server");
				holds(h, m, 2500, 99);
			}
		}

		// the bar's right arrow, on the screen's right edge, goes on from the workshop to the next building, the dino pen
		[Fact]
		public void GoOnToTheNextBuilding()
		{
			using (GameHarness h = new GameHarness())
			{
				// as the tutorial leaves a member: its first dino in the pen, so the pen is among the buildings to go to
				villager(h, m => { m.dinos[0]["dinoZooID"] = m.dinoZoos[0]["id"].DeepClone(); m.dinoZoos[0]["dinoInZoo"] = m.dinos[0]["id"].DeepClone(); });
				open(h, firstOfType(5));
				h.tap(dialogs + "houseNaviBar/rightBtn");
				Assert.True(h.runUntil(() => GameObject.Find(dialogs + "ZooEditDialog(Clone)")?.GetComponent<UIComponent>().isHiding() == false, 300), debug());
				leave(h);
			}
		}

		// two claw runes of level 1 make one of level 2 (200 coins, runeCrafting.dat), exp 10
		[Fact]
		public void CraftARune()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				open(h, firstOfType(5));
				press(h, dialogs + "EvoWorkshopDialog(Clone)/CraftRunes");
				// the recipe dragged from its place in the list onto the merge area
				string page = dialogs + "EvoWorkshopDialog(Clone)/CraftRunePage/", recipe = page + "RuneBG/ScrollField/scrollContent/recipeDisplayPrefab(Clone)";
				Assert.True(h.runUntil(() => GameHarness.tapPoint(recipe) != null, 300), "no recipe");
				Vector3 from = GameHarness.tapPoint(recipe).Value, to = GameHarness.tapPoint(page + "RuneMergeArea").Value;
				// 11 points straight from the recipe to the merge area, with no frames between
				// them, then released.
				for (int i = 0; i <= 10; i++)
					Input.feedMouse(from + (to - from) * (i / 10f), true);
				Input.feedMouse(to, false);
				h.run(20);
				// The same object as the static entry 101, not just an equal one.
				Assert.Same(dbm.itemSettings[101], houseDialogs.evoWorkshopDlg.craftRunePage.currentRecipe);
				h.tap(page + "RuneMergeArea/Confirm");
				h.run(200);
				leave(h);
				// The level-1 runes are used up, and exactly one 101 is left among the items of
				// type 100 and up.
				Assert.Equal("101x1", string.Join(",", tribe.backpack.Where(x => x.type >= 100).Select(x => x.type + "x" + x.amount)));
				synced(h, m, s => ((JsonArray)s["backpack"]).Select(x => get(x, "itemId") + "x" + get(x, "amount")).SequenceEqual(new[] { "101x1" }), "no rune on the server");
				// 3000 - 200 = 2800.
				holds(h, m, 2800, 100);
				Assert.Equal(10, get(server(h, m), "tribalExp"));
			}
		}

		// the herb lands explored for 300 coins, back at once for a soul gem with Fresh Grass and a bonus
		[Fact]
		public void SendAnExplorationAndCollectItsGifts()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				open(h, village.zooManager.watchtower);
				press(h, dialogs + "WatchtowerDialog(Clone)/Explore0/ExploreButton");
				press(h, dialogs + "SelectExploreModeDialog(Clone)/choiceBtn_lv1/Button");
				Assert.True(h.runUntil(() => tribe.evoItemProductionInfos[501].isInProduction, 300), "nobody out: " + debug());
				synced(h, m, s => ((JsonArray)s["evoItem"]).Any(x => get(x, "id") == 501 && (bool)x["producting"]), "nobody out on the server");
				// 3000 - 300 = 2700.
				holds(h, m, 2700, 100);

				press(h, dialogs + "WatchtowerDialog(Clone)/Explore0/ExploreButton");
				Assert.Equal("Spend 1 Soul Gems to finish exploring now?", waitFor(h, "ConfirmSpendSoulgemDialog"));
				answer(h, "ConfirmSpendSoulgemDialog", true);
				ExploreRewardsDialog rewards = houseDialogs.exploreRewardsDialog;
				Assert.True(h.runUntil(() => !rewards.isHiding(), 120), "no rewards");
				Assert.Contains(ScreenView.lines(), l => l.Contains("ExploreRewardsDialog(Clone)/rewards/GiftAmount  \""));	// the bonus's amount
				press(h, dialogs + "ExploreRewardsDialog(Clone)/Confirm");
				leave(h);
				Assert.Equal(1, tribe.backpack.First(x => x.type == 501).amount);
				JsonObject s2 = server(h, m);
				Assert.Equal(tribe.coin, get(s2, "coin"));
				// Both sides are sorted, since the client and the server may list the backpack in
				// different orders.
				Assert.Equal(tribe.backpack.Select(x => x.type + "x" + x.amount).OrderBy(x => x), ((JsonArray)s2["backpack"]).Select(x => get(x, "itemId") + "x" + get(x, "amount")).OrderBy(x => x));
				Assert.Equal(99, tribe.soulGem);
			}
		}

		// a new lot at the edge (tribe level 2: 1600 coins, spaceReq.dat), exp 30
		[Fact]
		public void ExpandTheTerritory()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, x => x.tribe["tribalLevel"] = 2);
				int lots = tribe.houses.Count;
				open(h, village.houseManager.expandSign);
				Assert.Equal("Spend 1600 coins to expand the village?", waitFor(h, "YesNoDialog"));
				// 60 frames, so the new lot is laid out before the checks.
				answer(h, "YesNoDialog", true, 60);
				HouseDynamicInfoObject lot = tribe.houses.Last();
				Assert.Equal(lots + 1, tribe.houses.Count);
				Assert.Equal(6, lot.type);
				Assert.Same(lot, village.houseManager.getHouseByPositionID(lot.positionID).dynamicData);
				JsonObject s = server(h, m);
				// The server appends the new lot, so it sits at the old count's index.
				Assert.Equal(lot.id + "@" + lot.positionID, get(s["houses"][lots], "id") + "@" + get(s["houses"][lots], "positionID"));
				// 3000 - 1600 = 1400.
				holds(h, m, 1400, 100);
				Assert.Equal(30, get(s, "tribalExp"));
			}
		}

		// a newcomer comes with the maiasaura and is dragged into the house (upgraded to room for three)
		[Fact]
		public void ANewVillagerMovesIn()
		{
			using (GameHarness h = new GameHarness())
			{
				// At level 2 the house has room for three, so the newcomer fits.
				GameServer.Member m = villager(h, x => x.houses.OfType<JsonObject>().First(y => get(y, "type") == 1)["level"] = 2);
				SLGpeopleManager people = village.GetComponent<SLGpeopleManager>();
				House house = firstOfType(1);
				Assert.True(h.runUntil(() => people.showNewPeopleNotification, 1200), "nobody comes");
				People newcomer = people.newPeople;
				// The newcomer cannot be picked up until dragLock is released on landing.
				Assert.True(h.runUntil(() => !newcomer.slgPeople.slgDrager.dragLock, 600), "the newcomer never lands");
				h.run(30);
				// the user picks the newcomer up, drags and drops him: he goes to the nearest house with room
				Input.feedMouse(Camera.main.WorldToScreenPoint(newcomer.transform.position), true);
				h.run(1);
				// The drag starts through the listener, as taps do here, while the finger is held
				// on him.
				newcomer.slgPeople.GetComponent<UIEventListener>().OnDragStart(Vector2.zero);
				Vector3 door = Camera.main.WorldToScreenPoint(house.transform.position + Vector3.up);
				// 20 rounds of 2 frames held at the door, so he is carried there before the
				// release.
				for (int k = 0; k < 20; k++)
				{
					Input.feedMouse(door, true);
					h.run(2);
				}
				Input.feedMouse(door, false);
				h.run(60);
				Assert.Equal(3, house.peopleInHouse.Count);
				Assert.Equal(3, tribe.people.Count);
				int id = house.peopleInHouse[2];
				synced(h, m, s => ((JsonArray)serverHouse(h, m, house.id)["peopleInHouse"]).Any(x => (long)x == id), "not at home on the server");
				Assert.Equal(3, ((JsonArray)server(h, m)["people"]).Count);
			}
		}

		// the theater's ad, tapped where the screen lists it, plays to its end: 2 soul gems (tribalEvent.dat 18); five
		// minutes later (AdManager.playTimeInterval, Theater.chcekPeriod) it plays again for 2 more
		[Fact]
		public void PlayATheaterAd()
		{
			using (GameHarness h = new GameHarness())
			{
				// as a new process: no AdManager yet, nobody listening to the SDK (the harness keeps the game's statics)
				const BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
				// These statics outlive a harness. Clearing the events drops listeners left from
				// earlier tests in the same process.
				typeof(AdManager).GetField("adInstance", statics).SetValue(null, null);
				typeof(Vungle).GetField("onAdStartedEvent", statics).SetValue(null, null);
				typeof(Vungle).GetField("onAdEndedEvent", statics).SetValue(null, null);
				GameServer.Member m = villager(h, x =>
				{
					// The prepare action runs inside villager's server lock, so newMember is
					// called under it.
					GameServer.Member friend = h.server.state.newMember("Friend", 2, "7001", GameServer.Server.now);
					x.friends.Add(friend.id);
					friend.friends.Add(x.id);
				});
				int played = dbm.adPlayCount;
				h.tap("CameraPivot/UIAnchors/BottomLeft/positionNaviBar/totemBtn");
				h.run(60);
				for (int k = 0; k <= 10; k++)	// a swipe to the theater, right of the totem
					Input.feedMouse(new Vector3(900f - 40f * k, 400f, 0f), true);
				Input.feedMouse(new Vector3(500f, 400f, 0f), false);
				h.run(60);
				h.tap("Theater(Clone)");
				h.tap("YesNoDialog(Clone)/YesButton");	// the first time, what the ad is for
				Assert.Equal("playAd(False, , 6)", Vungle.calls.Last(c => c.StartsWith("playAd")));
				// 100 + 2 = 102.
				holds(h, m, 3000, 102);

				// 300000 ms is five minutes. The 9000 frames below let the theater's own check
				// period pass as well.
				dbm.adPlayTimestamp -= 300000;	// the phone's clock five minutes on (the frames move only the game's time)
				h.run(9000);
				h.tap("Theater(Clone)");
				holds(h, m, 3000, 104);
				// Two plays in all, one for each ad.
				Assert.Equal(played + 2, dbm.adPlayCount);

				// the friend's villagers come with random events: the event button shows where, and what the event asks for
				// is tapped until it is over (the view panned to it when it is off the screen); its reward on the server
				SLGtribalManager events = village.GetComponent<SLGtribalManager>();
				for (int n = 0; n < 2; n++)
				{
					Assert.True(h.runUntil(() => events.eventIssuer != null, 5000), "no event");
					GameObject actor = eventActor(events.eventIssuer);
					JsonObject before = server(h, m);
					h.tap("CameraPivot/UIAnchors/BottomRight/eventNaviBar/tribalEventBtn");
					Assert.True(h.runUntil(() =>
					{
						Vector3? p = actor == null ? null : ScreenView.tapPoint(actor);
						// onScreen is only non-null when p is, so p.Value is set in this branch.
						if (onScreen(actor) != null)
							h.tap(p.Value);
						else if (p != null)
							pan(h, Math.Clamp(640f - p.Value.x, -600f, 600f));
						h.run(10);
						return events.eventIssuer == null;
					}, 2000), "the event goes on: " + actor);
					// Any gain across the three counts passes, since an event's reward may be any
					// of them.
					synced(h, m, s => new[] { "coin", "friendlyPoint", "summonPoint" }.Sum(k => get(s, k) - get(before, k)) > 0, "no reward");
				}
			}
		}

		// what a random event asks to be tapped: the bee, the lost dog or cat, the thief, the wolf or the hog that the friend's
		// villager's AI follows (AIbeeAttack.begin, ...), or the villager who asks for water
		static GameObject eventActor(SLGpeople issuer)
		{
			AIbase ai = issuer.aiCtrl.getCurrentAI();
			// Reads the AI's private field named after the animal or thief. When the AI has none,
			// the villager himself is the one to tap.
			FieldInfo f = ai.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
				.FirstOrDefault(x => new[] { "bee", "dog", "cat", "thief", "wolf", "hog" }.Contains(x.Name));
			return f == null ? issuer.gameObject : ((Component)f.GetValue(ai)).gameObject;
		}

		// ---- the rules ----------------------------------------------------------------------------------------------

		// short of coins and soul gems: the game's "not enough" dialog, "no", and nothing is spent on either side
		[Fact]
		public void NotEnoughForABuildingSpendsNothing()
		{
			using (GameHarness h = new GameHarness())
			{
				// 100 coins and 0 soul gems: short for every price below, with nothing to pay the
				// difference.
				GameServer.Member m = villager(h, x => { x.tribe["coin"] = 100; x.tribe["soulGem"] = 0; });
				JsonObject before = server(h, m);
				const string notEnough = "Not enough coins! It would take ";

				open(h, slg(firstOfType(6)));	// a house: 300 coins or 3 soul gems
				press(h, dialogs + "ChooseBuildingDialog(Clone)/ChooseHouse/Button");
				// The whole price is counted in soul gems, 300 / 100 = 3, not just the 200
				// missing.
				Assert.Equal(notEnough + "3 Soul Gems, but you only have 0. Visit the shop?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", false);
				leave(h);

				open(h, slg(firstOfType(1)));	// the house's level 2: 500 coins
				press(h, dialogs + "HouseEditDialog(Clone)/UpgradeHouse");
				press(h, dialogs + "UpgradeComfirmDialog(Clone)/Confirm");
				Assert.Equal(notEnough + "5 Soul Gems, but you only have 0. Visit the shop?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", false);
				leave(h);

				open(h, village.zooManager.buildZooSign);	// a zoo: 1000 coins
				Assert.Equal(notEnough + "10 Soul Gems, but you only have 0. Visit the shop?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", false);

				open(h, village.zooManager.watchtower);	// an exploration: 300 coins
				press(h, dialogs + "WatchtowerDialog(Clone)/Explore0/ExploreButton");
				press(h, dialogs + "SelectExploreModeDialog(Clone)/choiceBtn_lv1/Button");
				Assert.Equal(notEnough + "3 Soul Gems, but you only have 0. Visit the shop?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", false);
				press(h, dialogs + "SelectExploreModeDialog(Clone)/Cancel");
				leave(h);

				// The server's tribe is compared as JSON text: nothing changed at all.
				Assert.Equal(before.ToJsonString(), server(h, m).ToJsonString());
				holds(h, m, 100, 0);
				Assert.Equal(new[] { 6, 1 }, new[] { firstOfType(6).type, firstOfType(1).level });
				Assert.Single(tribe.dinoZoos);
				Assert.False(tribe.evoItemProductionInfos[501].isInProduction);
			}
		}

		// no soul gems at the totem: a summon and a blessing show "not enough", nothing is spent
		[Fact]
		public void NotEnoughSoulGemsAtTheTotemSpendsNothing()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, x => x.tribe["soulGem"] = 0);
				JsonObject before = server(h, m);
				open(h, GameObject.Find("Totem(Clone)/SLGTotem(Clone)").transform);
				GameObject button = GameObject.Find(dialogs + "totemEditDlg/gachaPage/Soulgem_Bar/Soulgem1");
				button.GetComponent<UIComponent>().id = 1;
				press(h, button);
				Assert.Equal("Not enough Soul Gems (need 15, have 0). Visit the shop?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", false);

				press(h, dialogs + "totemEditDlg/PerchaseBlessingBtn");
				PurchaseBlessingDisplay[] blessings = GameObject.Find("CameraPivot").transform.GetComponentsInChildren<PurchaseBlessingDisplay>();
				press(h, blessings[0].transform.Find("Button").gameObject);
				Assert.Equal("Not enough Soul Gems (need 10, have 0). Visit the shop?", waitFor(h, "YesNoDialog"));
				answer(h, "YesNoDialog", false);
				leave(h);

				Assert.Equal(before.ToJsonString(), server(h, m).ToJsonString());
				Assert.Equal(((JsonArray)before["dinos"]).Count, tribe.dinos.Count);
				Assert.Empty(tribe.blessings);
				holds(h, m, 3000, 0);
			}
		}

		// short of coins but not of soul gems: a building for ceil(coins / 100) soul gems (misc.dat), asked first
		[Fact]
		public void CoinsShortArePaidInSoulGems()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, x => x.tribe["coin"] = 100);
				House lot = firstOfType(6);
				int position = lot.positionID;
				open(h, slg(lot));
				press(h, dialogs + "ChooseBuildingDialog(Clone)/ChooseHouse/Button");
				// 3 soul gems for the whole 300, as in the shortage test. The coins stay at 100,
				// as holds checks below.
				Assert.Equal("Not enough coins. Spend 3 Soul Gems to start building?", waitFor(h, "ConfirmSpendSoulgemDialog"));
				answer(h, "ConfirmSpendSoulgemDialog", true);
				Assert.Equal(1, village.houseManager.getHouseByPositionID(position).type);
				synced(h, m, s => ((JsonArray)s["houses"]).Count(x => get(x, "type") == 1) == 2, "no house on the server");
				holds(h, m, 100, 97);

				open(h, slg(firstOfType(1)));	// the house's level 2: 500 coins, 5 soul gems
				press(h, dialogs + "HouseEditDialog(Clone)/UpgradeHouse");
				press(h, dialogs + "UpgradeComfirmDialog(Clone)/Confirm");
				Assert.Equal("Not enough coins. Spend 5 Soul Gems to upgrade?", waitFor(h, "ConfirmSpendSoulgemDialog"));
				answer(h, "ConfirmSpendSoulgemDialog", true, 120);
				leave(h);
				// 97 - 5 = 92, with the coins still at 100.
				holds(h, m, 100, 92);
			}
		}

		// buildLimit.dat: at tribe level 1 two houses and no egg tower; at level 2 three houses and an egg tower
		[Fact]
		public void BuildLimitsFollowTheTribeLevel()
		{
			// A fresh harness for each level, so nothing carries over between them.
			foreach (int level in new[] { 1, 2 })
				using (GameHarness h = new GameHarness())
				{
					villager(h, x =>
					{
						x.tribe["tribalLevel"] = level;
						JsonObject lot = x.houses.OfType<JsonObject>().First(y => get(y, "type") == 6);
						lot["type"] = 1;	// a second house
						lot["profitType"] = 1;
					});
					open(h, slg(firstOfType(6)));
					string choose = dialogs + "ChooseBuildingDialog(Clone)/";
					Func<string, string> label = path => text(GameObject.Find(choose + path));
					Assert.Equal(level == 1 ? "2/2" : "2/3", label("ChooseHouse/BuiltLabel"));
					// The hint is checked only at level 1.
					Assert.Equal(level == 1 ? "One more can be built at tribe Lv.2" : "", level == 1 ? label("ChooseHouse/HintLabel") : "");
					Assert.Equal(level == 1 ? "Locked" : "1500", label("ChooseEggTower/Button/CostLabel"));
					// At 2/2 the house button is disabled.
					Assert.Equal(level == 1, !GameObject.Find(choose + "ChooseHouse/Button").GetComponent<UIButton>().enabled);
					leave(h);
				}
		}

		// the exp of the work (eventExp.dat: a house 20) reaches expLimit.dat's 100: the tribe is level 2 on both sides,
		// the exp starts again, the totem has its 3 summon gems
		[Fact]
		public void TheTribeLevelsUpWithTheExpOfItsWork()
		{
			using (GameHarness h = new GameHarness())
			{
				// 80 + the house's 20 = 100 reaches the limit. Summon gems start at 1 so that the
				// 3 afterwards shows the level-up set them.
				GameServer.Member m = villager(h, x => { x.tribe["tribalExp"] = 80; x.tribe["summonGem"] = 1; });
				open(h, slg(firstOfType(6)));
				press(h, dialogs + "ChooseBuildingDialog(Clone)/ChooseHouse/Button", 30);
				House built = village.houseManager.houses.First(x => x.type == 1 && x.profitType == 6);
				open(h, slg(built));
				answer(h, "ConfirmSpendSoulgemDialog", true);
				Assert.True(h.runUntil(() => tribe.tribalLevel == 2, 300), "no level-up");
				synced(h, m, s => get(s, "tribalLevel") == 2, "level 1 on the server");
				JsonObject s2 = server(h, m);
				Assert.Equal(new long[] { 0, 0, 3, 3 }, new long[] { tribe.tribalExp, get(s2, "tribalExp"), tribe.summonGem, get(s2, "summonGem") });
				Assert.NotNull(GameObject.Find("TribeLevelUpDialog(Clone)"));
			}
		}

		// a house makes its villagers x profitBasis coins a minute (house.dat), x the houseProfit blessing (1.2);
		// the totem's summon points stop at its day's limit (1000 + 500 a summon gem)
		[Fact]
		public void HarvestsFollowTheHouseTableAndTheTotemLimit()
		{
			using (GameHarness h = new GameHarness())
			{
				long now = GameServer.Server.now;
				GameServer.Member m = villager(h, x =>
				{
					x.houses.OfType<JsonObject>().First(y => get(y, "type") == 1)["profitStartTime"] = now - 3600000;
					((JsonArray)x.tribe["blessings"]).Add(new JsonObject { ["id"] = 1, ["endTime"] = now + 3600000 });
					x.tribe["profitSpStartTime"] = now - 2 * 86400000L;
				});
				press(h, slg(firstOfType(1)).transform.Find("HarvestCoinBubble").gameObject);
				press(h, GameObject.Find("Totem(Clone)/SLGTotem(Clone)/HarvestSummonPointBubble"));
				// 2 villagers x 1 x 60 minutes x 1.2 = 144.
				holds(h, m, 3000 + 144, 100);
				// Two days of totem time stop at the day's limit, 1000 + 3 x 500 = 2500.
				Assert.Equal(new long[] { 2500, 2500 }, new long[] { tribe.summonPoint, get(server(h, m), "summonPoint") });
			}
		}
	}
}
