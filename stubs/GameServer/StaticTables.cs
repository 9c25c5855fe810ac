// Stand-in for the game server's static tables: the game's own src/Assets/Resources/StaticData/<name>.dat.* files
// (the same text the client loads), or the Resources folder that env GAME_RESOURCES names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class StaticTables
	{
		// the names that StaticDataAction/readStaticData checks (DBCreadStaticData) and their files
		public static readonly Dictionary<string, string> files = new Dictionary<string, string>
		{
			["staticHouse"] = "house.dat", ["staticHouseRequiremen"] = "houseReq.dat", ["staticMaxPositionIDLimit"] = "spaceReq.dat",
			["staticTribalBuildLimit"] = "buildLimit.dat", ["staticUpRequireLv"] = "expLimit.dat", ["staticDinoInfo"] = "dino.dat",
			["staticEventExp"] = "eventExp.dat", ["staticBlessing"] = "blessing.dat", ["staticSoldierInfo"] = "soldier.dat",
			["staticEvoItem"] = "evoItem.dat", ["staticItemInfo"] = "item.dat", ["staticPveTribal"] = "pve.dat",
			["staticTribalEvent"] = "tribalEvent.dat", ["staticAbility"] = "ability.dat", ["staticDinoEvo"] = "dinoEvoReq.dat",
			["staticHousePhoto"] = "houseSkin.dat", ["staticTask"] = "missions.dat", ["staticDiscoveryGifts"] = "explore.dat",
			["staticExchangeRate"] = "misc.dat", ["staticRankGifts"] = "allRankReward.dat", ["staticCountryRankGifts"] = "countryRankReward.dat",
			["staticDailyLoginGifts"] = "dailyBonus.dat", ["staticLevelingRune"] = "runeCrafting.dat",
		};
		public const string storeEventPrefix = "staticDeposit_";	// + locale: storeEvent.dat

		public readonly string folder;
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();
		readonly Dictionary<string, JsonNode> nodes = new Dictionary<string, JsonNode>();

		public StaticTables(string folder = null)
		{
			this.folder = folder ?? Path.Combine(findResources(), "StaticData");
		}

		public static string fileOf(string name)
		{
			if (name.StartsWith(storeEventPrefix)) return "storeEvent.dat";
			string file;
			return files.TryGetValue(name, out file) ? file : null;
		}

		/// <summary> Text of a table ("house.dat"), null when the file is absent. </summary>
		public string text(string file)
		{
			lock (texts)
			{
				string value;
				if (!texts.TryGetValue(file, out value))
				{
					string path = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f) == file || Path.GetFileNameWithoutExtension(f) == file) : null;
					value = path == null ? null : File.ReadAllText(path, Encoding.UTF8);
					texts[file] = value;
				}
				return value;
			}
		}

		/// <summary> A table parsed, for the rules: read only (DeepClone before putting it in a reply); an empty array when absent. </summary>
		public JsonArray table(string file)
		{
			lock (nodes)
			{
				JsonNode node;
				if (!nodes.TryGetValue(file, out node))
				{
					string t = text(file);
					nodes[file] = node = string.IsNullOrEmpty(t) ? new JsonArray() : JsonNode.Parse(t);
				}
				return node as JsonArray ?? new JsonArray();
			}
		}

		/// <summary> Rows of a table whose `key` equals value. </summary>
		public IEnumerable<JsonObject> rows(string file, string key, long value)
		{
			return table(file).OfType<JsonObject>().Where(r => Call.toLong(r[key]) == value);
		}

		// as the client's DatabaseManager.md5: lower-case hex of the UTF-8 text, leading '0's trimmed
		public static string md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant().TrimStart('0');
		}

		/// <summary> src/Assets/Resources above the current or the program's folder, or env GAME_RESOURCES. </summary>
		public static string findResources()
		{
			string set = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			if (!string.IsNullOrEmpty(set)) return set;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string resources = Path.Combine(dir.FullName, "src", "Assets", "Resources");
					if (Directory.Exists(resources)) return resources;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets", "Resources");
		}
	}
}
