// The dino jobs (with the dino parts of the summon and of the zoo) through the game's own dialogs as a user's taps drive
// them (a button's tap = its trigger or handler), each checked on the client and on the game server's stand-in; then
// the rules of the Dino class.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DinoTests
	{
		static JsonObject dinoJson(int id, int staticID, int zooID = -1, int level = 1, int exp = 0)
		{
			return new JsonObject
			{
				["id"] = id, ["nickname"] = "default", ["staticDataID"] = staticID, ["dinoZooID"] = zooID, ["isLocked"] = false, ["exp"] = exp,
				["level"] = level, ["soulLevel"] = 0, ["hp"] = 1.0, ["startHealingTime"] = 0, ["healingSpeed"] = 0.0, ["runeID"] = new JsonArray(),
			};
		}

		// a member past the tutorial whose dinos (the first in zoo 1) and backpack the test gives, from the title to the village
		static GameServer.Member villager(GameHarness h, JsonObject[] dinos, params (int item, int amount)[] items)
		{
			return villager(h, dinos, null, items);
		}

		static GameServer.Member villager(GameHarness h, JsonObject[] dinos, Action<GameServer.Member> prepare, params (int item, int amount)[] items)
		{
			GameServer.Member m;
			lock (h.server.state)
			{
				m = h.server.state.newMember("Tester", 1, EvreVioSdk.defaultUserId.ToString(), GameServer.Server.now);
				// First throws if the new member has no task of group 1000.
				m.tasks.Remove(m.tasks.First(t => (int)t["groupId"] == 1000));
				m.dinos.Clear();
				foreach (JsonObject d in dinos) m.dinos.Add(d);
				// Only the first zoo is set; with no dino of zooID 1 it gets -1, the empty zoo, as
				// with dinoJson's default.
				m.dinoZoos[0]["dinoInZoo"] = dinos.Where(d => (int)d["dinoZooID"] == 1).Select(d => (int)d["id"]).DefaultIfEmpty(-1).First();
				foreach (var i in items) GameServer.State.addItem(m.tribe, i.item, i.amount);
				// Runs last and still under the lock, after dinos and items, so it can reshape
				// zoos before the title reads the member.
				if (prepare != null)
					prepare(m);
			}
			// The server side is complete before the title starts, so the login reads it as given.
			h.startTitle();
			h.tap("TitlePage/startClick");
			h.waitForVillage();
			h.run(30);
			// At most five rounds, so a pop-up that will not close cannot hold the test for ever.
			for (int i = 0; i < 5 && WindowManager.getRuntime().isShowing(); i++)	// the login's pop-ups (daily bonus, news) closed
			{
				WindowManager.getRuntime().menuDialogs.exit.turnOn();
				h.run(15);
			}
			// Set after the login; a fresh read of the member data drops it again, as
			// DinoZooLockAndRename shows.
			DatabaseManager.getRuntime().zooTutorialShow = true;	// the zoo's help page was seen
			return m;
		}

		static DatabaseManager dbm { get { return DatabaseManager.getRuntime(); } }
		static WindowManager windows { get { return WindowManager.getRuntime(); } }

		static DinoDynamicInfoObject dino(int id) { return dbm.tribeInfo.dinos.Find(d => d.id == id); }
		// the server's side, read between frames (no request is under way then)
		static double serverNum(GameServer.Member m, int id, string key) { return double.Parse(GameServer.Member.byId(m.dinos, id)[key].ToJsonString(), System.Globalization.CultureInfo.InvariantCulture); }
		static long serverDino(GameServer.Member m, int id, string key) { return GameServer.Call.toLong(GameServer.Member.byId(m.dinos, id)[key]); }
		/// <summary>
		/// An item missing from the backpack counts as 0.
		/// </summary>
		static long serverItem(GameServer.Member m, int type) { JsonObject i = GameServer.Member.byId((JsonArray)m.tribe["backpack"], type, "itemId"); return i == null ? 0 : GameServer.Call.toLong(i["amount"]); }
		/// <summary>
		/// An item missing from the backpack counts as 0.
		/// </summary>
		static int item(int type) { ItemInfoObject i = dbm.tribeInfo.backpack.Find(x => x.type == type); return i == null ? 0 : i.amount; }

		// the tap on the zoo: its dialog (the script of that prefab, missing here, is ZooEditDialog)
		static void openZoo(GameHarness h)
		{
			Resources.Load<Transform>("UI/HouseDialog/ZooEditDialog").GetComponent<ZooEditDialog>();
			// The first zoo; DinoLevelingInTheSecondZoo picks its zoo by its dino instead.
			Zoo zoo = GameObject.Find("Managers").GetComponent<ZooManager>().zoos[0];
			zoo.openZooDlg(zoo.gameObject);
		}

		static void waitShown(GameHarness h, UIComponent dialog)
		{
			// A dialog still in its hiding animation counts as not shown.
			Assert.True(h.runUntil(() => dialog != null && !dialog.isHiding(), 900), "not shown: " + dialog);
		}

		// a system dialog on the screen: its text, then its button's tap
		static string answer<T>(GameHarness h, Action<T> button) where T : UIDialog
		{
			T dialog = null;
			// Found by its clone's name, so T must be named as the prefab is.
			Func<T> find = () => { GameObject g = GameObject.Find(typeof(T).Name + "(Clone)"); return g == null ? null : g.GetComponent<T>(); };
			Assert.True(h.runUntil(() => (dialog = find()) != null && !dialog.isHiding(), 900), "no " + typeof(T).Name);
			// The label is taken before the tap, which may hide the dialog; its text is returned
			// after.
			TextMeshEx label = dialog.transform.Find("Label").GetComponent<TextMeshEx>();
			button(dialog);
			h.run(2);
			return label.text;
		}

		// an animation that waits for a tap goes on
		static void tapAway(GameHarness h)
		{
			// The same point pressed, then released, with frames between so each is seen on its
			// own.
			Input.feedMouse(new Vector3(640, 360, 0), true);
			h.run(2);
			Input.feedMouse(new Vector3(640, 360, 0), false);
			h.run(2);
		}

		[Fact]
		public void DinoLevelingWithTributes()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, new[] { dinoJson(1, 1, 1), dinoJson(2, 7), dinoJson(3, 1) });
				DinoDialogs dialogs = windows.dinoDialogs;
				openZoo(h);
				waitShown(h, windows.houseDialogs.zooEditDlg);
				windows.houseDialogs.leveling.turnOn();
				waitShown(h, dialogs.dinoLevelingDialog);
				int coin = dbm.tribeInfo.coin;

				// no tribute: the game's warning, nothing spent
				dialogs.confirmLeveling.turnOn();
				Assert.Equal(dbm.localeString("dialogs", "leveling", "noLevelingWarning"), answer<ConfirmDialog>(h, d => d.ok(null)));
				// Coins, dino count and level the same on both sides.
				Assert.Equal(new long[] { coin, 3, 1, coin, 3 }, new long[] { dbm.tribeInfo.coin, dbm.tribeInfo.dinos.Count, dino(1).level, m.get("coin"), m.dinos.Count });

				// two tributes of 100 exp (one of its own evolution chain: a soul level) for 2 coins an exp
				dialogs.selectTributeDino.turnOn();
				waitShown(h, dialogs.dinoListDialog);
				dialogs.dinoListDialog.selectDino(dino(2));
				dialogs.dinoListDialog.selectDino(dino(3));
				dialogs.dinoListDialog.ok(null);
				// The list has closed, and the leveling dialog is back with both tributes.
				Assert.True(h.runUntil(() => !dialogs.dinoLevelingDialog.isHiding() && dialogs.dinoLevelingDialog.tributeDinoIDs.Count == 2, 300));
				dialogs.confirmLeveling.turnOn();
				// Each round taps once to move the animation on; the two tributes gone (one dino
				// left) marks the end.
				Assert.True(h.runUntil(() => { tapAway(h); return dbm.tribeInfo.dinos.Count == 1; }, 3000), "not leveled");
				// 200 exp from level 1: 50 to level 2, 100 to level 3, 50 left; 200 exp at 2 coins
				// is 400; dino 3 shares dino 1's static ID, so one soul level.
				Assert.Equal(new long[] { 3, 50, 1, coin - 400 }, new long[] { dino(1).level, dino(1).exp, dino(1).soulLevel, dbm.tribeInfo.coin });
				Assert.Equal(new long[] { 3, 50, 1, coin - 400, 1 }, new long[] { serverDino(m, 1, "level"), serverDino(m, 1, "exp"),
					serverDino(m, 1, "soulLevel"), m.get("coin"), m.dinos.Count });
				// one leveling, one step of the daily order to craft a dino (missions.dat group 21)
				Assert.Equal(new long[] { 1, 1 }, new long[] { dbm.missionCenter.missions.Find(x => x.groupID == 21).count,
					GameServer.Call.toLong(m.tasks.First(t => (int)t["groupId"] == 21)["number"]) });
			}
		}

		// the dino in a second zoo, the first one empty: the leveling's animation finds it past the empty zoo (the engine's
		// stand-in goes on past a coroutine that throws, printing the exception, where Unity would stop the flow there)
		[Fact]
		public void DinoLevelingInTheSecondZoo()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, new[] { dinoJson(1, 1, 2), dinoJson(2, 7) }, x =>
				{
					// A deep copy, so setting the new zoo's id, position and dino leaves zoo 1 as
					// it was; zoo 1 stays empty because no dino has zooID 1.
					JsonObject zoo = (JsonObject)x.dinoZoos[0].DeepClone();
					zoo["id"] = 2;
					zoo["positionID"] = 2;
					zoo["dinoInZoo"] = 1;
					x.dinoZoos.Add(zoo);
				});
				DinoDialogs dialogs = windows.dinoDialogs;
				// Found by its dino, not by index, since zoo 1 is empty.
				Zoo zoo2 = GameObject.Find("Managers").GetComponent<ZooManager>().zoos.Find(z => z.dino != null);
				zoo2.openZooDlg(zoo2.gameObject);
				waitShown(h, windows.houseDialogs.zooEditDlg);
				windows.houseDialogs.leveling.turnOn();
				waitShown(h, dialogs.dinoLevelingDialog);
				dialogs.selectTributeDino.turnOn();
				waitShown(h, dialogs.dinoListDialog);
				dialogs.dinoListDialog.selectDino(dino(2));
				dialogs.dinoListDialog.ok(null);
				Assert.True(h.runUntil(() => !dialogs.dinoLevelingDialog.isHiding() && dialogs.dinoLevelingDialog.tributeDinoIDs.Count == 1, 300));
				string errors = BattleTests.exceptions(() =>
				{
					dialogs.confirmLeveling.turnOn();
					Assert.True(h.runUntil(() => { tapAway(h); return dbm.tribeInfo.dinos.Count == 1; }, 3000), "not leveled");
				});
				Assert.True(errors == "", errors);
				// One tribute's 100 exp: 50 to level 2 and 50 left, so level 2.
				Assert.Equal(new long[] { 2, 2 }, new long[] { dino(1).level, serverDino(m, 1, "level") });
			}
		}

		[Fact]
		public void DinoGrowingThenEvolution()
		{
			using (GameHarness h = new GameHarness())
			{
				// a 1-star dino at level 10 with a full bar, the herb growing item of level 10 and the 5 bone relics of a 2-star
				GameServer.Member m = villager(h, new[] { dinoJson(1, 1, 1, 10, 500) }, (501, 1), (11, 5));
				DinoDialogs dialogs = windows.dinoDialogs;
				openZoo(h);
				waitShown(h, windows.houseDialogs.zooEditDlg);
				h.run(60);	// its pop-up over
				h.tap(GameHarness.listed("ZooEditDialog(Clone)/Growing"));
				waitShown(h, dialogs.dinoGrowingDialog);
				h.tap(GameHarness.listed("ConfirmButton"));
				Assert.True(h.runUntil(() => { tapAway(h); return dino(1).level == 11; }, 3000), "not grown");
				// The growing item used up and the bar reset past level 10.
				Assert.Equal(new long[] { 11, 0, 0 }, new long[] { dino(1).level, dino(1).exp, item(501) });
				Assert.Equal(new long[] { 11, 0, 0 }, new long[] { serverDino(m, 1, "level"), serverDino(m, 1, "exp"), serverItem(m, 501) });

				// Its result is not checked: the zoo is opened again either way.
				h.runUntil(() => !windows.isShowing(), 300);
				openZoo(h);
				waitShown(h, windows.houseDialogs.zooEditDlg);
				GameObject.Find("CameraPivot").transform.Find("MainCamera/MainLight").gameObject.AddComponent<Light>();	// the SLG scene's light
				h.tap(GameHarness.listed("ZooEditDialog(Clone)/Evolute"));
				waitShown(h, dialogs.dinoEvoluteDialog);
				h.tap(ScreenView.tapPoint(GameObject.Find("dinoEvoluteDisplay(Clone)/Confirm")).Value);	// the first: a Triceratops
				// Static ID 2 and all 5 relics spent; the level is kept at 11.
				Assert.True(h.runUntil(() => { tapAway(h); return dino(1).staticDataID == 2 && item(11) == 0; }, 3000), "not evolved");
				Assert.Equal(new long[] { 2, 11, 0 }, new long[] { serverDino(m, 1, "staticDataID"), serverDino(m, 1, "level"), serverItem(m, 11) });
				Assert.Equal(dbm.tribeInfo.tribalExp, m.get("tribalExp"));
			}
		}

		[Fact]
		public void DinoRuneOnAndOff()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, new[] { dinoJson(1, 1, 1) });	// the new member's two claw runes 100
				RuneEditDialog runes = windows.dinoDialogs.runeEditDialog;
				openZoo(h);
				waitShown(h, windows.houseDialogs.zooEditDlg);
				windows.houseDialogs.runeEdit.turnOn();
				waitShown(h, runes);
				// Taken before any rune, to compare against.
				int maxHP = Dino.getMaxHP(dino(1), dbm.dinoSettings[1], dbm), atk = Dino.getAtk(dino(1), dbm.dinoSettings[1], dbm, dbm.tribeInfo);

				// a claw rune dragged from the backpack onto the first slot
				h.run(60);	// the camera has come to the zoo
				Vector3 slot = ScreenView.tapPoint(runes.runeSlotDisplays[0].gameObject).Value;
				runes.startDragFromBackpack(dbm.tribeInfo.backpack.Find(x => x.type == 100));
				// The pointer held on the slot, so the drag's end drops the rune there.
				Input.feedMouse(slot, true);
				h.run(1);
				runes.stopDrag();
				h.run(10);
				// The rune adds 6 attack; one of the two claw runes is left.
				Assert.Equal(new[] { 100, 1, atk + 6 }, new[] { dino(1).runeID[0], item(100), Dino.getAtk(dino(1), dbm.dinoSettings[1], dbm, dbm.tribeInfo) });
				Assert.Equal(new long[] { 100, 1 }, new long[] { GameServer.Call.toLong(GameServer.Member.byId(m.dinos, 1)["runeID"][0]), serverItem(m, 100) });

				// dragged off the slot: back to the backpack for a soul gem
				int gems = dbm.tribeInfo.soulGem;
				runes.startDragFromSlot0(null, Vector2.zero);
				// Let go off the slot, which asks to take the rune off.
				Input.feedMouse(new Vector3(5, 5, 0), false);
				Assert.Equal(dbm.localeString("dialogs", "confirmRemoveRune"), answer<YesNoDialog>(h, d => d.yes(null)));
				Assert.True(h.runUntil(() => dino(1).runeID[0] == -1, 300));
				// Both runes back, one gem spent, max hp as before the rune.
				Assert.Equal(new[] { 2, gems - 1, maxHP }, new[] { item(100), dbm.tribeInfo.soulGem, Dino.getMaxHP(dino(1), dbm.dinoSettings[1], dbm) });
				Assert.Equal(new long[] { -1, 2, gems - 1 }, new long[] { GameServer.Call.toLong(GameServer.Member.byId(m.dinos, 1)["runeID"][0]), serverItem(m, 100), m.get("soulGem") });
			}
		}

		// the main menu's dino list: a dino of its second row (six in a row) chosen by a tap at its point on the screen,
		// where the first row's parts stand over it, and released; and more dino space bought
		[Fact]
		public void DinoListReleaseAndSpace()
		{
			using (GameHarness h = new GameHarness())
			{
				// Nine dinos, dino 9 of another chain (static 7), dino 1 in zoo 1.
				GameServer.Member m = villager(h, Enumerable.Range(1, 9).Select(i => dinoJson(i, i == 9 ? 7 : 1, i == 1 ? 1 : -1)).ToArray());
				DinoDialogs dialogs = windows.dinoDialogs;
				windows.open("menuDialogs", MenuDialogs.MenuDialogEntry.main);
				h.run(5);
				windows.menuDialogs.dinoList.turnOn();
				waitShown(h, dialogs.dinoListDialog);

				// The ninth entry, index 8: the third of the second row.
				h.tap(ScreenView.tapPoint(dialogs.dinoListDialog.transform.Find("ScrollField/scrollContent").Cast<Transform>().ElementAt(8).gameObject).Value);
				Assert.Equal(new[] { 9 }, dialogs.dinoListDialog.selectedDino);
				dialogs.sellDino.turnOn();
				Assert.Equal(string.Format(dbm.localeString("dialogs", "dinoInfo", "release", "confirm2"), dbm.localeString("dinos", 7, "name")), answer<YesNoDialog>(h, d => d.yes(null)));
				Assert.True(h.runUntil(() => dino(9) == null && m.dinos.Count == 8, 300), "not released");

				int gems = dbm.tribeInfo.soulGem, limit = dbm.tribeInfo.dinoLimit;
				dialogs.buyDinoPackage.turnOn();
				answer<YesNoDialog>(h, d => d.yes(null));
				// Ten more places for 2 soul gems.
				Assert.True(h.runUntil(() => m.get("dinoLimit") == limit + 10, 300), "no dino space");
				Assert.Equal(new long[] { limit + 10, gems - 2, gems - 2 }, new long[] { dbm.tribeInfo.dinoLimit, dbm.tribeInfo.soulGem, m.get("soulGem") });
			}
		}

		// a hurt dino put in the empty zoo, fed (it starts healing), then healed at once for a soul gem
		[Fact]
		public void DinoZooFeedAndHeal()
		{
			using (GameHarness h = new GameHarness())
			{
				JsonObject hurt = dinoJson(1, 1);
				hurt["hp"] = 0.5;
				GameServer.Member m = villager(h, new[] { hurt, dinoJson(2, 7) });
				openZoo(h);
				// Dino 1 has no zoo, so the empty zoo opens the dino list first.
				waitShown(h, windows.dinoDialogs.dinoListDialog);
				windows.dinoDialogs.dinoListDialog.selectDino(dino(1));
				windows.dinoDialogs.dinoListDialog.ok(null);
				waitShown(h, windows.houseDialogs.zooEditDlg);
				Assert.Equal(new long[] { 1, 1, 1 }, new long[] { dino(1).dinoZooID, serverDino(m, 1, "dinoZooID"), GameServer.Call.toLong(m.dinoZoos[0]["dinoInZoo"]) });

				int coin = dbm.tribeInfo.coin, gems = dbm.tribeInfo.soulGem;
				DinoFeedPanel feed = windows.houseDialogs.zooEditDlg.transform.Find("DinoInfoArea/FeedPanel").GetComponent<DinoFeedPanel>();
				feed.feed(null);
				// A healing speed above 0 marks the dino fed on the server.
				Assert.True(h.runUntil(() => serverNum(m, 1, "healingSpeed") > 0, 300), "not fed");
				Assert.Equal(new long[] { coin - 10, coin - 10 }, new long[] { dbm.tribeInfo.coin, m.get("coin") });
				// At hp 0.5 a feeding takes half of 60 s, so at most 30 s less the frames run
				// since.
				Assert.InRange(Dino.getRecoverTime(dino(1)), 25f, 30f);

				feed.speedupSoulgem(null);
				// The speed-up's price in the text: one soul gem.
				Assert.Equal(string.Format(dbm.localeString("dialogs", "confirmSpeedupHealing"), 1), answer<ConfirmSpendSoulgemDialog>(h, d => d.yes(null)));
				Assert.True(h.runUntil(() => Dino.getHP(dino(1)) == 1f && serverNum(m, 1, "hp") == 1, 300), "not healed");
				Assert.Equal(new long[] { gems - 1, gems - 1 }, new long[] { dbm.tribeInfo.soulGem, m.get("soulGem") });
			}
		}

		// the dino in the zoo locked and renamed; an empty name is refused by the server and the village read again
		[Fact]
		public void DinoZooLockAndRename()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, new[] { dinoJson(1, 1, 1) });
				openZoo(h);
				waitShown(h, windows.houseDialogs.zooEditDlg);
				windows.houseDialogs.lockDino.turnOn();
				Assert.True(h.runUntil(() => (bool)GameServer.Member.byId(m.dinos, 1)["isLocked"], 300), "not locked");
				Assert.True(dino(1).isLocked);

				h.run(60);	// the camera's slide to the pen over (a tap while it moves is a drag)
				h.tap(GameHarness.listed("DinoInfoArea/EditNickname"));
				// An empty name, which the server refuses.
				answer<InputDialog>(h, d => { d.inputBox.content = ""; d.yes(null); });
				// Only the start is compared, since more text may follow.
				Assert.StartsWith(dbm.localeString("connection", "checkDataFailed"), answer<ConfirmDialog>(h, d => d.ok(null)));
				// Leaving the SLG scene shows the village is being read again.
				Assert.True(h.runUntil(() => GameHarness.scene != "SLG", 600), "not read again");
				h.waitForVillage();
				Assert.Equal("default", dino(1).nickname);

				openZoo(h);	// member.dat read again has not seen the pen's guide: it stands over the dialog and takes its taps
				waitShown(h, windows.houseDialogs.gameIllustrationDialog);
				h.run(60);
				// No tap point: the guide covers the button.
				Assert.Null(ScreenView.tapPoint(GameObject.Find("DinoInfoArea/EditNickname")));
				h.tap(GameHarness.listed("InfoCloseBtn"));
				h.run(5);
				h.tap(GameHarness.listed("DinoInfoArea/EditNickname"));
				answer<InputDialog>(h, d => { d.inputBox.content = "Rex"; d.yes(null); });
				Assert.True(h.runUntil(() => (string)GameServer.Member.byId(m.dinos, 1)["nickname"] == "Rex", 300), "not renamed");
				Assert.Equal("Rex", dino(1).nickname);
			}
		}

		[Fact]
		public void DinoRulesGainExp()
		{
			using (new GameHarness())
			{
				DatabaseManager dbm = tables();
				DinoStaticInfoObject trike = dbm.dinoSettings[1];	// 1 star, maxLevel 20
				// across level boundaries: 50 to level 2, 100 to level 3, 50 left; the dino given stays as it was
				DinoDynamicInfoObject young = rulesDino(1, 1, 0);
				DinoDynamicInfoObject grown = Dino.gainExp(young, trike, dbm, 200);
				Assert.Equal(new[] { 3, 50 }, new[] { grown.level, grown.exp });
				Assert.Equal(new[] { 1, 0 }, new[] { young.level, young.exp });
				// at a multiple of 10 the levels stop (growing passes it) with a full bar
				DinoDynamicInfoObject ten = Dino.gainExp(rulesDino(1, 9, 0), trike, dbm, 5000);
				// The bar is full at level 10, and the rest of the 5000 exp is gone.
				Assert.Equal(new[] { 10, Dino.getMaxExp(ten, trike) }, new[] { ten.level, ten.exp });
				// at max level nothing but a full bar
				DinoDynamicInfoObject top = Dino.gainExp(rulesDino(1, 20, 900), trike, dbm, 400);
				// 900 + 400 is capped at the full bar of 1000.
				Assert.Equal(new[] { 20, 1000 }, new[] { top.level, top.exp });
			}
		}

		[Fact]
		public void DinoRulesHPRecovery()
		{
			using (new GameHarness())
			{
				DinoStaticInfoObject trike = tables().dinoSettings[1];
				DinoDynamicInfoObject hurt = rulesDino(1, 1, 0);
				hurt.hp = 0.5f;
				// unfed: hp stays, nothing to wait for; a feeding would take half of 60 s
				Assert.Equal(0.5f, Dino.getHP(hurt));
				Assert.Equal(0f, Dino.getRecoverTime(hurt));
				// Half the bar in 30 s: a whole bar takes 60 s.
				Assert.InRange(Dino.getFeedTime(hurt, trike), 29.9f, 30.1f);
				// fed 15 s ago: a quarter back, 15 s to go
				hurt.healingSpeed = Dino.getHealingSpeed(hurt, trike);
				// now counts milliseconds: 15000 is 15 s, a quarter of the bar, so 0.5 becomes
				// 0.75.
				hurt.startHealingTime = DatabaseManager.now - 15000;
				Assert.InRange(Dino.getHP(hurt), 0.74f, 0.76f);
				Assert.InRange(Dino.getRecoverTime(hurt), 14.5f, 15.5f);
				// fed a minute ago: full, and no more
				hurt.startHealingTime = DatabaseManager.now - 60000;
				Assert.Equal(1f, Dino.getHP(hurt));
				Assert.Equal(0f, Dino.getRecoverTime(hurt));
			}
		}

		[Fact]
		public void DinoRulesEvolutionChains()
		{
			using (new GameHarness())
			{
				DatabaseManager dbm = tables();
				// the star level at the end of the chain: 1 -> 2 -> 3 (3 stars), 7 -> 8 (2), 9 -> 10 -> 11 (5), 12 alone (5)
				Assert.Equal(new[] { 3, 3, 3, 2, 5, 5 }, new[] { 1, 2, 3, 7, 9, 12 }.Select(id => Dino.getMaxStarLevel(id, dbm)).ToArray());
				Assert.True(Dino.isSameEvoGroup(1, 3, dbm));
				Assert.True(Dino.isSameEvoGroup(5, 4, dbm));
				Assert.False(Dino.isSameEvoGroup(1, 7, dbm));
				Assert.False(Dino.isSameEvoGroup(12, 6, dbm));
			}
		}

		// the game's DatabaseManager with the dino table, as the rules read it
		static DatabaseManager tables()
		{
			// Only the dino table is parsed, so only the dino rules can be read from it.
			DatabaseManager dbm = new GameObject("Database").AddComponent<DatabaseManager>();
			dbm.parseDinoData(Resources.Load<TextAsset>("StaticData/dino.dat").text);
			return dbm;
		}

		static DinoDynamicInfoObject rulesDino(int staticID, int level, int exp)
		{
			// Id 1, no zoo (-1), unlocked, full hp, not healing, no runes.
			return new DinoDynamicInfoObject(1, "", staticID, -1, false, exp, level, 0, 1f, 0L, 0f, new int[0]);
		}
	}
}
