// The battles as a user plays them from the village, against the game server's stand-in: a PvP attack, a PvE stage,
// a friendly practice, the defence report, battle log, replay and revenge of the one attacked,
// and the game's message when no dino can fight; then the rules they rest on: damage types against defences, the seeded
// random that lets a replay play its battle again, the end conditions and the reward sums.
// The blows land on the blank skeletons' keyed events and go through the Player's battle prefabs: the battles are left
// to the game's own code; the rules' tests deal their hits through DamageController.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests
	{
		static DatabaseManager dbm { get { return DatabaseManager.getRuntime(); } }
		static WindowManager windows { get { return WindowManager.getRuntime(); } }
		static PvPDialogs pvp { get { return windows.pvpDialogs; } }

		// a player past the tutorial (today's bonus taken) whose first dino is in the zoo, so it can fight
		internal static GameServer.Member member(GameHarness h, string name, string evreVioId, int country = 1)
		{
			lock (h.server.state)
			{
				GameServer.Member m = h.server.state.newMember(name, country, evreVioId, GameServer.Server.now);
				m.tasks.Remove(m.tasks.First(t => num(t["groupId"]) == 1000));
				m.tribe["dailyLogin"]["receiveTime"] = GameServer.Server.now;
				m.dinos[0]["dinoZooID"] = m.dinoZoos[0]["id"].DeepClone();
				m.dinoZoos[0]["dinoInZoo"] = m.dinos[0]["id"].DeepClone();
				return m;
			}
		}

		// the game started afresh on the phone, signed in as that player, in the village
		internal static void login(GameHarness h, GameServer.Member m)
		{
			h.restartAs(m.evreVioId);
			inVillage(h);
			Environment.SetEnvironmentVariable("GAME_EVREVIO_ID", null);	// signed in: the next test's phone has the default user
			Assert.Equal(m.id, dbm.id);
		}

		static void inVillage(GameHarness h)
		{
			h.waitForVillage();
			h.run(60);
		}

		// the user closes what the village opens on entering (announcements, defence reports)
		static void closeDialogs(GameHarness h)
		{
			while (h.runUntil(() => windows.isShowing(), 60))
				Assert.True(h.runUntil(() =>
				{
					windows.menuDialogs.exit.turnOn();
					windows.pvpDialogs.exit.turnOn();
					return !windows.isShowing();
				}, 300), "a dialog stays");
		}

		// a tap on the object: its listener's tap delegates
		static void press(GameHarness h, string path)
		{
			Assert.True(h.runUntil(() => GameObject.Find(path) != null, 600), "not on the screen: " + path);
			GameObject.Find(path).GetComponent<UIEventListener>().OnTap();
			h.run(10);
		}

		static void press(GameHarness h, Component c)
		{
			c.GetComponent<UIEventListener>().OnTap();
			h.run(10);
		}

		static bool showing(string path)
		{
			GameObject g = GameObject.Find(path);
			return g != null && (g.GetComponent<UIComponent>() == null || !g.GetComponent<UIComponent>().isHiding());
		}

		static void waitFor(GameHarness h, string path)
		{
			Assert.True(h.runUntil(() => showing(path), 3000), "not shown: " + path);
		}

		static void waitFor(GameHarness h, UIComponent dialog)
		{
			Assert.True(h.runUntil(() => !dialog.isHiding(), 3000), "not shown: " + dialog.name);
		}

		static string confirmed(GameHarness h)
		{
			waitFor(h, "ConfirmDialog(Clone)");
			string text = GameObject.Find("ConfirmDialog(Clone)/Label").GetComponent<TextMeshEx>().text;
			press(h, "ConfirmDialog(Clone)/OkButton");
			return text;
		}

		// the exceptions that the game's scripts threw meanwhile (the engine logs them)
		internal static string exceptions(Action run)
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				run();
			}
			finally
			{
				Console.SetOut(console);
			}
			return string.Join("\n", log.ToString().Split('\n').Where(l => l.StartsWith("[Error]") && (l.Contains("Exception") || l.Contains("no receiver"))));
		}

		static long num(JsonNode n)
		{
			return GameServer.Call.toLong(n);
		}

		static long value(GameHarness h, GameServer.Member m, string key)
		{
			lock (h.server.state) return num(m.tribe[key]);
		}

		// the opponent shown, then Attack and the first dino: the battle scene, until the battle is on
		static PVPGameManager attack(GameHarness h, DinoSelectDialog dinos)
		{
			if (pvp != null && dinos == pvp.dinoSelectDialog)
			{
				waitFor(h, pvp.pvpOpponentSelectDialog);
				press(h, pvp.pvpOpponentSelectDialog.transform.Find("BottomRight/Attack"));
			}
			waitFor(h, dinos);
			press(h, dinos.transform.Find("OKButton"));
			// attacked lately: yes to breaking the protection
			if (h.runUntil(() => showing("YesNoDialog(Clone)"), 30))
				press(h, "YesNoDialog(Clone)/YesButton");
			PVPGameManager gm = null;
			Assert.True(h.runUntil(() => GameHarness.scene == "PVPTest" && (gm = PVPGameManager.getRuntime()) != null
				&& gm.gameStep == PVPGameManager.PVPGameStep.GamePlay, 6000), "no battle: " + GameHarness.scene);
			return gm;
		}

		// the battle left to itself: its end, the result on the screen
		static void fight(GameHarness h, PVPGameManager gm)
		{
			Assert.True(h.runUntil(() => gm.gameStep == PVPGameManager.PVPGameStep.GameEnd, 5000), "no end: " + gm.gameStep);
		}

		// the battle played as a user would, to its end: the charm and angry points tapped where they come to rest once thrown
		// out of a hit house, a soldier sent in whenever the charm pays for one, the dino's skill once its anger is full
		static int play(GameHarness h, PVPGameManager gm)
		{
			string buttons = "CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/";
			int skills = 0;
			HashSet<Transform> thrown = new HashSet<Transform>();	// a fallen house's points lie on
			Assert.True(h.runUntil(() =>
			{
				if (gm.gameStep != PVPGameManager.PVPGameStep.GamePlay)
					return gm.gameStep == PVPGameManager.PVPGameStep.GameEnd;
				thrown.UnionWith(GameObject.Find("HouseLayer").transform.GetComponentsInChildren<CreatCharmPointController>().SelectMany(c => c.items));
				thrown.RemoveWhere(i => i == null);
				Transform point = thrown.FirstOrDefault(i => i.GetComponent<Rigidbody2D>().gravityScale == 0f && ScreenView.tapPoint(i.gameObject) != null);
				if (point != null)
					h.tap(ScreenView.tapPoint(point.gameObject).Value);
				else if (gm.dino.angerPoint >= gm.dino.angerPointMax && GameHarness.tapPoint(buttons + "Skill/skillButtonEventListener") != null)
				{
					h.tap(buttons + "Skill/skillButtonEventListener");
					skills += gm.dino.angerPoint == 0 ? 1 : 0;
				}
				else if (gm.pvpSoldierCreateManager.soldierCharmPoint >= gm.pvpSoldierCreateManager.creatSoldierCharmPoint_1)
					h.tap(buttons + "Soldier_01");
				return false;
			}, 5000), "no end: " + gm.gameStep);
			return skills;
		}

		// the result's OK: back where the battle was chosen
		static void leave(GameHarness h, string scene)
		{
			waitFor(h, "BattleResultDialog/OkButton");
			press(h, "BattleResultDialog/OkButton");
			Assert.True(h.runUntil(() => GameHarness.scene == scene, 3000), "not back: " + GameHarness.scene);
			h.run(60);
		}

		// from the village: combat, PvP (100 coins), the opponent found
		static PVPGameManager searchAndAttack(GameHarness h)
		{
			closeDialogs(h);
			press(h, windows.naviBars.combatNaviBar.combatBtn);
			press(h, pvp.combatModeSelectDialog.transform.Find("PVP_BG/PvPbutton"));
			return attack(h, pvp.dinoSelectDialog);
		}

		// the hits that the art would deal: enough damage to every house of the opponent
		static void destroyHouses(PVPGameManager gm)
		{
			foreach (PVPHouse house in GameObject.Find("HouseLayer").transform.GetComponentsInChildren<PVPHouse>())
				hit<DamageS_OnceHit>(house.GetComponent<DamageController>(), 100000);
		}

		static bool hit<T>(DamageController target, float damage) where T : DamageSender
		{
			T sender = target.gameObject.AddComponent<T>();
			sender.damageSetting(damage);
			return target.addDamage(sender);
		}

		// the PvP attack ----------------------------------------------------------------------------------------------

		[Fact]
		public void BattlePvPAgainstASearchedOpponent()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member rival = member(h, "Rival", "7001", 2);
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				login(h, me);
				PVPGameManager gm = searchAndAttack(h);
				Assert.Equal("Rival", dbm.pvpSetInfoObject.memberName);
				Assert.Equal(rival.id, dbm.enemyTribeInfo.memberID);
				// soldiers sent in with the first soldier button (the 8 charm points of the start pay for four)
				string errors = exceptions(() =>
				{
					for (int i = 0; i < 4; i++)
						h.tap("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/Soldier_01");
					h.run(120);
				});
				Assert.Equal(4, gm.pvpSoldierCreateManager.getAllSoldier().Count);
				Assert.True(errors == "", errors);
				// at the house, each soldier strikes at each of its blows, not at its first only
				h.run(120);
				Assert.NotEmpty(gm.pvpSoldierCreateManager.getAllSoldier());
				Assert.All(gm.pvpSoldierCreateManager.getAllSoldier(), s => Assert.Single(s.GetComponents<AttackPattern_HitFirstHouse>()));
				// the battle left to the game: the dino's and the soldiers' blows bring every house down
				fight(h, gm);
				Assert.All(GameObject.Find("HouseLayer").transform.GetComponentsInChildren<HPController>(), hp => Assert.Equal(0f, hp.HP));
				Assert.True(gm.gameResultInfo.gameResult);
				Assert.Equal(1, dbm.combatResult.result);
				Assert.Equal(600, dbm.combatResult.attAddCoin);
				// the result shows its gifts, the loot and the exp among them
				waitFor(h, "BattleResultDialog/OkButton");
				Assert.Subset(ScreenView.lines().Where(l => l.Contains("PassGiftPanel/gifts/GiftAmount  ")).Select(l => l.Split('"')[1]).ToHashSet(), new HashSet<string> { "600", "4" });
				leave(h, "SLG");
				inVillage(h);
				// the server's credits: the search's 100 coins and the loot of 600, the win's exp (lv 1: 4) and rank (+3), the
				// system's summon points (the defender has none)
				Assert.Equal(3500, value(h, me, "coin"));
				Assert.Equal(4, value(h, me, "tribalExp"));
				Assert.Equal(3, value(h, me, "standingsPoint"));
				Assert.Equal(10, value(h, me, "summonPoint"));
				Assert.Equal(1, value(h, me, "pvpNum"));
				Assert.Equal(3500, dbm.tribeInfo.coin);
				Assert.Equal(4, dbm.tribeInfo.tribalExp);
				lock (h.server.state)
				{
					JsonObject log = (JsonObject)Assert.Single(rival.pvpLogs);
					Assert.Equal("Tester", log["attName"].ToString());
					Assert.Equal(1, num(log["result"]));
					Assert.Equal(600, num(log["defLoseCoin"]));
					Assert.True((bool)log["replay"]);
					Assert.True(h.server.state.replays.ContainsKey(num(log["id"])));
				}
			}
		}

		// the PvE stage -----------------------------------------------------------------------------------------------

		[Fact]
		public void BattlePvEStage()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				login(h, me);
				closeDialogs(h);
				press(h, windows.naviBars.combatNaviBar.combatBtn);
				press(h, pvp.combatModeSelectDialog.transform.Find("PVE_BG/PvEbutton"));
				Assert.True(h.runUntil(() => GameHarness.scene == "PVE" && GameObject.Find("PvEcaveScene/Map_1/Stage_1-1") != null, 6000), "no stage map");
				h.run(60);
				press(h, "PvEcaveScene/Map_1/Stage_1-1");
				// the stage's opening cutscene, line by line
				PvEDialogs pve = windows.pveDialogs;
				for (int i = 0; i < 60 && pve.pveStageSummaryDialog.isHiding(); i++)
				{
					GameObject next = GameObject.Find("PvEcaveScene/CutscenePlayer(Clone)/TalkBubble/NextLine");
					if (next != null)
						press(h, next.transform);
					h.run(20);
				}
				waitFor(h, pve.pveStageSummaryDialog);
				// the opening seen: told to the server
				Assert.True(h.runUntil(() => { lock (h.server.state) return num(me.tribe["pveStages"][0]) == 0; }, 300), "opening not told");
				press(h, pve.pveStageSummaryDialog.transform.Find("Attack"));
				PVPGameManager gm = attack(h, pve.dinoSelectDialog);
				Assert.Equal(0, dbm.pvpSetInfoObject.isPvP);
				Assert.Equal(new[] { 500, 5 }, dbm.pvpSetInfoObject.firstTimeGifts.Select(g => g.amount));
				// the battle played by a new member's dino: the stage cleared, the houses gone as they fell (the totem falls last),
				// the houses' skills (a boulder) and the blows reaching what receives them, the dino's skill once its anger is full
				int skills = 0;
				string errors = exceptions(() => skills = play(h, gm));
				Assert.True(errors == "", errors);
				Assert.True(gm.gameResultInfo.gameResult);
				Assert.True(skills > 0, "no skill");
				Assert.Equal((int)DatabaseManager.HouseType.totem, GameObject.Find("HouseLayer").transform.GetComponentsInChildren<PVPHouse>().Single().houseInfo.type);
				leave(h, "PVE");
				// the first clear's gifts and the pass gifts (500 and 150 coins ...), the stars of the stage's challenges met
				int stars = gm.scorerController.checkStarNumber();
				Assert.InRange(stars, 1, 4);
				lock (h.server.state)
				{
					Assert.Equal(stars, num(me.tribe["pveStages"][0]));
					Assert.Equal(3650, num(me.tribe["coin"]));
					Assert.Null(me.battle);
				}
				Assert.Equal(stars, dbm.tribeInfo.pveProgress[0]);
			}
		}

		// the friendly practice ---------------------------------------------------------------------------------------

		[Fact]
		public void BattleFriendlyPractice()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member friend = member(h, "Buddy", "7002", 2);
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				lock (h.server.state)
				{
					me.friends.Add(friend.id);
					friend.friends.Add(me.id);
				}
				login(h, me);
				closeDialogs(h);
				press(h, windows.naviBars.menuNaviBar.menuBtn);
				press(h, windows.menuDialogs.mainMenuDialog.transform.Find("FriendList"));
				// the friend picked on the list (its action bubble), then Spar
				FriendListPage list = windows.menuDialogs.friendDialog.friendListPage;
				list.target = dbm.socialHub.myFriendList.First(f => f.name == "Buddy");
				press(h, list.transform.Find("FriendListActions/Practice"));
				PVPGameManager gm = attack(h, pvp.dinoSelectDialog);
				Assert.Equal(3, dbm.pvpSetInfoObject.isPvP);
				Assert.Equal("Buddy", dbm.pvpSetInfoObject.memberName);
				// a soldier sent in (2 of the 8 charm points), then called back: it leaves with half its cost back
				h.tap("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/Soldier_01");
				h.run(30);
				h.tap("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/Soldier_Retreat");
				Assert.True(h.runUntil(() => gm.pvpSoldierCreateManager.soldierCharmPoint == 7, 300), "no refund");
				Assert.Empty(gm.pvpSoldierCreateManager.getAllSoldier());
				// the dino left alone against the houses: lost
				fight(h, gm);
				Assert.False(gm.gameResultInfo.gameResult);
				leave(h, "SLG");
				inVillage(h);
				// nothing lost, the practice's friendly points won; the friend was not attacked
				Assert.Equal(GameServer.Member.friendlyPoints, value(h, me, "friendlyPoint"));
				Assert.Equal(3000, value(h, me, "coin"));
				Assert.Equal(GameServer.Member.friendlyPoints, dbm.tribeInfo.friendlyPoint);
				lock (h.server.state) Assert.Empty(friend.pvpLogs);
			}
		}

		// the defence report ------------------------------------------------------------------------------------------

		// what another player's phone asks of the server: an API call as that member
		static JsonObject call(GameHarness h, GameServer.Member m, string api, JsonObject data)
		{
			data["member"] = new JsonObject { ["id"] = m.id, ["loginHash"] = m.loginHash };
			JsonObject reply = (JsonObject)JsonNode.Parse(GameServer.Server.decrypt(h.server.handle(api, GameServer.Server.encrypt(data.ToJsonString()))));
			Assert.True((bool)reply["isSuccess"], api + ": " + reply["responseType"].ToJsonString());
			return (JsonObject)reply["data"];
		}

		// the rival, on another phone, searches, finds the only other tribe and wins; the battle it sends is the recorded one
		// of Resources PVP/Replay (its soldiers fell at two points: the ghost fires); the coins the defender lost
		internal static long raid(GameHarness h, GameServer.Member rival)
		{
			JsonObject set = (JsonObject)call(h, rival, "PvpAction/readPvpList", new JsonObject { ["resourceType"] = 1 })["pvpSet"];
			Assert.Equal("Tester", set["memberName"].ToString());
			long pvpId = num(call(h, rival, "PvpAction/startPvp", new JsonObject { ["dinoId"] = 1 })["pvpId"]);
			call(h, rival, "PvpAction/endPvp", new JsonObject { ["pvpSet"] = new JsonObject
			{
				["id"] = pvpId, ["result"] = 1, ["totemCoin"] = set["totemCoin"].DeepClone(), ["dinoId"] = 1, ["dinoHp"] = 0.5,
				["houseCoin"] = set["houseCoin"].DeepClone(), ["pvpprocess"] = Resources.Load<TextAsset>("PVP/Replay").text,
			}});
			return num(set["maxCoin"]);
		}

		// the entry of the battle log (its scroll field's content lives under the camera)
		const string logEntry = "CameraPivot/WindowManager/pvpDialogs/combatRecordDialog/ScrollField/scrollContent/combatRecordDisplayPrefab(Clone)/";

		[Fact]
		public void BattleDefenceReportReplayAndRevenge()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member rival = member(h, "Rival", "7001", 2);
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				long lost = raid(h, rival);

				// the defence report on entering the village: what was lost
				login(h, me);
				waitFor(h, pvp.pvpNotificationDialog);
				PvPlogSummaryInfoObject log = Assert.Single(dbm.pvpLogs);
				Assert.Equal("Rival", log.attackerName);
				Assert.Equal(lost, log.defLoseCoin);
				Assert.Equal(lost, pvp.pvpNotificationDialog.loseCoin);
				Assert.Equal(3000 - lost, value(h, me, "coin"));

				// revenge from the report once it has counted up (its OK shows): the report marked, the attacker gets one; back
				// in the village, the top bars again
				const string report = "CameraPivot/WindowManager/pvpDialogs/pvpNotificationDialog/";
				Assert.True(h.runUntil(() => GameHarness.tapPoint(report + "OKButton") != null), "the report counts on");
				h.tap(report + "ScrollField/scrollContent/pvpNotificationPrefab(Clone)/Revenge");
				PVPGameManager revenge = attack(h, pvp.dinoSelectDialog);
				Assert.Equal(2, dbm.pvpSetInfoObject.isPvP);
				Assert.Equal("Rival", dbm.pvpSetInfoObject.memberName);
				fight(h, revenge);
				leave(h, "SLG");
				lock (h.server.state)
				{
					Assert.True((bool)me.pvpLogs[0]["revenge"]);
					JsonObject back = (JsonObject)Assert.Single(rival.pvpLogs);
					Assert.Equal("Tester", back["attName"].ToString());
				}
				closeDialogs(h);

				// the battle log from the top bar: its replay plays the recorded battle again, from its seed and its presses
				h.tap("CameraPivot/UIAnchors/TopLeft/combatNaviBar/recordBtn");
				waitFor(h, pvp.combatRecordDialog);
				h.tap(logEntry + "Replay");
				PVPGameManager replay = null;
				Assert.True(h.runUntil(() => GameHarness.scene == "PVPTest" && (replay = PVPGameManager.getRuntime()) != null
					&& replay.gameStep == PVPGameManager.PVPGameStep.GamePlay, 6000), "no replay");
				Assert.Equal(5, dbm.pvpSetInfoObject.isPvP);
				UnityEngine.Random.seed = dbm.replayInfo.randomSeed;
				Assert.Equal(Enumerable.Range(0, 301).Select(i => UnityEngine.Random.Range(0, 100)), replay.randomList);
				pressesPlayed(h, replay);
				fight(h, replay);
				Assert.Equal(dbm.replayInfo.result.gameResult, replay.gameResultInfo.gameResult);
				press(h, "CameraPivot/UIAnchors/TopRight/QuitButton");
				inVillage(h);
				Assert.Equal(me.id, dbm.tribeInfo.memberID);
			}
		}

		// the recorded presses at their frames: two soldiers, then their retreat (both gone)
		static void pressesPlayed(GameHarness h, PVPGameManager replay)
		{
			List<ButtonSaveInfo> presses = dbm.replayInfo.buttonActionList;
			Assert.True(h.runUntil(() => replay.gamePlayFrame > presses[1].buttonPressTime + 1, 3000));
			Assert.Equal(2, replay.pvpSoldierCreateManager.soldiersList.Count);
			Assert.True(h.runUntil(() => replay.gamePlayFrame > presses.Last().buttonPressTime
				&& replay.pvpSoldierCreateManager.soldiersList.Count == 0, 3000), "no retreat");
		}

		// the debug scene signs in a new account, past the tutorial as the developer's is -----------------------------

		static void debugScene(GameHarness h)
		{
			GlobalSettings.server = GlobalSettings.proxy;	// as the Player's settings have it
			h.server.state.pastTutorial = true;
			Application.LoadLevel("PVPTestDummy");
			Assert.True(h.runUntil(() => dbm != null && dbm.tribeInfo != null && dbm.tribeInfo.dinos.Count > 0, 3000), "not signed in");
			h.run(30);
		}

		// its "Quick Start" searches an opponent and attacks it with the first dino
		[Fact]
		public void BattleDebugSceneQuickStart()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member rival = member(h, "Rival", "7001", 2);
				debugScene(h);
				string errors = exceptions(() =>
				{
					h.tap(new Vector3(85f, 665f, 0f));	// the OnGUI button at (10, 10, 150, 90)
					PVPGameManager gm = null;
					Assert.True(h.runUntil(() => GameHarness.scene == "PVPTest" && (gm = PVPGameManager.getRuntime()) != null
						&& gm.gameStep == PVPGameManager.PVPGameStep.GamePlay, 3000), "no battle: " + GameHarness.scene);
					Assert.Equal(rival.id, dbm.enemyTribeInfo.memberID);
					fight(h, gm);
				});
				Assert.True(errors == "", errors);
			}
		}

		// its "DummyReplay" plays the recorded battle of Resources PVP/Replay
		[Fact]
		public void BattleDebugSceneReplay()
		{
			using (GameHarness h = new GameHarness())
			{
				debugScene(h);
				TribalInfoObject own = dbm.tribeInfo;
				h.tap(new Vector3(255f, 565f, 0f));	// the OnGUI button at (180, 110, 150, 90)
				PVPGameManager replay = null;
				Assert.True(h.runUntil(() => GameHarness.scene == "PVPTest" && (replay = PVPGameManager.getRuntime()) != null
					&& replay.gameStep == PVPGameManager.PVPGameStep.GamePlay, 3000), "no replay");
				Assert.Equal((int)PvpSceneState.TRY_DINO_REPLAY, dbm.pvpSetInfoObject.isPvP);
				Assert.Equal(new[] { 1, 1, 4 }, dbm.replayInfo.buttonActionList.Select(b => b.buttonType));
				pressesPlayed(h, replay);
				fight(h, replay);
				Assert.Equal(dbm.replayInfo.result.gameResult, replay.gameResultInfo.gameResult);
				press(h, "CameraPivot/UIAnchors/TopRight/QuitButton");
				Assert.True(h.runUntil(() => GameHarness.scene == "SLG", 3000), "not left: " + GameHarness.scene);
				Assert.Same(own, dbm.tribeInfo);
			}
		}

		// no dino in a zoo: the game's own message ------------------------------------------------------------------

		[Fact]
		public void BattleWithNoDinoToFightShowsTheGamesMessage()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				lock (h.server.state)
				{
					me.dinos[0]["dinoZooID"] = -1;
					me.dinoZoos[0]["dinoInZoo"] = -1;
				}
				login(h, me);
				closeDialogs(h);
				press(h, windows.naviBars.combatNaviBar.combatBtn);
				press(h, pvp.combatModeSelectDialog.transform.Find("PVP_BG/PvPbutton"));
				Assert.Equal(dbm.localeString("dialogs", "pvp", "noAvailableDino"), confirmed(h));
				Assert.Equal("SLG", GameHarness.scene);
				Assert.Equal(3000, value(h, me, "coin"));
				lock (h.server.state) Assert.Null(me.battle);
			}
		}

		// short of coins and soul gems for the next opponent, yes to the shop: back in the village with the shop over it, and
		// the combat menu opens again after it
		[Fact]
		public void BattleNextOpponentShortOfBothGoesToTheShop()
		{
			using (GameHarness h = new GameHarness())
			{
				member(h, "Rival", "7001", 2);
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				lock (h.server.state)
				{
					me.tribe["coin"] = 100;		// one search
					me.tribe["soulGem"] = 0;
				}
				login(h, me);
				closeDialogs(h);
				press(h, windows.naviBars.combatNaviBar.combatBtn);
				press(h, pvp.combatModeSelectDialog.transform.Find("PVP_BG/PvPbutton"));
				waitFor(h, pvp.pvpOpponentSelectDialog);
				press(h, pvp.pvpOpponentSelectDialog.transform.Find("BottomRight/Refresh"));
				waitFor(h, "YesNoDialog(Clone)");
				press(h, "YesNoDialog(Clone)/YesButton");
				waitFor(h, windows.storeDialogs.storeDialog);
				Assert.True(pvp.pvpOpponentSelectDialog.isHiding());
				Assert.True(Camera.main.transform.position.y < 50, "still over the opponent's tribe");
				windows.storeDialogs.exit.turnOn();
				h.run(60);
				press(h, windows.naviBars.combatNaviBar.combatBtn);
				waitFor(h, pvp.combatModeSelectDialog);
			}
		}

		// a battle given up: the dino's health at the quit, less half, on the phone and on the server alike; then a stage
		// started and given up, with the health it is given
		[Fact]
		public void BattleQuitTellsTheServerTheDinosHealth()
		{
			using (GameHarness h = new GameHarness())
			{
				member(h, "Rival", "7001", 2);
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				login(h, me);
				PVPGameManager gm = searchAndAttack(h);
				gm.dino.GetComponent<HPController>().setCurrentHP(0.8f);
				gm.quiteToSLG(null);
				Assert.True(h.runUntil(() => GameHarness.scene == "SLG", 3000), "not left: " + GameHarness.scene);
				inVillage(h);
				DinoDynamicInfoObject dino = dbm.tribeInfo.dinos[0];
				Assert.Equal(0.3, dino.hp, 3);
				lock (h.server.state) Assert.Equal(0.3, (double)me.dinos[0]["hp"], 3);

				dbm.StartCoroutine(dbm.startPvE(1, dino.id));
				Assert.True(h.runUntil(() => { lock (h.server.state) return me.battle != null; }, 600), "no stage battle");
				dbm.StartCoroutine(dbm.quitPVE(dino.id, 0.1f));
				Assert.True(h.runUntil(() => { lock (h.server.state) return me.battle == null; }, 600), "not given up");
				lock (h.server.state) Assert.Equal(0.1, (double)me.dinos[0]["hp"], 3);
			}
		}

		// the rules ----------------------------------------------------------------------------------------------------

		// an actor of 1000 HP under DamageController, as the battle scene makes them
		static DamageController actor(out HPController hp)
		{
			PVPGameManager manager = new GameObject("PVPManagers").AddComponent<PVPGameManager>();
			manager.enabled = false;
			GameObject hut = EngineLoop.CreatePlaceholder("House_0");
			hp = hut.AddComponent<HPController>();
			hp.setMaxHP(1000);
			hp.setCurrentHP(1f);
			DamageController damage = hut.AddComponent<DamageController>();
			EngineLoop.Frame();
			return damage;
		}

		[Fact]
		public void BattleRulesDamageTypesAgainstDefences()
		{
			using (new GameHarness())
			{
				HPController hp;
				DamageController target = actor(out hp);
				Assert.True(hit<DamageS_OnceHit>(target, 100));
				Assert.Equal(0.9f, hp.HP, 4);
				// a percent defence takes its part off the damage of its kind, and only of its kind
				Assert.True(hit<DamageS_DefenceFirePercent>(target, 0.5f));
				Assert.True(hit<DamageS_Fire>(target, 100));
				Assert.Equal(0.85f, hp.HP, 4);
				Assert.True(hit<DamageS_Rock>(target, 100));
				Assert.Equal(0.75f, hp.HP, 4);
				// a whole defence dodges the damage of its kind
				Assert.True(hit<DamageS_DefenceRock>(target, 1f));
				Assert.False(hit<DamageS_Rock>(target, 100));
				Assert.Equal(0.75f, hp.HP, 4);
				// a lasting harm shows on the actor until a clean-up removes it
				DamageS_Freeze freeze = target.gameObject.AddComponent<DamageS_Freeze>();
				freeze.damageSetting(1f);
				freeze.damageTimeSetting(3f);
				Assert.True(target.addDamage(freeze));
				Assert.Equal(DamageType.Freeze, target.checkDamageType());
				Assert.True(hit<DamageS_CleanUp>(target, 0));
				EngineLoop.Frame();
				Assert.Equal(DamageType.Normal, target.checkDamageType());
				// invincible: nothing lands
				Assert.True(hit<DamageS_Invincible>(target, 3f));
				Assert.Equal(DamageType.Invincible, target.checkDamageType());
				Assert.False(hit<DamageS_OnceHit>(target, 100));
				Assert.False(hit<DamageS_Fire>(target, 100));
				Assert.Equal(0.75f, hp.HP, 4);
			}
		}

		// a replay's random numbers come from the seed that the battle recorded, its presses at their frames
		[Fact]
		public void BattleRulesReplaySeedAndPresses()
		{
			using (GameHarness h = new GameHarness())
			{
				GameObject battle = new GameObject("PVPManagers");
				SaveGamePlay save = battle.AddComponent<SaveGamePlay>();
				TribalInfoObject tribe = new TribalInfoObject(LitJson.JsonMapper.ToObject(h.server.state.template["tribe"].ToJsonString()));
				save.setTribeInfo(tribe, tribe);
				save.setresultInfo(new GameResultInfo());
				save.setRandomSeed();
				List<int> recorded = Enumerable.Range(0, 301).Select(i => UnityEngine.Random.Range(0, 100)).ToList();
				save.buttonAction(new ButtonSaveInfo((int)PVPButtonFunction.Soldier01, 40));
				save.buttonAction(new ButtonSaveInfo((int)PVPButtonFunction.Skill, 90));
				save.buttonAction(new ButtonSaveInfo((int)PVPButtonFunction.Retreat, 90));
				ReplayInfoObject replay = new ReplayInfoObject(LitJson.JsonMapper.ToJson(save.createRePlayData()));
				UnityEngine.Random.seed = 12345;
				UnityEngine.Random.Range(0, 100);

				DatabaseManager db = new GameObject("Database").AddComponent<DatabaseManager>();
				db.replayInfo = replay;
				PlayGamePlay play = new GameObject("Replay").AddComponent<PlayGamePlay>();
				play.init();
				Assert.Equal(recorded, Enumerable.Range(0, 301).Select(i => UnityEngine.Random.Range(0, 100)));
				Assert.Equal(new[] { "1@40", "3@90", "4@90" }, replay.buttonActionList.Select(b => b.buttonType + "@" + b.buttonPressTime));
			}
		}

		// a defence report read again before it was shown (the mailbox refreshed, then the game back from the background)
		// is one report: what the raid took counts once
		[Fact]
		public void BattleRulesDefenceReportReadTwiceCountsOnce()
		{
			Mailbox mailbox = new GameObject("Database").AddComponent<Mailbox>();
			string report = "[{\"id\": 7, \"type\": 4, \"message\": \"12\"}]";
			mailbox.parseMail(report);
			mailbox.parseMail(report);
			Assert.Single(mailbox.defenceReports);
		}

		// the battle's ends: every house down (the totem last) is a win that brings the loot; the dino down is a loss
		[Fact]
		public void BattleRulesEndsAndRewardSums()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member rival = member(h, "Rival", "7001", 2);
				GameServer.Member me = member(h, "Tester", EvreVioSdk.defaultUserId.ToString());
				lock (h.server.state)
				{
					rival.tribe["summonPoint"] = 200;
					me.tribe["summonGem"] = 1;
				}
				login(h, me);
				PVPGameManager gm = searchAndAttack(h);
				PvPSetInfoObject set = dbm.pvpSetInfoObject;
				// the offer: 20% of the defender's 3000 coins, half by the totem's side, half by its one house; 10% of its SP
				Assert.Equal(300, set.totemCoin);
				Assert.Equal(new[] { 300 }, set.houseCoin.Select(x => x.coin + x.profit));
				Assert.Equal(600, set.maxCoin);
				Assert.Equal(20, set.deffSummonPoint);
				Assert.Equal(10, set.systemSummonPoint);
				destroyHouses(gm);
				fight(h, gm);
				Assert.True(gm.gameResultInfo.gameResult);
				Assert.Equal(1, dbm.combatResult.result);
				Assert.Equal(600, dbm.combatResult.attAddCoin);
				Assert.Equal(30, dbm.combatResult.attAddSummonPoint);
				Assert.Equal(1, dbm.combatResult.attAddSummonGem);
				leave(h, "SLG");
				// applied alike by the village and the server: search -100, loot +600; SP; a gem taken from the defender
				Assert.Equal(3500, dbm.tribeInfo.coin);
				Assert.Equal(30, dbm.tribeInfo.summonPoint);
				Assert.Equal(3500, value(h, me, "coin"));
				Assert.Equal(30, value(h, me, "summonPoint"));
				Assert.Equal(2, value(h, me, "summonGem"));
				Assert.Equal(3, value(h, me, "standingsPoint"));
				Assert.Equal(2400, value(h, rival, "coin"));
				Assert.Equal(180, value(h, rival, "summonPoint"));
				Assert.Equal(2, value(h, rival, "summonGem"));
				lock (h.server.state)
				{
					JsonObject log = (JsonObject)Assert.Single(rival.pvpLogs);
					Assert.Equal(1, num(log["result"]));
					Assert.Equal(600, num(log["defLoseCoin"]));
					Assert.Equal(20, num(log["deffLoseSummonPoint"]));
				}

				// the dino down: lost, whatever time is left
				closeDialogs(h);
				press(h, windows.naviBars.combatNaviBar.combatBtn);
				press(h, pvp.combatModeSelectDialog.transform.Find("PVP_BG/PvPbutton"));
				gm = attack(h, pvp.dinoSelectDialog);
				Assert.NotEqual("Rival", dbm.pvpSetInfoObject.memberName);	// attacked 4 h ago: protected
				hit<DamageS_OnceHit>(gm.dino.damageController, 100000);
				Assert.True(h.runUntil(() => gm.gameStep >= PVPGameManager.PVPGameStep.GameOver, 60), "no end");
				Assert.Equal(PVPDino.AttackerState.dead, gm.dino.state);
				Assert.False(gm.gameResultInfo.gameResult);
				fight(h, gm);
				leave(h, "SLG");
				Assert.Equal(0f, dbm.tribeInfo.dinos[0].hp);
			}
		}
	}
}
