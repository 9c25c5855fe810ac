// What every test that runs the game shares: a fresh engine, a fresh install (persistentDataPath emptied, the game's
// SDK singletons as a new process has them), the game server's stand-in in-process on a free port (GlobalSettings.proxy
// points at it), the Player's own scene set-ups, and a user's taps on the game's own objects.
//   using (GameHarness h = new GameHarness()) { h.startToVillage(); ... }
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// the engine is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class GameHarness : IDisposable
	{
		/// <summary>
		/// The game's assembly, loaded by name so that its statics can be reached by reflection.
		/// </summary>
		public static readonly Assembly game = Assembly.Load("Assembly-CSharp");

		public readonly GameServer.Server server;

		public GameHarness()
		{
			// The install is emptied first, so the server and the scenes set up against a clean
			// persistentDataPath.
			freshInstall();
			EvreVioSdk.paying = false;
			EvreVioSdk.calls.Clear();
			UnityNotificationManager.calls.Clear();
			UnityNotificationManager.pending.Clear();
			// Port 0 lets a free port be picked, and server.url carries the port that was actually
			// taken.
			server = new GameServer.Server(0);
			server.Start();
			GlobalSettings.proxy = server.url;
			Player.Scenes.register();
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			server.Stop();
		}

		// a fresh engine and install: persistentDataPath emptied, the game's SDK singletons as a new process has them
		static void freshInstall()
		{
			EngineLoop.Reset();
			// Each entry is deleted rather than the directory itself, so persistentDataPath still
			// exists for the game.
			foreach (string entry in Directory.GetFileSystemEntries(Application.persistentDataPath))
				if (Directory.Exists(entry))
					Directory.Delete(entry, true);
				else
					File.Delete(entry);
			resetStatic("EvreVioHandler", "socialInstance");
			resetStatic("EvreVioSDKHelper", "helperInstance");
		}

		// the game started afresh on the phone, whose SDK signs in as `evreVioId`, and the title tapped
		public void restartAs(string evreVioId)
		{
			freshInstall();
			// Set before the scenes register and the title loads, so the sign-in that the tap
			// starts reads this id.
			Environment.SetEnvironmentVariable("GAME_EVREVIO_ID", evreVioId);
			Player.Scenes.register();
			startTitle();
			tap("TitlePage/startClick");
		}

		// a static of the game set back to null, as a new process has it
		static void resetStatic(string type, string field)
		{
			Type t = game.GetType(type);
			// A type missing from the assembly is skipped, but a missing field on a type that
			// exists throws.
			if (t != null)
				t.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
		}

		public void run(int frames)
		{
			EngineLoop.Run(frames);
		}

		// frames until the condition holds (false when maxFrames ran first)
		public bool runUntil(Func<bool> condition, int maxFrames = 3000)
		{
			return EngineLoop.RunUntil(condition, maxFrames);
		}

		public static string scene
		{
			get { return Application.loadedLevelName; }
		}

		// the screen pixel to tap an object at (GameObject.Find path), null while it takes no taps or stands off the screen
		public static Vector3? tapPoint(string path)
		{
			GameObject g = GameObject.Find(path);
			Vector3? p = g == null ? null : ScreenView.tapPoint(g);
			// The bounds are half-open: on a screen 1280 wide, x = 1280 is already off it.
			return p != null && p.Value.x >= 0f && p.Value.x < Screen.width && p.Value.y >= 0f && p.Value.y < Screen.height ? p : null;
		}

		// the point that `screen` lists for the one shown object whose path ends so (as a user reads it off the screen)
		public static Vector3 listed(string pathEnd)
		{
			// The match holds for a line ending "<path>  \"text\"  tap X Y", and the quoted part
			// may be absent. For example, "a/menuBtn  tap 40 700" gives (40, 700, 0). Single
			// throws when no line matches or when several do.
			Match m = ScreenView.lines().Select(l => Regex.Match(l, "(^|/)" + Regex.Escape(pathEnd) + "(  \"[^\"]*\")?  tap (\\d+) (\\d+)$"))
				.Single(x => x.Success);
			return new Vector3(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value), 0f);
		}

		// a user's tap: press, release, and the frames that take them in
		public void tap(Vector3 screenPoint)
		{
			Input.feedMouse(screenPoint, true);
			Input.feedMouse(screenPoint, false);
			// Press and release are fed together, then three frames take them in.
			run(3);
		}

		// waits until the object takes taps, then taps it
		public void tap(string path, int maxFrames = 3000)
		{
			// The point is read again after the wait, because it can move until the object takes
			// taps.
			Assert.True(runUntil(() => tapPoint(path) != null, maxFrames), "never tappable: " + path);
			tap(tapPoint(path).Value);
		}

		public void startTitle()
		{
			Application.LoadLevel("Title");
			run(1);
		}

		// a new member from the title screen to the village: tap the title, pick a country, confirm it, wait for SLG
		public void startToVillage(int country = 1)
		{
			startTitle();
			tap("TitlePage/startClick");
			// The country panel counts as shown once it has slid to its local origin.
			Assert.True(runUntil(() => GameObject.Find("TitlePage/countryPanel").transform.localPosition == Vector3.zero), "no country panel");
			tap("TitlePage/countryPanel/Country_" + country);
			tap("TitlePage/countryPanel/comfirm" + country);
			waitForVillage();
		}

		// the frames until the village (SLG with its managers) stands
		public void waitForVillage()
		{
			// The scene name alone is not enough: the village stands only once its Managers object
			// exists.
			Assert.True(runUntil(() => scene == "SLG" && GameObject.Find("Managers") != null, 6000), "not in the village: " + scene);
		}
	}
}
