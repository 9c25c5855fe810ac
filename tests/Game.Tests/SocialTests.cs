// The social jobs (ranking, friends, mailbox, chat) as players do them on the phone: two or
// three members of the game server's stand-in, each playing in turn on the same phone (the game started afresh and
// signed in as that player), and for the chat a real ngircd with another IRC client in the same channel.
// A tap here is what the tapped object's listener does (UIEventListener.OnTap), as in MenuTests: the placeholders'
// scroll fields have no size, so a real tap on a list item is cut off.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SocialTests : IDisposable
	{
		// the next test's phone signs in as the SDK's default user again
		public void Dispose()
		{
			// xUnit makes a new instance of this class for each test and disposes it afterwards,
			// so removing the variable here keeps one test's signed-in player out of the next one.
			Environment.SetEnvironmentVariable("GAME_EVREVIO_ID", null);
		}

		// a player of the server whose tutorial is over
		static GameServer.Member member(GameHarness h, string name, int evreVioId, int country, int standingsPoint = 0)
		{
			// Every read and write of server state in these tests takes this same lock.
			lock (h.server.state)
			{
				GameServer.Member m = h.server.state.newMember(name, country, evreVioId.ToString(), GameServer.Server.now);
				// First throws if the new member has no task of group 1000, so this relies on
				// newMember always adding one.
				m.tasks.Remove(m.tasks.First(t => (int)t["groupId"] == 1000));
				m.tribe["standingsPoint"] = standingsPoint;
				return m;
			}
		}

		// the game started afresh on the phone and signed in as that player; in the village
		static DatabaseManager login(GameHarness h, GameServer.Member m)
		{
			h.restartAs(m.evreVioId);
			h.waitForVillage();
			DatabaseManager dbm = DatabaseManager.getRuntime();
			Assert.Equal(m.id, dbm.id);
			// what the village shows first: the daily bonus (once a day), then the announcements
			foreach (string popup in new[] { "dailyBonusDialog", "advertisementDialog" })
			{
				UIDialog dialog = GameObject.Find("WindowManager/menuDialogs/" + popup).GetComponent<UIDialog>();
				// A popup that hasn't shown within 150 frames is taken as not coming this time, so
				// the daily bonus may be missing without failing the test.
				if (!h.runUntil(() => !dialog.isHiding(), 150))
					continue;
				h.run(60);
				press(h, dialog.transform.Find("ButtonCancel"));
				Assert.True(h.runUntil(() => dialog.isHiding(), 300), popup + " stays");
			}
			h.run(30);
			return dbm;
		}

		static void press(GameHarness h, Component c)
		{
			// This calls the listener straight away and skips the hit test, so a covered or
			// disabled object still gets the tap. The empty-line check in the chat test relies on
			// this.
			c.GetComponent<UIEventListener>().OnTap();
			// Ten frames let the tap's effect run before the next step looks at the screen.
			h.run(10);
		}

		static void press(GameHarness h, string path)
		{
			GameObject g = GameObject.Find(path);
			Assert.True(g != null, "not on the screen: " + path);
			press(h, g.transform);
		}

		// taps the field that opens the input dialog, types the text and confirms it
		static void type(GameHarness h, string field, string text)
		{
			press(h, field);
			// The text is queued before InputBox is tapped, because the keyboard that tap opens
			// reads the queued text.
			TouchScreenKeyboard.feedText(text);
			press(h, "InputDialog(Clone)/InputBox");
			press(h, "InputDialog(Clone)/YesButton");
		}

		// taps an input box and types the text on the keyboard that opens
		static void typeInto(GameHarness h, string inputBox, string text)
		{
			// The text has to be queued before the tap, because the keyboard that the tap opens
			// takes whatever is waiting.
			TouchScreenKeyboard.feedText(text);
			press(h, inputBox);
		}

		static string confirmed(GameHarness h)
		{
			// The dialog is looked up again on each frame because it may not exist yet; a dialog
			// that is still hiding doesn't count.
			Assert.True(h.runUntil(() => GameObject.Find("ConfirmDialog(Clone)") != null && !GameObject.Find("ConfirmDialog(Clone)").GetComponent<ConfirmDialog>().isHiding(), 300), "no confirm dialog");
			string text = GameObject.Find("ConfirmDialog(Clone)/Label").GetComponent<TextMeshEx>().text;
			press(h, "ConfirmDialog(Clone)/OkButton");
			return text;
		}

		static T shown<T>(string path, Func<T, bool> which) where T : UIComponent
		{
			// GetComponentsInChildren leaves out inactive objects, and if several match, the first
			// in hierarchy order wins.
			T found = GameObject.Find(path).transform.GetComponentsInChildren<T>().FirstOrDefault(c => !c.isHiding() && which(c));
			Assert.True(found != null, "no such " + typeof(T).Name + " under " + path);
			return found;
		}

		static string label(Component c, string path)
		{
			return c.transform.Find(path).GetComponent<TextMeshEx>().text;
		}

		/// <summary>
		/// The search box is under the suggestions page, so RecommandBtn must be pressed before it
		/// can be reached.
		/// </summary>
		const string friendDialog = "WindowManager/menuDialogs/friendDialog", search = friendDialog + "/FriendRecommandPage/ScrollField/Content/FriendSearch_BG";

		// from the village: main menu, friends
		static void openFriends(GameHarness h)
		{
			press(h, "CameraPivot/UIAnchors/TopRight/menuNaviBar/menuBtn");
			press(h, "WindowManager/menuDialogs/mainMenuDialog/FriendList");
		}

		static void befriend(GameHarness h, GameServer.Member a, GameServer.Member b)
		{
			lock (h.server.state)
			{
				// Friendship is stored on both members; the removal check in the search test looks
				// at both sides.
				a.friends.Add(b.id);
				b.friends.Add(a.id);
			}
		}

		// from the village: main menu, friends, suggestions; searches the id and asks that player to be friends
		static void invite(GameHarness h, int showId, string name)
		{
			openFriends(h);
			press(h, friendDialog + "/RecommandBtn");
			type(h, search, showId.ToString());
			press(h, search + "/SearchBtn");
			FriendDisplay found = shown<FriendDisplay>(friendDialog + "/FriendRecommandPage", d => label(d, "FriendTag/FriendName") == name);
			press(h, found.transform.Find("RecommandAction"));
			Assert.Equal("Friend request sent.", confirmed(h));
			// This closes the friend dialog so the caller is back in the village.
			press(h, friendDialog + "/ButtonCancel");
		}

		// taps the post office; the first time the mailbox explains itself first
		static void openMailbox(GameHarness h)
		{
			press(h, "PostOffice(Clone)");
			GameObject help = GameObject.Find("WindowManager/houseDialogs/GameIllustrationDialog(Clone)");
			// The help dialog is absent or hiding after the first visit, and then nothing needs
			// closing.
			if (help != null && !help.GetComponent<UIDialog>().isHiding())
				press(h, help.transform.Find("InfoCloseBtn"));
		}

		static MailDisplay mail(string text)
		{
			return shown<MailDisplay>("WindowManager/houseDialogs", d => label(d, "Title") == text);
		}

		[Fact]
		public void SocialFriendsSearchAndInvite()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member bob = member(h, "Bob", 300002, 1), alice = member(h, "Alice", 300001, 2), carol = member(h, "Carol", 300003, 2);
				befriend(h, alice, carol);
				DatabaseManager dbm = login(h, alice);
				openFriends(h);
				press(h, friendDialog + "/RecommandBtn");
				Assert.Equal("ID: " + alice.showId, GameObject.Find(friendDialog + "/FriendRecommandPage/UserIDlabel").GetComponent<TextMeshEx>().text);
				Assert.Contains(dbm.socialHub.recommendList, f => f.showId == bob.showId);

				// nobody has this id: the game says so
				type(h, search, "99999");
				press(h, search + "/SearchBtn");
				// The test assumes that none of the members made here has the show id 99999.
				Assert.Equal("No player with ID 99999 was found.", confirmed(h));

				type(h, search, bob.showId.ToString());
				press(h, search + "/SearchBtn");
				Assert.Equal("Bob", dbm.socialHub.searchResult.Single().name);
				FriendDisplay found = shown<FriendDisplay>(friendDialog + "/FriendRecommandPage", d => label(d, "FriendTag/FriendName") == "Bob");
				press(h, found.transform.Find("RecommandAction"));
				Assert.Equal("Friend request sent.", confirmed(h));
				lock (h.server.state)
					Assert.Contains(bob.mails, x => GameServer.Call.toLong(x["type"]) == (int)Mailbox.MailType.addFriend && (string)x["message"] == alice.showId.ToString());

				// an old friend removed from the list
				press(h, friendDialog + "/FriendListBtn");
				FriendDisplay old = shown<FriendDisplay>(friendDialog + "/FriendListPage", d => label(d, "FriendTag/FriendName") == "Carol");
				press(h, old.transform.Find("ListAction"));
				press(h, friendDialog + "/FriendListPage/FriendListActions/DeleteFriend");
				Assert.Equal("Remove Carol from your friends?", GameObject.Find("YesNoDialog(Clone)/Label").GetComponent<TextMeshEx>().text);
				press(h, "YesNoDialog(Clone)/YesButton");
				h.run(30);
				Assert.DoesNotContain(dbm.socialHub.myFriendList, f => f.name == "Carol");
				lock (h.server.state)
					Assert.False(alice.friends.Contains(carol.id) || carol.friends.Contains(alice.id));
			}
		}

		// the rule: what a list holds takes taps where it stands, in the list's area and in front of it: a friend's action
		// button and the Remove of its bubble, the search box and its button, each by a tap at its point
		[Fact]
		public void SocialFriendsListTakesTaps()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member alice = member(h, "Alice", 300001, 2), carol = member(h, "Carol", 300003, 2);
				befriend(h, alice, carol);
				DatabaseManager dbm = login(h, alice);
				openFriends(h);
				FriendDisplay old = shown<FriendDisplay>(friendDialog + "/FriendListPage", d => label(d, "FriendTag/FriendName") == "Carol");
				// Value throws if the action button has no tap point, which is the case when
				// something in front of it takes the tap.
				h.tap(ScreenView.tapPoint(old.transform.Find("ListAction").gameObject).Value);
				h.tap(friendDialog + "/FriendListPage/FriendListActions/DeleteFriend");
				Assert.True(h.runUntil(() => GameObject.Find("YesNoDialog(Clone)") != null, 300), "no question");
				press(h, "YesNoDialog(Clone)/YesButton");
				Assert.True(h.runUntil(() => !dbm.socialHub.myFriendList.Any(f => f.name == "Carol"), 300), "not removed");

				h.tap(friendDialog + "/RecommandBtn");
				h.tap(search);
				// This time the text is fed after the real tap on the search box; the tap only
				// opens the input dialog, and the text is read when InputBox is pressed.
				TouchScreenKeyboard.feedText("99999");
				press(h, "InputDialog(Clone)/InputBox");
				press(h, "InputDialog(Clone)/YesButton");
				h.tap(search + "/SearchBtn");
				Assert.Equal("No player with ID 99999 was found.", confirmed(h));
			}
		}

		[Fact]
		public void SocialMailboxFriendRequestAndClovers()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member bob = member(h, "Bob", 300002, 1), alice = member(h, "Alice", 300001, 1);
				login(h, bob);
				invite(h, alice.showId, "Alice");

				// Alice accepts in her mailbox, then gives Bob a clover and asks him for one
				DatabaseManager dbm = login(h, alice);
				openMailbox(h);
				press(h, mail("Friend Request").transform.Find("Confirm"));
				Assert.Equal("You and Bob are now friends!", confirmed(h));
				Assert.True(h.runUntil(() => dbm.socialHub.myFriendList.Any(f => f.showId == bob.showId), 300));
				lock (h.server.state)
					Assert.True(alice.friends.Contains(bob.id) && bob.friends.Contains(alice.id));
				const string mailbox = "WindowManager/houseDialogs/MailboxDialog(Clone)";
				press(h, mailbox + "/Outbox");
				press(h, mailbox + "/OutboxPage/SelectButton");
				press(h, mailbox + "/MassiveOperation");
				Assert.Equal("Clover sent!", confirmed(h));
				press(h, mailbox + "/OutboxPage/RequestBtn");
				press(h, mailbox + "/OutboxPage/SelectButton");
				press(h, mailbox + "/MassiveOperation");
				Assert.Equal("Clover request sent!", confirmed(h));
				h.run(30);

				// Bob takes the clover and sends one back, and answers the request
				dbm = login(h, bob);
				int clovers = dbm.tribeInfo.clover;
				openMailbox(h);
				press(h, mail("Clover Gift").transform.Find("Confirm"));
				// Claiming a gift asks whether to send a clover back, and Yes sends it.
				press(h, "YesNoDialog(Clone)/YesButton");
				Assert.Equal("Clover sent!", confirmed(h));
				press(h, mail("Clover Request").transform.Find("Confirm"));
				Assert.Equal("Clover sent!", confirmed(h));
				// Bob ends up one clover ahead, the gift's, so the two clovers he sent did not
				// cost him any.
				Assert.Equal(clovers + 1, dbm.tribeInfo.clover);
				h.run(30);
				lock (h.server.state)
					Assert.Equal(clovers + 1, GameServer.Call.toLong(bob.tribe["clover"]));

				// Alice claims both clovers at once
				dbm = login(h, alice);
				clovers = dbm.tribeInfo.clover;
				openMailbox(h);
				// Two clovers are waiting: the one Bob sent back for her gift, and his answer to
				// her request.
				Assert.Equal(2, dbm.mailbox.mails.Values.Count(x => x.type == (int)Mailbox.MailType.giveClover || x.type == (int)Mailbox.MailType.returnClover));
				press(h, mailbox + "/MassiveOperation");
				Assert.Equal("All clovers claimed and returned to your friends!", confirmed(h));
				Assert.Equal(clovers + 2, dbm.tribeInfo.clover);
				h.run(30);
				lock (h.server.state)
					Assert.Equal(clovers + 2, GameServer.Call.toLong(alice.tribe["clover"]));
			}
		}

		[Fact]
		public void SocialRankingLists()
		{
			using (GameHarness h = new GameHarness())
			{
				// Standing points: Bob 300, Alice 120, Carol 500. Bob and Alice are in country 1
				// and Carol is in country 2.
				GameServer.Member bob = member(h, "Bob", 300002, 1, 300), alice = member(h, "Alice", 300001, 1, 120), carol = member(h, "Carol", 300003, 2, 500);
				befriend(h, alice, bob);
				DatabaseManager dbm = login(h, alice);
				press(h, "CameraPivot/UIAnchors/TopLeft/combatNaviBar/rankingBtn");
				RankingDialog dialog = GameObject.Find("WindowManager/menuDialogs/rankingDialog").GetComponent<RankingDialog>();
				Assert.True(h.runUntil(() => !dialog.isHiding(), 300), "no ranking dialog");
				// The first entry is the player herself, followed by everyone by points from
				// highest to lowest. In the world list that is Carol 500, Bob 300, Alice 120,
				// which puts Alice 3rd. In her country and among her friends only Bob is ahead of
				// her, so she is 2nd.
				Assert.Equal(new[] { "Alice", "Carol", "Bob", "Alice" }, dbm.allPlayerRankingList.Select(r => r.name));
				Assert.Equal(new[] { "Alice", "Bob", "Alice" }, dbm.countryRankingList.Select(r => r.name));
				Assert.Equal(new[] { "Alice", "Bob", "Alice" }, dbm.friendsRankingList.Select(r => r.name));
				Assert.Equal(new[] { 3, 2, 2 }, new[] { dbm.allPlayerRankingList[0].ranking, dbm.countryRankingList[0].ranking, dbm.friendsRankingList[0].ranking });

				const string ranking = "WindowManager/menuDialogs/rankingDialog";
				Assert.Equal("3", GameObject.Find(ranking + "/PlayerRankingDisplay/Standings").GetComponent<UILabel>().text);
				press(h, ranking + "/RankingPage/CountryTabBtn");
				Assert.Equal("2", GameObject.Find(ranking + "/PlayerRankingDisplay/Standings").GetComponent<UILabel>().text);
				RankingDisplay first = shown<RankingDisplay>(ranking + "/RankingPage", d => label(d, "FriendTab/FriendName") == "Bob");
				Assert.Equal("1", first.transform.Find("Standings").GetComponent<UILabel>().text);

				// the rewards of the standings, the world's and then the country's (its first three places with their blessing)
				h.tap(GameHarness.listed("rankingDialog/ShowRewardBtn"));
				h.tap(GameHarness.listed("RewardPage/CountryTabBtn"));
				RankingRewardDisplay top = shown<RankingRewardDisplay>(ranking + "/RewardPage", d => d.transform.Find("Standings").GetComponent<UILabel>().text == "3");
				Assert.Equal("2000", top.transform.Find("RankPoint").GetComponent<UILabel>().text);
				// the first place's gifts beside its blessing (countryRankReward.dat: 50 soul gems, 10000 coins)
				Assert.Subset(ScreenView.lines().Where(l => l.Contains("rankRewardDisplayPrefab(Clone)/itemDisplays/AmountBG/Amount  "))
					.Select(l => l.Split('"')[1]).ToHashSet(), new HashSet<string> { "50", "10000" });
			}
		}

		// Chat -------------------------------------------------------------------------------------------------

		static readonly string ngircd = new[] { "/usr/sbin/ngircd", "/usr/bin/ngircd" }.FirstOrDefault(File.Exists);

		public class ChatFactAttribute : FactAttribute
		{
			public ChatFactAttribute()
			{
				// Setting Skip in the constructor makes xUnit report the test as skipped rather
				// than failed.
				if (ngircd == null)
					Skip = "ngircd is not installed (apt-get install ngircd; .ci/run installs it): no chat server to talk to";
			}
		}

		// Debian's ngircd on a free port of 127.0.0.1, with a configuration of its own
		sealed class ChatServer : IDisposable
		{
			public readonly int port;
			readonly Process process;
			readonly string folder = Path.Combine(Path.GetTempPath(), "social-chat-" + Guid.NewGuid().ToString("N"));

			public ChatServer()
			{
				// Port 0 asks the system for a free port. The listener is stopped again so that
				// ngircd can bind to that port.
				TcpListener free = new TcpListener(System.Net.IPAddress.Loopback, 0);
				free.Start();
				port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
				Directory.CreateDirectory(folder);
				// PAM, Ident and DNS are turned off so that ngircd does no lookups when a client
				// connects.
				File.WriteAllText(Path.Combine(folder, "ngircd.conf"), "[Global]\nName = chat.test\nInfo = test chat\nListen = 127.0.0.1\nPorts = " + port +
					"\nMotdPhrase = test\n[Options]\nPAM = no\nIdent = no\nDNS = no\n");
				// -n keeps ngircd in the foreground, so the process started here is the server
				// that Kill stops.
				process = Process.Start(new ProcessStartInfo(ngircd, "-n -f " + Path.Combine(folder, "ngircd.conf")) { RedirectStandardOutput = true, RedirectStandardError = true });
				Stopwatch clock = Stopwatch.StartNew();
				// This waits up to 10 s for the port to accept connections. If it never does, the
				// constructor returns anyway and the connects fail later.
				while (!answers() && clock.ElapsedMilliseconds < 10000)
					Thread.Sleep(50);
			}

			bool answers()
			{
				try
				{
					using (TcpClient c = new TcpClient())
					{
						c.Connect("127.0.0.1", port);
						return true;
					}
				}
				catch (SocketException)
				{
					return false;
				}
			}

			public void Dispose()
			{
				// The folder is deleted only after the server has exited.
				process.Kill();
				process.WaitForExit();
				Directory.Delete(folder, true);
			}
		}

		// another player's chat client, written plainly against IRC
		sealed class Peer : IDisposable
		{
			readonly TcpClient client = new TcpClient();
			readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
			public readonly StringBuilder seen = new StringBuilder();

			public Peer(int port, string nick)
			{
				client.Connect("127.0.0.1", port);
				// A background reader queues every line until the server closes the stream. Being
				// a background thread, it doesn't keep the test process alive.
				new Thread(() =>
				{
					StreamReader r = new StreamReader(client.GetStream(), new UTF8Encoding(false));
					string line;
					try
					{
						while ((line = r.ReadLine()) != null)
							lines.Enqueue(line);
					}
					catch (IOException)
					{
					}
				}) { IsBackground = true }.Start();
				send("NICK " + nick);
				// IRC registration needs both NICK and USER before the server sends its 001
				// welcome.
				send("USER " + nick + " 0 * :" + nick);
			}

			public void send(string line)
			{
				byte[] b = Encoding.UTF8.GetBytes(line + "\r\n");
				client.GetStream().Write(b, 0, b.Length);
			}

			// runs frames until a line from the server contains the text
			public bool waitFor(GameHarness h, string text)
			{
				return h.runUntil(() =>
				{
					string line;
					while (lines.TryDequeue(out line))
					{
						// A PING is answered with a PONG carrying the same argument, but only
						// while waitFor is running.
						if (line.StartsWith("PING"))
							send("PONG" + line.Substring(4));
						seen.AppendLine(line);
					}
					// The 5 ms sleep in each frame gives the reader thread time, so 2000 frames
					// take at least 10 s.
					Thread.Sleep(5);
					// The check runs over everything seen so far, so a line matched earlier still
					// counts.
					return seen.ToString().Contains(text);
				}, 2000);
			}

			public void Dispose()
			{
				client.Close();
			}
		}

		[ChatFact]
		public void SocialChatInChannels()
		{
			using (GameHarness h = new GameHarness())
			using (ChatServer chat = new ChatServer())
			{
				h.server.chatPort = chat.port;
				GameServer.Member alice = member(h, "Alice", 300001, 1);
				DatabaseManager dbm = login(h, alice);
				using (Peer bob = new Peer(chat.port, "bob"))
				{
					// Bob has to be registered before his JOIN is accepted.
					Assert.True(bob.waitFor(h, " 001 "), "the peer is not welcome");
					bob.send("JOIN #000");
					press(h, "CameraPivot/UIAnchors/BottomLeft/positionNaviBar/chatBtn");
					const string dialog = "WindowManager/menuDialogs/chatDialog";
					Assert.True(h.runUntil(() => !GameObject.Find(dialog).GetComponent<ChatDialog>().isHiding(), 300), "no chat dialog");
					// The button shows the channel number as three digits, without the '#'.
					Assert.Equal("000", GameObject.Find(dialog + "/ChannelBtn/Label").GetComponent<TextMeshEx>().text);
					Assert.True(bob.waitFor(h, "JOIN :#000"), "Alice never joined #000: " + bob.seen);

					// an empty line cannot be sent (the game keeps the send button off); a line reaches the other client as "name: text"
					typeInto(h, dialog + "/InputBox", "");
					// No tap point means the send button can't be tapped. The direct press after
					// it still fires, and the Single check below proves that it sent nothing.
					Assert.Null(GameHarness.tapPoint(dialog + "/Confirm"));
					press(h, dialog + "/Confirm");
					typeInto(h, dialog + "/InputBox", "hello bob");
					press(h, dialog + "/Confirm");
					Assert.True(bob.waitFor(h, "PRIVMSG #000 :Alice: hello bob"), bob.seen.ToString());
					Assert.Single(bob.seen.ToString().Split('\n'), l => l.Contains("PRIVMSG #000 :Alice:"));

					// Bob's line and Bob's template come back rendered in Alice's dialog
					bob.send("PRIVMSG #000 :Bob: hi alice");
					bob.send("PRIVMSG #000 :Bob: \u0001IgotAdino 11\u0001");
					ChatScrollAdder log = GameObject.Find(dialog + "/ScrollField").GetComponent<ChatScrollAdder>();
					string dino = dbm.localeString("dinos", 11, "name");
					Assert.True(h.runUntil(() => { Thread.Sleep(5); return dbm.chatRoom.chatLog["#000"].text.Contains(dino); }, 2000), dbm.chatRoom.chatLog["#000"].text);
					// what the dialog's log shows: the names in colour, a line each
					Transform text = GameObject.Find(dialog + "/ScrollField").GetComponent<UIScrollField>().scrollContent.transform.Find("Text");
					Assert.Equal("<color=#8effb6ff>Alice</color>: hello bob<p><color=#8effb6ff>Bob</color>: hi alice<p><color=#8effb6ff>Bob</color> got a 5-star dino: " + dino + "!",
						text.GetComponent<TextMeshEx>().text);
					// The template line counts as one line of the log.
					Assert.Equal(3, dbm.chatRoom.chatLog["#000"].lines.Count);

					// to channel 7: Alice leaves #000, and talks with Bob there
					type(h, dialog + "/ChannelBtn", "7");
					Assert.Equal("007", GameObject.Find(dialog + "/ChannelBtn/Label").GetComponent<TextMeshEx>().text);
					// Switching channels leaves the old channel.
					Assert.True(bob.waitFor(h, "PART #000"), bob.seen.ToString());
					bob.send("JOIN #007");
					Assert.True(bob.waitFor(h, "JOIN :#007"), bob.seen.ToString());
					typeInto(h, dialog + "/InputBox", "over here");
					press(h, dialog + "/Confirm");
					Assert.True(bob.waitFor(h, "PRIVMSG #007 :Alice: over here"), bob.seen.ToString());

					// the channel is kept for the next time
					press(h, dialog + "/ButtonCancel");
					// Closing the dialog stores the channel, and it is written to member.dat.
					Assert.Equal("#007", dbm.preferredChannelName);
					Assert.Contains("\"preferredChannelName\":\"#007\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "member.dat")));

					// back in the village, Bob's next line pops up over the chat button
					bob.send("PRIVMSG #007 :Bob: see you");
					PositionNaviBar bar = GameObject.Find("CameraPivot/UIAnchors/BottomLeft/positionNaviBar").GetComponent<PositionNaviBar>();
					Assert.True(h.runUntil(() => { Thread.Sleep(5); return bar.message.text == "Bob: see you"; }, 2000), "no message over the chat button: " + bar.message.text);
				}
			}
		}
	}
}
