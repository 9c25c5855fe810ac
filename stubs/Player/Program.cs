// Stands in for Unity's player on the phone: starts the game server's stand-in on the port of GAME_SERVER unless one
// answers there (--no-server: never; --past-tutorial: its new members start with the tutorial over) and ngircd on GAME_CHAT_PORT (default 6667) when it is installed, registers the
// scene set-ups, loads "Title" (--scene NAME: that scene) and runs 30 frames a second. Typed commands on standard input, in order:
//   tap X Y      a press and a release at screen pixel (X, Y) (0,0 = bottom left of 1280x720)
//   drag X Y X2 Y2  a press at (X, Y), moved to (X2, Y2) over ten frames, released there
//   press X Y    a finger pressed at (X, Y) and held there (frames N: as long as it is held) until
//   move X Y     the held finger moves to (X, Y) over ten frames
//   release      the finger is lifted where it is
//   key NAME     a press and a release of a KeyCode (e.g. Escape)
//   type TEXT    what the user types into the next keyboard that opens (TEXT may be empty)
//   frames N     wait until N more frames have run
//   screen       what the screen shows: active objects with their visible texts and the point to tap; no frames run
//                then until the next command, so that what moves is still where it was shown when the user taps it
//   pause        the phone sends the app to the background (OnApplicationFocus(false), OnApplicationPause(true)): its
//                frames don't run (frames N still waits) until
//   resume       the app is back (OnApplicationPause(false), OnApplicationFocus(true))
//   quit         (also the end of the input, and Application.Quit)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Player
{
	static class Program
	{
		static bool paused, looking;	// looking: the user reads the screen (no frames until the next command)
		static Vector3 finger;	// where the finger is (press, move)

		static int Main(string[] args)
		{
			GameServer.Server server = null;
			Process chat = null;
			Uri address = new Uri(GlobalSettings.proxy);
			if (Array.IndexOf(args, "--no-server") < 0 && address.IsLoopback && !answers(address.Port))
			{
				server = new GameServer.Server(address.Port);
				server.state.pastTutorial = Array.IndexOf(args, "--past-tutorial") >= 0;
				server.Start();
			}
			int chatPort = int.Parse(Environment.GetEnvironmentVariable("GAME_CHAT_PORT") ?? "6667");
			string ngircd = findProgram("ngircd");
			if (ngircd != null && !answers(chatPort))
				chat = startChat(ngircd, chatPort);
			Console.CancelKeyPress += (s, e) => chat?.Kill();

			BlockingCollection<string> commands = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
					commands.Add(line);
				commands.CompleteAdding();
			}) { IsBackground = true }.Start();

			Scenes.register();
			int scene = Array.IndexOf(args, "--scene") + 1;
			Application.LoadLevel(scene > 0 && scene < args.Length ? args[scene] : "Title");
			Stopwatch clock = Stopwatch.StartNew();
			long frames = 0, waitUntil = 0;
			while (!EngineLoop.quitRequested)
			{
				string command;
				if (looking)
					clock.Stop();
				bool ready = frames >= waitUntil && (paused || !Input.feeding);	// a command's finger steps play out first
				if (ready && commands.TryTake(out command, looking ? Timeout.Infinite : 0))
				{
					clock.Start();
					looking = false;
					if (!run(command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries), frames, ref waitUntil))
						break;
					continue;
				}
				if (ready && commands.IsCompleted)
					break;
				if (!paused)
					EngineLoop.Frame();
				frames++;
				long ahead = frames * 1000 / 30 - clock.ElapsedMilliseconds;
				if (ahead > 0)
					Thread.Sleep((int)ahead);
			}
			if (chat != null)
				chat.Kill();
			if (server != null)
				server.Stop();
			return 0;
		}

		// one command; false to quit
		static bool run(string[] c, long frames, ref long waitUntil)
		{
			if (c.Length == 0)
				return true;
			try
			{
				switch (c[0])
				{
					case "tap":
						Vector3 p = new Vector3(float.Parse(c[1]), float.Parse(c[2]), 0f);
						Input.feedMouse(p, true);
						Input.feedMouse(p, false);
						break;
					case "drag":
						Vector3 from = new Vector3(float.Parse(c[1]), float.Parse(c[2]), 0f), to = new Vector3(float.Parse(c[3]), float.Parse(c[4]), 0f);
						for (int i = 0; i <= 10; i++)
							Input.feedMouse(from + (to - from) * (i / 10f), true);
						Input.feedMouse(to, false);
						break;
					case "press":
						finger = new Vector3(float.Parse(c[1]), float.Parse(c[2]), 0f);
						Input.feedMouse(finger, true);
						break;
					case "move":
						Vector3 next = new Vector3(float.Parse(c[1]), float.Parse(c[2]), 0f);
						for (int i = 1; i <= 10; i++)
							Input.feedMouse(finger + (next - finger) * (i / 10f), true);
						finger = next;
						break;
					case "release":
						Input.feedMouse(finger, false);
						break;
					case "key":
						KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), c[1], true);
						Input.feedKey(key, true);
						Input.feedKey(key, false);
						break;
					case "type":
						TouchScreenKeyboard.feedText(string.Join(" ", c, 1, c.Length - 1));
						break;
					case "frames":
						waitUntil = frames + int.Parse(c[1]);
						break;
					case "screen":
						Console.WriteLine("--- screen: " + Application.loadedLevelName + ", frame " + frames);
						foreach (string line in ScreenView.lines())
							Console.WriteLine(line);
						Console.WriteLine("---");
						looking = true;
						break;
					case "pause":
					case "resume":
						if (paused == (c[0] == "pause"))
							break;	// an app away can't be sent away again
						paused = !paused;
						EngineLoop.SendApplicationFocus(!paused);
						break;
					case "quit":
						return false;
					default:
						Console.WriteLine("commands: tap X Y | drag X Y X2 Y2 | press X Y | move X Y | release | key NAME | type TEXT | frames N | screen | pause | resume | quit");
						break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + string.Join(" ", c));
			}
			return true;
		}

		static bool answers(int port)
		{
			try
			{
				using (TcpClient client = new TcpClient())
					return client.ConnectAsync("127.0.0.1", port).Wait(500) && client.Connected;
			}
			catch (AggregateException)
			{
				return false;
			}
		}

		static string findProgram(string name)
		{
			foreach (string dir in (Environment.GetEnvironmentVariable("PATH") + ":/usr/sbin").Split(':'))
				if (dir != "" && File.Exists(Path.Combine(dir, name)))
					return Path.Combine(dir, name);
			return null;
		}

		// ngircd in the foreground with a minimal configuration in a temporary folder
		static Process startChat(string ngircd, int port)
		{
			string folder = Path.Combine(Path.GetTempPath(), "game-chat-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string conf = Path.Combine(folder, "ngircd.conf");
			File.WriteAllText(conf, "[Global]\nName = chat.local\nInfo = game chat\nListen = 127.0.0.1\nPorts = " + port +
				"\nMotdPhrase = game chat\n[Options]\nPAM = no\nIdent = no\nDNS = no\n");
			ProcessStartInfo start = new ProcessStartInfo(ngircd, "-n -f " + conf)
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			Process p = Process.Start(start);
			p.OutputDataReceived += (s, e) => { };
			p.ErrorDataReceived += (s, e) => { };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			return p;
		}
	}
}
