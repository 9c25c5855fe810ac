// The menus, one test a job as a user gets to it from the title screen into the village, against the game
// server's stand-in: the store, the black market, the main menu, the options, the daily bonus, the missions, the
// announcements, the tutorial and the local notifications. Then the rules they rest on: the daily bonus's day and
// reset hour, mission progress and gift claiming, the censored-word filter and the unpaid purchase.
// A tap here is what the tapped object's listener does (UIEventListener.OnTap): the scene's placeholders put the
// buttons of a dialog on one spot.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		const string menus = "WindowManager/menuDialogs/";

		/// <summary>
		/// Fetched on every use rather than kept, so a test that goes back through the title or
		/// Login still reaches what getRuntime gives then.
		/// </summary>
		static DatabaseManager dbm { get { return DatabaseManager.getRuntime(); } }
		static WindowManager windows { get { return WindowManager.getRuntime(); } }

		// the SDK's test user as a member of the server, set up by `prepare`, from the title into the village; today's
		// bonus taken and the day's resets done, the tutorial over, unless `prepare` says otherwise
		static GameServer.Member villager(GameHarness h, Action<GameServer.Member> prepare = null, bool tutorialDone = true)
		{
			GameServer.Member m;
			// The server's state is shared with its request handling, so every read and write of
			// it in these tests holds this lock.
			lock (h.server.state)
			{
				// The member's id is the SDK's default user id, so the title's sign-in finds this
				// member.
				m = h.server.state.newMember("Tester", 1, EvreVioSdk.defaultUserId.ToString(), GameServer.Server.now);
				if (tutorialDone)
					m.tasks.Remove(tutorialTask(m));
				// A bonus taken now, with resets done now, means entering gives no bonus and no
				// day rollover.
				m.tribe["dailyLogin"]["receiveTime"] = GameServer.Server.now;
				m.lastRollover = GameServer.Server.now;
				if (prepare != null)
					prepare(m);
			}
			h.startTitle();
			h.tap("TitlePage/startClick");
			h.waitForVillage();
			// These frames let the village's entering work, such as the announcements, start.
			h.run(60);
			return m;
		}

		// the user closes what the village opens on entering (the day's announcements)
		static void closeDialogs(GameHarness h)
		{
			// This loops because dialogs can open one after another. It ends once none shows
			// within 60 frames.
			while (h.runUntil(() => windows.isShowing(), 60))
			{
				// The exit is turned on directly, not tapped, so it works whatever dialog is in
				// front.
				windows.menuDialogs.exit.turnOn();
				Assert.True(h.runUntil(() => !windows.isShowing(), 60), "a dialog stays");
			}
		}

		static void press(GameHarness h, Component c)
		{
			c.GetComponent<UIEventListener>().OnTap();
			// Three frames let the listener's work be taken in.
			h.run(3);
		}

		static void press(GameHarness h, string path)
		{
			Assert.True(h.runUntil(() => GameObject.Find(path) != null, 300), "no " + path);
			// The object is found again after the wait, because it may not have existed before.
			press(h, GameObject.Find(path).transform);
		}

		// the main menu from the navigation bar, then one of its buttons
		static void mainMenu(GameHarness h, string button)
		{
			press(h, windows.naviBars.menuNaviBar.menuBtn);
			Assert.True(h.runUntil(() => !windows.menuDialogs.mainMenuDialog.isHiding(), 60), "no main menu");
			press(h, menus + "mainMenuDialog/" + button);
		}

		static bool showing(string path)
		{
			GameObject g = GameObject.Find(path);
			// A found object counts only when it is not hiding. It must carry a UIComponent.
			return g != null && !g.GetComponent<UIComponent>().isHiding();
		}

		// the system dialog's text once it shows, then its OK
		static string confirm(GameHarness h)
		{
			Assert.True(h.runUntil(() => showing("ConfirmDialog(Clone)"), 600), "no confirm dialog");
			// The text is read before OK is pressed, because OK closes the dialog.
			string text = GameObject.Find("ConfirmDialog(Clone)/Label").GetComponent<TextMeshEx>().text;
			press(h, "ConfirmDialog(Clone)/OkButton");
			return text;
		}

		// a name typed into the account dialog's box, then its OK
		static void rename(GameHarness h, string name)
		{
			// The text is fed before the box is pressed, so the box takes it when it opens the
			// keyboard.
			TouchScreenKeyboard.feedText(name);
			press(h, menus + "accountResetDialog/InputBox");
			press(h, menus + "accountResetDialog/YesButton");
		}

		static JsonNode tutorialTask(GameServer.Member m)
		{
			// This is null for a member whose tutorial task was removed.
			return m.tasks.FirstOrDefault(t => num(t["groupId"]) == GameServer.Progress.tutorialGroup);
		}

		static long num(JsonNode n)
		{
			return GameServer.Call.toLong(n);
		}

		static long serverValue(GameHarness h, GameServer.Member m, string key)
		{
			lock (h.server.state) return num(m.tribe[key]);
		}

		// 50 soul gems for 5000 coins and the pack's 500 more
		[Fact]
		public void storeExchangesSoulGemsForCoins()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				closeDialogs(h);
				StoreDialogs store = windows.storeDialogs;
				// Tapped at the point the screen lists rather than through the listener.
				h.tap(GameHarness.listed("menuNaviBar/dailiBonusBtn"));	// the top bar's shop (MenuNaviBar.openDailiBonusDialog)
				Assert.True(h.runUntil(() => !store.storeDialog.isHiding(), 300), "no shop");
				press(h, store.storeDialog.soulStoneBtn);
				Assert.True(h.runUntil(() => !store.soulStoneExchangeDialog.isHiding(), 300), "no exchange");
				SoulStoneExchangeDisplay display = store.soulStoneExchangeDialog.GetComponentsInChildren<SoulStoneExchangeDisplay>().First(d => d.infoObject.amount == 50);
				// 5500 is the 5000 coins plus the pack's 500.
				Assert.Equal(5500, display.infoObject.gifts[0].offer);

				h.tap(ScreenView.tapPoint(display.buyButton.gameObject).Value);	// the user's tap, inside the list
				Assert.Equal(dbm.localeString("dialogs", "shop", "buyCoinSucceeded"), confirm(h));
				h.run(10);
				Assert.Equal(50, dbm.tribeInfo.soulGem);
				// 3000 is the new member's coins.
				Assert.Equal(3000 + 5500, dbm.tribeInfo.coin);
				Assert.Equal(50, serverValue(h, m, "soulGem"));
				// the 50 soul gems spent reach the spending event's first goal: 1000 coins more on the server
				Assert.Equal(3000 + 5500 + 1000, serverValue(h, m, "coin"));
			}
		}

		// a good bought, the goods drawn again for a soul gem, 20 dino pieces made a dino by a tap on Exchange
		[Fact]
		public void blackMarketSellsRefreshesAndExchangesPieces()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, x =>
				{
					// 25 pieces of item 1004: after the 20 used to make a dino, 5 remain.
					GameServer.State.addItem(x.tribe, 1004, 25);
					x.tribe["friendlyPoint"] = 100;
				});
				closeDialogs(h);
				MenuDialogs menu = windows.menuDialogs;
				mainMenu(h, "Market");
				Assert.True(h.runUntil(() => dbm.marketGoods.Count == 6, 300), "no goods");
				// Type 1 is paid in coins and type 2 in soul gems, as the checks below subtract
				// them.
				int good = dbm.marketGoods.FindIndex(g => g.resourceType == 1 || g.resourceType == 2);
				if (good < 0)
					good = dbm.marketGoods.FindIndex(g => g.resourceType == 4);	// an hour with none: one for friend points
				MarketItemInfoObject item = dbm.marketGoods[good];
				// Read before the purchase so that what it cost can be worked out.
				int gems = dbm.tribeInfo.soulGem, coin = dbm.tribeInfo.coin;
				menu.marketDialog.marketPage.buy(good);
				h.run(30);
				Assert.True(item.bought);
				int paidGems = item.resourceType == 2 ? item.resourceAmount : 0;
				lock (h.server.state)
				{
					Assert.Equal(gems - paidGems, num(m.tribe["soulGem"]));
					Assert.Equal(coin - (item.resourceType == 1 ? item.resourceAmount : 0), num(m.tribe["coin"]));
				}

				press(h, menus + "marketDialog/MarketPage/RefreshBtn");
				// A refreshed list no longer holds the good that was bought.
				Assert.True(h.runUntil(() => !dbm.marketGoods.Contains(item), 300), "not refreshed");
				h.run(5);
				// The refresh costs one soul gem on top of what the purchase cost.
				Assert.Equal(gems - 1 - paidGems, dbm.tribeInfo.soulGem);
				Assert.Equal(dbm.tribeInfo.soulGem, serverValue(h, m, "soulGem"));
				Assert.All(dbm.marketGoods, g => Assert.False(g.bought));

				press(h, menus + "marketDialog/DinoExchangePageBtn");
				// Kept before the exchange so that its amount can be read after it.
				ItemInfoObject pieces = dbm.tribeInfo.backpack.First(i => i.type == 1004);
				h.run(10);
				h.tap(GameHarness.listed("dinoExchangeDisplayPrefab(Clone)/ExchangeBtn"));
				// The new dino is the fourth, at index 3, after the member's three.
				Assert.True(h.runUntil(() => dbm.tribeInfo.dinos.Count == 4, 600), "no new dino");
				Assert.Equal(4, dbm.tribeInfo.dinos[3].staticDataID);
				Assert.Equal(5, pieces.amount);
				lock (h.server.state)
				{
					Assert.Equal(4, num(m.dinos[3]["staticDataID"]));
					Assert.Equal(5, num(((JsonArray)m.tribe["backpack"]).First(i => num(i["itemId"]) == 1004)["amount"]));
					Assert.Contains(4, m.dinoBook);
				}
			}
		}

		// the rule: a placeholder holds as many parts as the code reads: the black market lays out each of the hour's goods
		// (MarketItemDisplay buys the good of its id), and the last is bought by a tap on its button
		[Fact]
		public void blackMarketLaysOutEachGood()
		{
			using (GameHarness h = new GameHarness())
			{
				// 100000 of every currency, so any of the hour's goods can be paid for.
				GameServer.Member m = villager(h, x => { foreach (string k in new[] { "coin", "soulGem", "summonPoint", "friendlyPoint" }) x.tribe[k] = 100000; });
				closeDialogs(h);
				mainMenu(h, "Market");
				Assert.True(h.runUntil(() => dbm.marketGoods.Count == 6, 300), "no goods");
				// Id 5 is the sixth and last of the six goods.
				MarketItemDisplay last = windows.menuDialogs.marketDialog.GetComponentsInChildren<MarketItemDisplay>().FirstOrDefault(d => d.id == 5);
				Assert.True(last != null, "the last good is not laid out");
				h.tap(ScreenView.tapPoint(last.transform.Find("BuyBtn").gameObject).Value);
				Assert.True(h.runUntil(() => dbm.marketGoods[5].bought, 60), "not bought");
				Assert.True(h.runUntil(() => { lock (h.server.state) return (bool)m.blackMarket["itemIdList"][5]["bought"]; }, 300), "not bought on the server");
			}
		}

		// the main menu's backpack and dino book
		[Fact]
		public void mainMenuOpensBackpackAndDinoBook()
		{
			using (GameHarness h = new GameHarness())
			{
				villager(h);
				closeDialogs(h);
				MenuDialogs menu = windows.menuDialogs;
				mainMenu(h, "Backpack");
				Assert.True(h.runUntil(() => !menu.backpackDialog.isHiding(), 60), "no backpack");
				Assert.True(menu.mainMenuDialog.isHiding());
				// its sorting buttons: the runes (the tutorial's two), then the dino pieces (none)
				h.tap(ScreenView.tapPoint(menu.backpackDialog.sortingOptionBtns[2].gameObject).Value);
				Assert.Single(ScreenView.lines(), l => l.Contains("backpackItemDisplayPrefab(Clone)/AmountBG/Amount  \"2\""));
				h.tap(ScreenView.tapPoint(menu.backpackDialog.sortingOptionBtns[4].gameObject).Value);
				Assert.DoesNotContain(ScreenView.lines(), l => l.Contains("backpackItemDisplayPrefab"));
				press(h, menus + "backpackDialog/ButtonBack");
				Assert.True(h.runUntil(() => !menu.mainMenuDialog.isHiding(), 60), "not back at the menu");
				press(h, menus + "mainMenuDialog/DinoBookList");
				Assert.True(h.runUntil(() => !menu.dinoBookListDialog.isHiding(), 60), "no dino book");
				// The book knows dinos 1 and 7 but not dino 2.
				Assert.True(dbm.dinoBookList[1] && dbm.dinoBookList[7] && !dbm.dinoBookList[2]);
				press(h, menus + "dinoBookListDialog/ButtonCancel");
				Assert.True(h.runUntil(() => !windows.isShowing(), 60));
			}
		}

		// the sounds off (kept in member.dat), an empty name refused with the game's message and "Rex" taken, then
		// logged out to the title and back in
		[Fact]
		public void optionsRenameSoundsAndLogout()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				closeDialogs(h);
				MenuDialogs menu = windows.menuDialogs;
				mainMenu(h, "Options");
				Assert.True(h.runUntil(() => !menu.optionDialog.isHiding(), 60), "no options");
				// The switch's own mouse-up comes first, then its listener. Together they leave
				// sfx off.
				GameObject.Find(menus + "optionDialog/SFXswitch").GetComponent<UISwitch>().OnMouseUp();
				press(h, menus + "optionDialog/SFXswitch");
				Assert.False(dbm.gameSettings.sfx);

				press(h, menus + "optionDialog/Personal");
				Assert.True(h.runUntil(() => !menu.accountResetDialog.isHiding(), 60), "no rename dialog");
				rename(h, "");
				Assert.Equal(dbm.localeString("dialogs", "setting", "newNameNullOrEmpty"), confirm(h));
				// The refused name never reaches the server.
				lock (h.server.state) Assert.Equal("Tester", m.name);
				rename(h, "Rex");
				Assert.True(h.runUntil(() => menu.accountResetDialog.isHiding(), 300), "rename dialog stays");
				Assert.Equal("Rex", dbm.username);
				lock (h.server.state) Assert.Equal("Rex", m.name);

				press(h, menus + "optionDialog/ButtonCancel");
				h.run(5);
				// Spaces are removed, so the check holds however the JSON is spaced.
				Assert.Contains("\"sfx\":false", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "member.dat")).Replace(" ", ""));

				mainMenu(h, "Options");
				press(h, menus + "optionDialog/LogOut");
				Assert.True(h.runUntil(() => showing("YesNoDialog(Clone)"), 600), "no logout question");
				press(h, "YesNoDialog(Clone)/YesButton");
				Assert.True(h.runUntil(() => GameHarness.scene == "Title", 600), "not at the title");
				lock (h.server.state) Assert.False(m.online);
				Assert.Contains("DoLogout()", EvreVioSdk.calls);

				h.tap("TitlePage/startClick");
				Assert.True(h.runUntil(() => GameHarness.scene == "SLG" && GameObject.Find("Managers") != null, 6000), "not back in the village");
				lock (h.server.state) Assert.True(m.online);
				Assert.Equal("Rex", dbm.username);
				// The sfx setting outlives the logout, read back from member.dat.
				Assert.False(dbm.gameSettings.sfx);
			}
		}

		// by taps: another country picked in the profile (its list finds the profile dialog by the scene's name) is
		// the member's
		[Fact]
		public void optionsChooseAnotherCountry()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				closeDialogs(h);
				mainMenu(h, "Options");
				h.tap(menus + "optionDialog/Personal");
				h.tap(menus + "accountResetDialog/SelectCountry");
				string taiwan = dbm.localeString("country", "Taiwan");
				// An entry counts only when it is named Taiwan in the locale's text and stands on
				// the screen.
				Func<CountryDisplay> country = () => windows.menuDialogs.selectCountryDialog.GetComponentsInChildren<CountryDisplay>()
					.FirstOrDefault(d => d.transform.Find("CountryName").GetComponent<TextMeshEx>().text == taiwan && ScreenView.tapPoint(d.gameObject) != null);
				Assert.True(h.runUntil(() => country() != null, 600), "no country list");
				h.tap(ScreenView.tapPoint(country().gameObject).Value);
				h.tap(menus + "accountResetDialog/YesButton");
				// The key "Taiwan" is kept, not the locale's text for it.
				Assert.True(h.runUntil(() => dbm.countryName == "Taiwan", 300), "country not taken");
				lock (h.server.state) Assert.Equal("Taiwan", m.countryName);
			}
		}

		// the rule: a dialog that the code opens over another (after moving the filter to -6) stands in front of that
		// filter: the dino info over the dino list closes by its own Cancel, back to the list
		[Fact]
		public void dialogOverADialogTakesItsTaps()
		{
			using (GameHarness h = new GameHarness())
			{
				villager(h);
				closeDialogs(h);
				DinoDialogs dinos = windows.dinoDialogs;
				mainMenu(h, "DinoList");
				Assert.True(h.runUntil(() => !dinos.dinoListDialog.isHiding(), 60), "no dino list");
				h.run(30);
				// The first entry that is not hiding; the list can hold hidden ones.
				Transform entry = dinos.dinoListDialog.GetComponentsInChildren<DinoListDisplay>().First(d => !d.isHiding()).transform;
				h.tap(ScreenView.tapPoint(entry.Find("DinoInfoButton").gameObject).Value);
				Assert.True(h.runUntil(() => !dinos.dinoInfoDialog.isHiding(), 60), "no dino info");
				h.run(30);
				h.tap(ScreenView.tapPoint(dinos.dinoInfoDialog.transform.Find("ButtonCancel").gameObject).Value);
				Assert.True(h.runUntil(() => dinos.dinoInfoDialog.isHiding(), 60), "dino info stays");
				// The list stays open under the info dialog.
				Assert.False(dinos.dinoListDialog.isHiding());
			}
		}

		// the rule: what a closed dialog holds takes no taps (the Friends dialog shows and hides some of its buttons
		// itself): the dino list's Cancel, where the closed Friends dialog's buttons stood, closes the list
		[Fact]
		public void closedDialogTakesNoTaps()
		{
			using (GameHarness h = new GameHarness())
			{
				villager(h);
				closeDialogs(h);
				MenuDialogs menu = windows.menuDialogs;
				mainMenu(h, "FriendList");
				Assert.True(h.runUntil(() => !menu.friendDialog.isHiding(), 60), "no friends");
				h.tap(menus + "friendDialog/ButtonCancel");
				Assert.True(h.runUntil(() => !windows.isShowing(), 60), "friends stay");
				mainMenu(h, "DinoList");
				// A screen tap at the list's Cancel, which stands where the closed Friends
				// dialog's buttons did.
				h.tap("WindowManager/dinoDialogs/dinoListDialog/ButtonCancel");
				Assert.True(h.runUntil(() => !windows.isShowing(), 60), "a dialog stays");
				Assert.True(menu.friendDialog.isHiding());
			}
		}

		// last taken a minute before the day's reset hour: today's comes on entering, with its gift
		[Fact]
		public void dailyBonusIsReceivedOnEntering()
		{
			using (GameHarness h = new GameHarness())
			{
				// A minute before the last reset falls in the previous bonus day, so today's bonus
				// is due.
				GameServer.Member m = villager(h, x => x.tribe["dailyLogin"]["receiveTime"] = lastReset().AddMinutes(-1).ToUnixTimeMilliseconds());
				Assert.True(h.runUntil(() => dbm.tribeInfo.dailyBonusTimes == 1, 600), "no bonus");
				h.run(10);
				// day 1 of every month (dailyBonus.dat): 500 coins
				Assert.Equal(3500, dbm.tribeInfo.coin);
				lock (h.server.state)
				{
					Assert.Equal(1, num(m.tribe["dailyLogin"]["num"]));
					Assert.Equal(3500, num(m.tribe["coin"]));
				}
				press(h, menus + "dailyBonusDialog/ButtonCancel");
				Assert.True(h.runUntil(() => windows.menuDialogs.dailyBonusDialog.isHiding(), 60), "bonus dialog stays");
			}
		}

		// the last 23:00 UTC (DatabaseManager.dailyResetHour): the start of the bonus day
		static DateTimeOffset lastReset()
		{
			DateTime now = DateTime.UtcNow;
			// At 22:30 UTC this is 23:00 of the day before (the date plus -1 h). At 23:10 it is
			// 23:00 today.
			return new DateTimeOffset(now.Date.AddHours(now.Hour >= 23 ? 23 : -1), TimeSpan.Zero);
		}

		// the rule: a bonus day starts at the reset hour, and the days are counted within a month
		[Theory]
		[InlineData(1, 0, 0)]				// taken a minute after the last reset: nothing today
		[InlineData(-40 * 24 * 60, 20, 1)]	// 40 days ago with 20 days counted: a new month, its day 1
		public void dailyBonusDayStartsAtResetHour(int minutesAfterReset, int counted, int expected)
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, x =>
				{
					x.tribe["dailyLogin"]["receiveTime"] = lastReset().AddMinutes(minutesAfterReset).ToUnixTimeMilliseconds();
					x.tribe["dailyLogin"]["num"] = counted;
				});
				h.run(60);
				// An expected 0 means no bonus, so the count stays at what was set.
				int days = expected == 0 ? counted : expected;
				lock (h.server.state) Assert.Equal(days, num(m.tribe["dailyLogin"]["num"]));
				Assert.Equal(days, dbm.tribeInfo.dailyBonusTimes);
				// The bonus dialog shows only when a bonus was given.
				Assert.Equal(expected == 1, !windows.menuDialogs.dailyBonusDialog.isHiding());
				// the game's next reset (in server time) is the next 23:00 UTC
				Assert.InRange(dbm.dailyResetTime - DatabaseManager.timeDiff - lastReset().AddDays(1).ToUnixTimeMilliseconds(), -1000, 1000);
			}
		}

		// the daily black market mission done: its 300 coins claimed from the mission list, and the day's
		// "all missions" one counts it
		[Fact]
		public void finishedMissionGiftIsClaimed()
		{
			using (GameHarness h = new GameHarness())
			{
				// A count of 1 finishes task 461, whose goal one count reaches.
				GameServer.Member m = villager(h, x => x.tasks.First(t => num(t["taskId"]) == 461)["number"] = 1);
				closeDialogs(h);
				press(h, windows.naviBars.menuNaviBar.missionBtn);
				Assert.True(h.runUntil(() => !windows.menuDialogs.missionDialog.isHiding(), 60), "no missions");
				MissionDynamicInfoObject mission = dbm.missionCenter.missions.First(x => x.taskID == 461);
				Assert.True(mission.finished);
				h.tap(GameHarness.listed("actionBtn"));	// the claim button of the one finished mission, where the screen lists it
				Assert.True(h.runUntil(() => !dbm.missionCenter.missions.Any(x => x.taskID == 461), 300), "not claimed");
				// 3000 plus the mission's 300.
				Assert.Equal(3300, dbm.tribeInfo.coin);
				// The day's all-missions task 471 counts the claimed mission.
				Assert.Equal(1, dbm.missionCenter.missions.First(x => x.taskID == 471).count);
				lock (h.server.state)
				{
					Assert.Equal(3300, num(m.tribe["coin"]));
					Assert.DoesNotContain(m.tasks, t => num(t["taskId"]) == 461);
					Assert.Equal(1, num(m.tasks.First(t => num(t["taskId"]) == 471)["number"]));
				}
			}
		}

		// the rule: a mission's gift is given once it is finished, and it finishes as its count reaches its goal
		[Fact]
		public void missionGiftOnlyWhenFinished()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				closeDialogs(h);
				MissionCenter center = dbm.missionCenter;
				MissionDynamicInfoObject mission = center.missions.First(x => x.taskID == 461);
				Assert.False(mission.finished);
				// Completing an unfinished mission gives nothing and leaves the task on the
				// server.
				center.StartCoroutine(center.completeMission(mission));
				h.run(30);
				Assert.Equal(3000, dbm.tribeInfo.coin);
				lock (h.server.state)
				{
					Assert.Equal(3000, num(m.tribe["coin"]));
					Assert.Contains(m.tasks, t => num(t["taskId"]) == 461);
				}

				// One count finishes the mission.
				center.updateMissionProgress(MissionCenter.MissionGroup.dailyBuyItemAtBlackMarket, 1);
				Assert.True(mission.finished);
				Assert.True(center.isAnythingFinished());
			}
		}

		// the announcements that the server serves show once on entering, listed in the News dialog; the one with a
		// dialog takes the user there; the menu's news button shows the platform's announcements
		[Fact]
		public void announcementShowsOnceAndLeadsToItsDialog()
		{
			using (GameHarness h = new GameHarness())
			{
				villager(h);
				MenuDialogs menu = windows.menuDialogs;
				Assert.True(h.runUntil(() => !menu.advertisementDialog.isHiding(), 300), "no announcement");
				// Set once the announcements have shown, so they do not show again.
				Assert.NotEqual(0, dbm.nextAnnouncementTime);
				AdvertisementDisplay[] entries = menu.advertisementDialog.GetComponentsInChildren<AdvertisementDisplay>();
				Assert.Equal(new[] { 1, 2 }, dbm.advertisementDataList.Select(a => a.id));
				// Both entries stand on the screen.
				Assert.Equal(2, entries.Count(e => ScreenView.tapPoint(e.gameObject) != null));
				h.tap(ScreenView.tapPoint(entries[1].gameObject).Value);	// the second leads to the market
				Assert.True(h.runUntil(() => !menu.marketDialog.isHiding(), 300), "not at the market");
				press(h, menus + "marketDialog/ButtonCancel");
				Assert.True(h.runUntil(() => !windows.isShowing(), 60));

				mainMenu(h, "Announcement");
				Assert.Contains("GoShowAnnouncement()", EvreVioSdk.calls);
			}
		}

		// a new member is led from naming the chief on, with the taps that the tutorial points at (it brings each
		// target in front of its filter): the name, the first house on the free lot, its building sped up for a soul gem,
		// a newcomer dragged into it, a villager's ability dragged into the house, the house upgraded, a dino put in the pen
		// and levelled up with two others, a rune crafted in the workshop and equipped, then off to the first PvE stage
		// and its battle, won, and back to the village for the last step: a dino summoned at the totem, and the game starts
		// over. GameAnalytics records each step; the server moves the tutorial task as each ends, to its last, finished.
		// (A scroll field's items take their listener's tap or drag: the placeholders' scroll fields have no size.)
		[Fact]
		public void tutorialLeadsANewMember()
		{
			using (GameHarness h = new GameHarness())
			{
				GameAnalyticsSDK.GameAnalytics.calls.Clear();
				// The tutorial task is kept, so the tutorial starts on entering.
				GameServer.Member m = villager(h, null, false);
				Assert.True(readCutscene(h, () => !windows.menuDialogs.accountResetDialog.isHiding()), "no naming");
				rename(h, "Chief");
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1002), "naming not ended");

				HouseManager houses = GameObject.Find("Managers").GetComponent<TribalManager>().houseManager;
				// Position 2 is the free lot; the choice dialog opening shows the tap was taken.
				Assert.True(tapWhenPointed(h, houses.getHouseByPositionID(2), () => !windows.houseDialogs.chooseBuildingDlg.isHiding()), "no building choice");
				Assert.True(tapWhenPointed(h, windows.houseDialogs.chooseBuildingDlg.transform.Find("ChooseHouse/Button"),
					() => dbm.missionCenter.getTutorialStage() == 1003), "not built");

				House house = houses.getHouseByPositionID(2);
				Assert.True(tapWhenPointed(h, house, () => showing("ConfirmSpendSoulgemDialog(Clone)")), "no speed-up");
				press(h, "ConfirmSpendSoulgemDialog(Clone)/YesButton");
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1004), "not sped up");
				// 100 soul gems less the one spent on the speed-up.
				Assert.Equal(99, dbm.tribeInfo.soulGem);

				SLGpeopleManager people = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();
				Assert.True(readCutscene(h, () => people.newPeople != null && people.newPeople.slgPeople.slgTalker.currentDialogBubble != null), "no newcomer");
				// The newcomer cannot be dragged until its drag lock is released.
				Assert.True(h.runUntil(() => !people.newPeople.slgPeople.slgDrager.dragLock, 600), "the newcomer never lands");
				Assert.InRange(Camera.main.WorldToScreenPoint(people.newPeople.transform.position).x, 0f, Screen.width);	// in sight
				// Up to five drags, because a drag may not land in the house. The loop stops as
				// soon as someone moves in.
				for (int i = 0; i < 5 && house.peopleInHouse.Count == 0; i++)
				{
					drag(h, people.newPeople.transform.position, house.transform.position);
					h.runUntil(() => house.peopleInHouse.Count > 0, 60);
				}
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1005), "newcomer not moved in");

				HouseDialogs houseDialogs = windows.houseDialogs;
				HouseEditPage page = houseDialogs.houseEditDlg.houseEditPage;
				Assert.True(tapWhenPointed(h, house, () => !page.isHiding()), "no house edit");
				h.run(30);
				Transform ability = page.transform.Find("ScrollField/scrollContent").Cast<Transform>().First().Find("Ability");
				drag(h, ability.position, page.abilitySlots[0].transform.position, ability);
				// The tutorial's blocker takes the tap it waits for after the drag.
				h.tap(tutorPoint("blocker"));
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1006, 600), "ability not set");
				Assert.True(tapWhenPointed(h, houseDialogs.houseEditDlg.transform.Find("UpgradeHouse"), () => !houseDialogs.upgradeComfirmDlg.isHiding()), "no upgrade");
				Assert.True(tapWhenPointed(h, houseDialogs.upgradeComfirmDlg.transform.Find("Confirm"), () => house.level == 2), "not upgraded");
				Assert.True(tapWhenPointed(h, houseDialogs.houseEditDlg.transform.Find("ButtonCancel"), () => !windows.isShowing()), "house edit stays");
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1007, 1200), "upgrade not ended");

				Zoo zoo = GameObject.Find("Managers").GetComponent<TribalManager>().zooManager.zoos[0];
				DinoListDialog dinoList = windows.dinoDialogs.dinoListDialog;
				Assert.True(tapWhenPointed(h, zoo, () => !dinoList.isHiding()), "no dino list");
				h.run(30);
				h.tap(ScreenView.tapPoint(dinoList.transform.Find("ScrollField/scrollContent").Cast<Transform>().First().gameObject).Value);
				h.run(3);
				Assert.True(tapWhenPointed(h, dinoList.transform.Find("OKButton"), () => zoo.dino != null), "no dino in the pen");
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1008, 600), "dino not moved in");

				ZooEditDialog zooDlg = houseDialogs.zooEditDlg;
				// The tutorial's pointer stands in front (z below 0) while it points at something.
				Transform pointer = GameObject.Find("SLGgameManager/TutorialTutor(Clone)/clickPointer").transform;
				DinoLevelingDialog leveling = windows.dinoDialogs.dinoLevelingDialog;
				Assert.True(h.runUntil(() => !zooDlg.isHiding(), 300), "no pen dialog");
				h.run(30);
				h.tap(tutorPoint("blocker"));
				Assert.True(tapWhenPointed(h, zooDlg.transform.Find("Leveling"), () => !leveling.isHiding()), "no leveling");
				Assert.True(h.runUntil(() => pointer.position.z < 0f, 300), "tributes not pointed at");
				h.tap(GameHarness.tapPoint(path(leveling.transform.Find("TributeDinoArea"))).Value);
				Assert.True(h.runUntil(() => !dinoList.isHiding(), 60), "no tributes' list");
				h.run(30);
				// Copied to a list before the taps, which can change the list. Two visible dinos
				// are taken.
				foreach (Transform tribute in dinoList.transform.Find("ScrollField/scrollContent").Cast<Transform>()
					.Where(t => !t.GetComponent<DinoListDisplay>().isHiding()).Take(2).ToList())
				{
					h.tap(ScreenView.tapPoint(tribute.gameObject).Value);
					h.run(3);
				}
				h.tap(ScreenView.tapPoint(dinoList.transform.Find("OKButton").gameObject).Value);
				Assert.True(h.runUntil(() => !leveling.isHiding() && leveling.tributeDinoIDs.Count == 2, 300), "no tributes");
				h.tap(GameHarness.tapPoint(path(leveling.transform.Find("ConfirmButton"))).Value);
				Assert.True(h.runUntil(() => leveling.isHiding(), 60), "not levelled");
				// the level-up shown (10 s) until a tap
				h.run(300);
				int frame = 0;
				// A tap every 60 frames until the leveling dialog shows again.
				Assert.True(h.runUntil(() => { if (++frame % 60 == 0) h.tap(new Vector3(640f, 360f)); return !leveling.isHiding(); }, 1200), "level-up stays");
				Transform exit = leveling.transform.Find("ButtonCancel");
				Assert.True(h.runUntil(() => pointer.position.z < 0f, 300), "exit not pointed at");
				Assert.True(tapWhenPointed(h, exit, () => !windows.isShowing()), "leveling stays");
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1009, 600), "leveling not ended");

				EvoWorkshopDialog workshop = houseDialogs.evoWorkshopDlg;
				CraftRunePage craft = workshop.craftRunePage;
				// Position -2 is the workshop.
				Assert.True(tapWhenPointed(h, houses.getHouseByPositionID(-2), () => windows.isShowing()), "no workshop");
				h.run(30);
				h.tap(tutorPoint("blocker"));
				h.run(10);
				h.tap(tutorPoint("blocker"));
				Assert.True(tapWhenPointed(h, workshop.transform.Find("CraftRunes"), () => !craft.isHiding()), "no crafting");
				h.run(30);
				Transform recipe = craft.transform.GetComponentsInChildren<RuneRecipeDisplay>().First(r => !r.isHiding()).transform;
				drag(h, recipe.position, craft.transform.Find("RuneMergeArea").position, recipe);
				Assert.True(tapWhenPointed(h, craft.transform.Find("RuneMergeArea/Confirm"), () => craft.isAnimating), "not crafting");
				Assert.True(h.runUntil(() => !craft.isAnimating, 600), "still crafting");
				Assert.True(tapWhenPointed(h, workshop.transform.Find("ButtonCancel"), () => !windows.isShowing()), "workshop stays");
				Assert.True(readCutscene(h, () => dbm.missionCenter.getTutorialStage() == 1010, 600), "crafting not ended");

				RuneEditDialog runes = windows.dinoDialogs.runeEditDialog;
				Assert.True(tapWhenPointed(h, zoo, () => !zooDlg.isHiding()), "no pen dialog again");
				Assert.True(tapWhenPointed(h, zooDlg.transform.Find("DinoInfoArea/RuneEdit"), () => !runes.isHiding()), "no runes");
				h.run(30);
				// A rune whose collider is enabled is one that can be dragged.
				Transform rune = runes.GetComponentsInChildren<RuneDrager>().First(r => r.GetComponent<BoxCollider2D>().enabled).transform;
				drag(h, rune.position, runes.runeSlotDisplays[0].transform.position, rune);
				h.run(30);
				h.tap(tutorPoint("blocker"));
				Assert.True(tapWhenPointed(h, runes.transform.Find("ButtonCancel"), () => !windows.isShowing()), "runes stay");
				Assert.True(readCutscene(h, () => GameHarness.scene == "PVE" && GameObject.Find("PvEcaveScene") != null, 1200), "not off to PvE");

				PvEDialogs pve = windows.pveDialogs;
				Assert.True(readCutscene(h, () => !pve.pveStageSummaryDialog.isHiding(), 1200), "no stage");
				Assert.True(tapWhenPointed(h, pve.pveStageSummaryDialog.transform.Find("Attack"), () => !pve.dinoSelectDialog.isHiding()), "no dino choice");
				Transform go = pve.dinoSelectDialog.transform.Find("OKButton");
				// The tutorial brings the button forward, to z below -7.95, when it points at it.
				Assert.True(readCutscene(h, () => go.position.z < -7.95f, 1200), "not pointed at the start");
				Assert.True(tapWhenPointed(h, go, () => GameHarness.scene == "PVPTest"), "no battle");

				// the battle: the tutorial stops it at what it points at until the user taps that (a soldier, the retreat, a
				// charm point and an angry point thrown out of the house that the dino hits, the dino's skill)
				PVPGameManager gm = null;
				// gm is assigned inside the condition, so it holds the manager once the battle
				// runs.
				Assert.True(h.runUntil(() => (gm = PVPGameManager.getRuntime()) != null && gm.gameStep == PVPGameManager.PVPGameStep.GamePlay, 3000), "no battle on");
				string buttons = "CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/";
				Assert.True(tapWhenStopped(h, gm, () => GameObject.Find(buttons + "Soldier_01").transform), "no soldier");
				Assert.Equal(1, gm.soldierNumber);
				Assert.True(tapWhenStopped(h, gm, () => GameObject.Find(buttons + "Soldier_Retreat").transform), "no retreat");
				Assert.True(gm.pvpSoldierCreateManager.inRetreatType);
				CreatCharmPointController points = gm.pvpHouseCreateManger.getFirstHouse().transform.Find("DinoCharmPointCreater").GetComponent<CreatCharmPointController>();
				int charm = gm.pvpSoldierCreateManager.soldierCharmPoint;
				Assert.True(tapWhenStopped(h, gm, () => points.items.FirstOrDefault(i => i.name.StartsWith("CharmPoint"))), "no charm point");
				Assert.True(h.runUntil(() => gm.pvpSoldierCreateManager.soldierCharmPoint > charm, 300), "no charm");
				Assert.True(tapWhenStopped(h, gm, () => points.items.FirstOrDefault(i => i.name.StartsWith("AngryPoint"))), "no angry point");
				// The angry point fills the dino's anger to its maximum, and the skill spends all
				// of it.
				Assert.Equal(gm.dino.angerPointMax, gm.dino.angerPoint);
				Assert.True(tapWhenStopped(h, gm, () => GameObject.Find(buttons + "Skill/skillButtonEventListener").transform), "no skill");
				Assert.Equal(0, gm.dino.angerPoint);
				Assert.True(h.runUntil(() => gm.gameStep == PVPGameManager.PVPGameStep.GameEnd, 5000), "no end: " + gm.gameStep);
				Assert.True(gm.gameResultInfo.gameResult);

				// won, back in the village: the tutorial's last step begins
				h.tap("BattleResultDialog/OkButton");
				Assert.True(readCutscene(h, () => GameHarness.scene == "SLG" && GameObject.Find("Totem(Clone)") != null
					&& dbm.missionCenter.getTutorialStage() == 1012, 3000), "not back");

				// the last step: a dino summoned at the totem for soul gems (its coin dropped on the totem, the eggs cracked
				// with taps), out of the totem dialog, the last talk, and the game starts over past the tutorial
				Transform totem = GameObject.Find("Totem(Clone)").transform;
				TotemEditDialog totemDlg = windows.houseDialogs.totemEditDlg;
				Assert.True(tapWhenPointed(h, totem, () => windows.isShowing()), "no totem dialog");
				h.run(30);
				h.tap(tutorPoint("blocker"));
				h.run(10);
				h.tap(tutorPoint("blocker"));
				Assert.True(tapWhenPointed(h, totemDlg.gachaPage.transform.Find("Soulgem_Bar/Soulgem1"), () => GameObject.Find("Coin(Clone)") != null), "no coin");
				h.run(60);
				drag(h, GameObject.Find("Coin(Clone)").transform.position, totem.Find("Glow").position);
				frame = 0;
				// A tap every 30 frames cracks the eggs until the totem dialog shows again.
				Assert.True(h.runUntil(() => { if (++frame % 30 == 0) h.tap(new Vector3(640f, 360f)); return !totemDlg.isHiding(); }, 1200), "no summon");
				Assert.True(tapWhenPointed(h, totemDlg.transform.Find("ButtonCancel"), () => !windows.isShowing()), "totem dialog stays");
				Assert.True(readCutscene(h, () => GameHarness.scene == "Login", 1200), "no new start");

				// the rune's step leaves for the battle scene before it ends
				for (int step = 1001; step <= 1012; step++)
				{
					Assert.Contains("NewProgressionEvent(GAProgressionStatusStart, Tutorial, " + step + ")", GameAnalyticsSDK.GameAnalytics.calls);
					// Complete is expected for steps 1001 to 1009 and for 1012; steps 1010 and
					// 1011 only start.
					Assert.Equal(step < 1010 || step == 1012, GameAnalyticsSDK.GameAnalytics.calls.Contains("NewProgressionEvent(GAProgressionStatusComplete, Tutorial, " + step + ")"));
				}
				lock (h.server.state)
				{
					Assert.Equal("Chief", m.name);
					// Task 1013, finished, follows the last step.
					Assert.Equal(1013, num(tutorialTask(m)["taskId"]));
					// Lowercased, so the JSON true reads "true" however it prints.
					Assert.Equal("true", tutorialTask(m)["finished"].ToString().ToLowerInvariant());
					JsonObject built = (JsonObject)((JsonArray)m.tribe["houses"]).First(x => num(x["positionID"]) == 2);
					Assert.Equal(2, num(built["level"]));
					Assert.Single((JsonArray)built["peopleInHouse"]);
					Assert.NotEqual(-1, num(((JsonArray)built["attackSkills"])[0]));
					// The totem holds the penned dino's kind.
					Assert.Equal(zoo.dino.staticDataID, num(m.tribe["totem"]));
					Assert.Contains(m.dinos, d => num(d["id"]) == zoo.dino.dynamicData.id && num(d["level"]) > 1 && ((JsonArray)d["runeID"]).Any(r => num(r) > 0));
				}
			}
		}

		// the battle stopped by the tutorial: the user taps what it points at until it goes on
		static bool tapWhenStopped(GameHarness h, PVPGameManager gm, Func<Transform> target)
		{
			int frame = 0;
			bool tapped = false;
			return h.runUntil(() =>
			{
				// While the battle runs, this is true only after a tap has been made. While it is
				// paused, the target is tapped every tenth frame it stands on the screen.
				if (!gm.pause)
					return tapped;
				Transform t = target();
				Vector3? point = t == null ? null : ScreenView.tapPoint(t.gameObject);
				if (point != null && ++frame % 10 == 0)
				{
					h.tap(point.Value);
					tapped = true;
				}
				return false;
			}, 9000);
		}

		static bool highlighted(Transform t)
		{
			GameObject tutor = GameObject.Find("SLGgameManager/TutorialTutor(Clone)") ?? GameObject.Find("PvEcaveScene/TutorialTutor(Clone)");
			if (tutor == null)
				return false;
			// The tutor's private highlightNotes are read by reflection. The target or any of its
			// parents being in them counts.
			System.Collections.IDictionary notes = (System.Collections.IDictionary)typeof(TutorialTutor).GetField("highlightNotes",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tutor.GetComponent<TutorialTutor>());
			for (; t != null; t = t.parent)
				if (notes.Contains(t))
					return true;
			return false;
		}

		static string path(Transform t)
		{
			// The path from the root, for example "A/B/C", as GameObject.Find takes it.
			return t.parent == null ? t.name : path(t.parent) + "/" + t.name;
		}

		// the point to tap the tutorial's own object at (its blocker takes any tap that the tutorial waits for)
		static Vector3 tutorPoint(string name)
		{
			return GameHarness.tapPoint("SLGgameManager/TutorialTutor(Clone)/" + name).Value;
		}

		// the user reads the cutscene's lines (taps its bubble's next button) until `until`
		static bool readCutscene(GameHarness h, Func<bool> until, int frames = 3000)
		{
			int frame = 0;
			return h.runUntil(() =>
			{
				GameObject next = GameObject.Find("SLGgameManager/TutorialTutor(Clone)/CutscenePlayer(Clone)/TalkBubble/NextLine")
					?? GameObject.Find("PvEcaveScene/CutscenePlayer(Clone)/TalkBubble/NextLine");
				Vector3? at = next == null ? null : ScreenView.tapPoint(next);	// none while the camera's fader covers it
				// A disabled collider means the bubble takes no taps yet. Tapping every tenth
				// frame lets each line show before the next tap.
				if (at != null && next.GetComponent<BoxCollider2D>().enabled && ++frame % 10 == 0)
					h.tap(at.Value);
				return until();
			}, frames);
		}

		// the user reads on until the tutorial points at the target (brings it or what holds it forward), then taps it
		static bool tapWhenPointed(GameHarness h, Component target, Func<bool> until)
		{
			// The first transform under the target, the target itself included, that has a
			// listener.
			Transform tappable = target.GetComponentsInChildren<Transform>().First(t => t.GetComponent<UIEventListener>() != null);
			int frame = 0;
			return readCutscene(h, () =>
			{
				Vector3? point = ScreenView.tapPoint(tappable.gameObject);
				if (point == null && Camera.main != null)	// a part of the target in front of it at its depth takes the tap (the lot's house)
				{
					Vector3 centre = Camera.main.WorldToScreenPoint(tappable.position);
					// A collider counts only when its tap point lies within 25 pixels of the
					// target's centre on each axis.
					point = target.GetComponentsInChildren<Collider2D>().Select(c => ScreenView.tapPoint(c.gameObject))
						.FirstOrDefault(p => p != null && Math.Abs(p.Value.x - centre.x) < 25f && Math.Abs(p.Value.y - centre.y) < 25f);
				}
				if (highlighted(tappable) && point != null && ++frame % 10 == 0)
					h.tap(point.Value);
				return until();
			}, 3000);
		}

		// a press at one world point, moved to another over a few frames, released there; a scroll field's item to drag is
		// handed the drag's start by its listener
		static void drag(GameHarness h, Vector3 from, Vector3 to, Transform item = null)
		{
			Vector3 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(to);
			for (int i = 0; i <= 20; i++)
			{
				// 21 points from a to b in twentieths, one frame each.
				Input.feedMouse(a + (b - a) * (i / 20f), true);
				h.run(1);
				// The drag start is handed over after the first press has been taken in.
				if (i == 0 && item != null)
					item.GetComponent<UIEventListener>().OnDragStart(from);
			}
			Input.feedMouse(b, false);
			h.run(3);
		}

		// a house being built and a hungry dino are worth a notification each while the game is away (the phone's
		// part as the Player's pause and resume do it); back in, they are cancelled and the member logs in again
		[Fact]
		public void notificationsWhileAwayClearedOnReturn()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h, x =>
				{
					// The lot of type 6 is turned into a house of type 1 with profit type 6
					// started now: a house being built.
					JsonObject lot = (JsonObject)((JsonArray)x.tribe["houses"]).First(o => num(o["type"]) == 6);
					lot["type"] = 1;
					lot["profitType"] = 6;
					lot["profitStartTime"] = GameServer.Server.now;
					// Half its hp makes the dino hungry.
					x.dinos[0]["hp"] = 0.5;
				});
				closeDialogs(h);
				long login;
				lock (h.server.state) login = m.lastLoginTime;
				EngineLoop.SendApplicationFocus(false);
				int construction = (int)Notifier.NotificationType.constructionComplete, hungry = (int)Notifier.NotificationType.hungryDino;
				// The keys are sorted, so the order they were added in does not matter.
				Assert.Equal(new[] { hungry, construction }, UnityNotificationManager.pending.Keys.OrderBy(k => k));
				Assert.Equal(dbm.localeString("notifications", "constructionComplete"), UnityNotificationManager.pending[construction].message);
				// 180000 ms is three minutes.
				Assert.Equal(180000, UnityNotificationManager.pending[hungry].delayMs);
				// Five ms pass, so the login on return gets a later time than the first.
				System.Threading.Thread.Sleep(5);
				EngineLoop.SendApplicationFocus(true);
				h.run(10);
				Assert.Empty(UnityNotificationManager.pending);
				lock (h.server.state) Assert.True(m.lastLoginTime > login);
			}
		}

		// away longer than the game waits (150 s since the last transmit): back in, it signs in again through the Login
		// scene and builds the village afresh, whose menu takes taps at the points the screen lists
		[Fact]
		public void returnAfterTimeoutSignsInAgain()
		{
			using (GameHarness h = new GameHarness())
			{
				villager(h);
				closeDialogs(h);
				EngineLoop.SendApplicationFocus(false);
				// 160000 ms back is past the 150 s wait.
				DBCommandBase.lastTransmitTime -= 160000;
				EngineLoop.SendApplicationFocus(true);
				// The Login scene must come within ten frames of the return.
				Assert.True(h.runUntil(() => GameHarness.scene == "Login", 10), "no new sign-in");
				h.waitForVillage();
				h.run(60);
				closeDialogs(h);
				h.tap(GameHarness.listed("menuBtn"));
				h.run(30);
				h.tap(GameHarness.listed("mainMenuDialog/Options"));
				Assert.True(h.runUntil(() => !windows.menuDialogs.optionDialog.isHiding(), 60), "no settings");
			}
		}

		// the rule: a name or chat line with a censored word, in any case, anywhere, is refused; chat shows it masked
		[Fact]
		public void censoredWordsAreRefusedAndMasked()
		{
			Assert.False(WordFilter.isValid("Shitface"));
			Assert.False(WordFilter.isValid("the BITCH king"));
			Assert.True(WordFilter.isValid("Rex"));
			// The word is masked as ***, and the angle brackets come back full-width.
			Assert.Equal("my *** dino ＜b＞", WordFilter.apply("my Fuck dino <b>"));
		}

		// the rule: billing answers unpaid (nothing in this process pays): the pack is charged through the platform SDK,
		// and nothing is credited, announced or reported as a payment
		[Fact]
		public void unpaidPurchaseCreditsNothing()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member m = villager(h);
				closeDialogs(h);
				Partytrack.calls.Clear();
				StoreDialogs store = windows.storeDialogs;
				press(h, windows.naviBars.menuNaviBar.dailiBonusBtn);
				Assert.True(h.runUntil(() => !store.storeDialog.isHiding(), 300), "no shop");
				press(h, store.storeDialog.cashBtn);
				Assert.True(h.runUntil(() => !store.soulStoneShopDialog.isHiding(), 300), "no soul gem shop");
				// The six soul gem packs and their amounts.
				Assert.Equal(new[] { 60, 330, 1100, 2280, 3880, 7980 }, dbm.shop.storeItemList.Select(i => i.gifts[0].offer));

				SoulStoneShopDisplay display = store.soulStoneShopDialog.GetComponentsInChildren<SoulStoneShopDisplay>().First();
				press(h, display.buyButton);
				h.run(30);
				Assert.Contains(EvreVioSdk.calls, c => c.StartsWith("GoCharge(soulgem60, "));
				Assert.False(EvreVioSdk.paying);
				Assert.False(showing("ConfirmDialog(Clone)"));
				// 100 soul gems: none credited for the unpaid pack.
				Assert.Equal(100, dbm.tribeInfo.soulGem);
				Assert.Equal(100, serverValue(h, m, "soulGem"));
				Assert.DoesNotContain(Partytrack.calls, c => c.StartsWith("sendPayment"));
			}
		}
	}
}
