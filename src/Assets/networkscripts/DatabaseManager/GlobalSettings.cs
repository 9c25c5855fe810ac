using UnityEngine;
using System;

/// <summary>
/// Build and connection settings of the client.
/// The version-check (proxy) address comes from the environment variable GAME_SERVER, else this machine;
/// versionCheck then switches server and chat to the addresses that the proxy names.
/// </summary>
public static class GlobalSettings
{
	public const string serverVariable = "GAME_SERVER";
	public static string proxy = Environment.GetEnvironmentVariable(serverVariable) ?? "http://127.0.0.1:18080/";

	public static string server { get; set; } = proxy;
	public static string chatServer { get; set; }
	public static int chatPort { get; set; }

	public const string version = "1.0.0";
	public static readonly string serverHint = (proxy.Contains("127.0.0.1") || proxy.Contains("localhost")) ? " (local)" : string.Empty;
	public static bool debug = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";

	// {0}: the two-digit share condition (BattleResultDialog)
	public static string fbShareImgURL { get { return proxy + "share/fb_share_{0}.png"; } }
}
