// The start: from the title screen into the village, against the game server's stand-in.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void newMemberGoesFromTitleToVillage()
		{
			using (GameHarness h = new GameHarness())
			{
				// The 2 passed here comes back as the tribe's country, which is checked against
				// dbm.tribeInfo.country below.
				h.startToVillage(2);

				DatabaseManager dbm = DatabaseManager.getRuntime();
				// The server state is read only while locked on it, as in every other access these
				// tests make to it.
				lock (h.server.state)
				{
					GameServer.Member member = h.server.state.findByEvreVioId(EvreVioSdk.defaultUserId.ToString());
					Assert.Equal(member.id, dbm.id);
					Assert.Equal(member.loginHash, dbm.loginHash);
					Assert.Equal(2, dbm.tribeInfo.country);
					Assert.Equal((int)member.tribe["coin"], dbm.tribeInfo.coin);
					Assert.Equal(member.tribe["houses"].AsArray().Count, dbm.tribeInfo.houses.Count);
					Assert.Equal(member.dinos.Count, dbm.tribeInfo.dinos.Count);
				}
				// The login hash must also be saved in member.dat; the next test writes that same
				// format by hand to stand for a returning member.
				Assert.Contains("\"loginHash\":" + dbm.loginHash, File.ReadAllText(Application.persistentDataPath + "/member.dat"));
			}
		}

		[Fact]
		public void returningMemberLogsInWithoutRegistering()
		{
			using (GameHarness h = new GameHarness())
			{
				GameServer.Member member;
				// The member exists on the server before the title starts, and member.dat carries
				// its id and hash, so the client logs in with them.
				lock (h.server.state)
					member = h.server.state.newMember("Returning", 3, EvreVioSdk.defaultUserId.ToString(), GameServer.Server.now);
				File.WriteAllText(Application.persistentDataPath + "/member.dat",
					"{\"username\":\"Returning\",\"id\":" + member.id + ",\"loginHash\":" + member.loginHash + "}");

				h.startTitle();
				h.tap("TitlePage/startClick");
				Assert.True(h.runUntil(() => GameHarness.scene == "SLG" && GameObject.Find("Managers") != null, 6000), "not in the village");

				DatabaseManager dbm = DatabaseManager.getRuntime();
				Assert.Equal(member.id, dbm.id);
				Assert.Equal(3, dbm.tribeInfo.country);
				lock (h.server.state)
				{
					// A single member proves the login registered no second one.
					Assert.Single(h.server.state.members);
					Assert.Equal(member.loginHash, dbm.loginHash);
				}
			}
		}

		[Fact]
		public void refusedVersionShowsUpdateDialog()
		{
			using (GameHarness h = new GameHarness())
			using (HttpListener proxy = refusingProxy())
			{
				h.startTitle();
				// The expected text comes from the client's own locale table, so the check follows
				// its wording.
				string expected = DatabaseManager.getRuntime().localeString("dialogs", "versioncheck");
				Assert.True(h.runUntil(() => ScreenView.lines().Exists(l => l.Contains(expected)), 300), "no update dialog");
				// While the version is refused, the start button takes no tap.
				Assert.Null(GameHarness.tapPoint("TitlePage/startClick"));
			}
		}

		// a version check that wants a newer client: the proxy answers unsuccessful with the update link
		static HttpListener refusingProxy()
		{
			// Port 0 lets the system choose a free port; the TcpListener is stopped at once so
			// that HttpListener can bind the same port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			GlobalSettings.proxy = url;
			// The answer is encrypted once and the same bytes are sent for every request.
			byte[] answer = Encoding.UTF8.GetBytes(GameServer.Server.encrypt(
				"{\"isSuccess\":false,\"now\":" + GameServer.Server.now + ",\"responseType\":{\"type\":0,\"message\":\"\"},\"data\":{\"android\":\"" + url + "download\"}}"));
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext c;
					// GetContextAsync throws once the listener is stopped or disposed at the end
					// of the test's using, and either exception ends the loop.
					try { c = await listener.GetContextAsync(); }
					catch (HttpListenerException) { return; }
					catch (System.ObjectDisposedException) { return; }
					c.Response.OutputStream.Write(answer, 0, answer.Length);
					c.Response.Close();
				}
			});
			return listener;
		}
	}
}
