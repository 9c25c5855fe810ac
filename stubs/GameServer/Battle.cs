// Stand-in for the game server's battle records (PvpAction/PveAction): the battle a member prepares or fights, the loot
// it offers, the replays of the battles, and the rules that apply a battle's end to both tribes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary> One battle from its offer (search, revenge, friend, stage) to its end. </summary>
	public class Battle
	{
		public const string pvp = "pvp", friend = "friend", revenge = "revenge", friendly = "friendly", pve = "pve";

		public int id;
		public string kind;
		public Member opponent;			// null: a tribe made from the static data, or a PvE stage
		public JsonObject tribe;		// the opponent's tribe as offered
		public JsonObject set;			// the pvpSet offered (loot); for PvE: firstGifts, passGifts
		public long logId = -1;			// revenge: the defence report it answers
		public int stage;				// PvE: the stage id
		public bool started;
		public long dinoId = -1;
		public long startTime;
	}

	public partial class Member
	{
		public const long protection = 14400000;	// DatabaseManager.pvpProtectionDuration: no attack within 4 h of the last one
		public const int friendlyPoints = 10;		// what a friendly practice gives (startFriendPvp friendlyPoint)

		public Battle battle;

		/// <summary> Attacked less than 4 h ago, or under a protection blessing (blessing.dat type 4). </summary>
		public bool isProtected(StaticTables t, long now)
		{
			if (get("lastDefTime") + protection > now) return true;
			return ((JsonArray)tribe["blessings"]).OfType<JsonObject>().Any(b => Call.toLong(b["endTime"]) > now
				&& Call.toLong(t.rows("blessing.dat", "id", Call.toLong(b["id"])).FirstOrDefault()?["type"]) == 4);
		}

		/// <summary> The dino's fighting power shown in a battle log: as Dino.getPower from its level (runes and blessings aside). </summary>
		public static int dinoPower(JsonObject dino, StaticTables t)
		{
			JsonObject row = t.rows("dino.dat", "id", Call.toLong(dino["staticDataID"])).FirstOrDefault();
			if (row == null) return 0;
			long level = Call.toLong(dino["level"], 1), maxLevel = Call.toLong(row["maxLevel"], 1);
			Func<string, string, double> value = (baseKey, maxKey) => maxLevel <= 1 ? Call.toLong(row[baseKey]) :
				Call.toLong(row[baseKey]) + (Call.toLong(row[maxKey]) - Call.toLong(row[baseKey])) * (double)(Math.Clamp(level, 1, maxLevel) - 1) / (maxLevel - 1);
			double atkSpeed = toDouble(row["atkSpeed"], 0);
			double dps = atkSpeed > 0 ? Math.Floor(value("baseATK", "maxATK")) / atkSpeed : 0;
			JsonObject ability = t.rows("ability.dat", "id", Call.toLong(row["abilityID"])).FirstOrDefault();
			double factor = ability == null ? 1 : toDouble(ability["powerFactor"], 1);
			return (int)Math.Floor(Math.Sqrt(Math.Floor(value("baseHP", "maxHP")) * dps) * 2 * factor);
		}

		// DinoSelectDialog: the exp of a win or a loss and the rank of a win, for an even match (the server does not see the
		// power estimate of the client); the tribe level's requireExp of expLimit.dat
		public static int battleExp(bool win, long tribalLevel, StaticTables t)
		{
			JsonObject row = t.rows("expLimit.dat", "lv", tribalLevel + 1).FirstOrDefault();
			long limit = row == null ? -1 : Call.toLong(row["requireExp"]);
			return 1 + (int)Math.Floor(limit * (win ? 0.031 : 0.011));
		}

		public const int winRank = 3, loseRank = -1;

		public static double toDouble(JsonNode node, double defaultValue)
		{
			double value;
			return node != null && double.TryParse(node.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public void setDinoHp(long dinoId, double hp, long now)
		{
			JsonObject dino = byId(dinos, dinoId);
			if (dino == null) return;
			dino["hp"] = Math.Clamp(hp, 0, 1);
			dino["startHealingTime"] = now;
			dino["healingSpeed"] = 0;
		}
	}

	public partial class State
	{
		public const int defenceReportMail = 4;	// Mailbox.MailType
		public int lastBattleId;
		public readonly Dictionary<long, string> replays = new Dictionary<long, string>();	// battle id -> pvpprocess

		/// <summary> The pvpSet of an opponent tribe: 20% of its coins to loot (half by the defence buildings and the totem,
		/// half by its houses, with what the houses hold), 10% of its summon points, 10 a tribe level from the system. </summary>
		public static JsonObject pvpSet(int id, Member opponent, JsonObject tribe, StaticTables t, long now)
		{
			long loot = Math.Max(0, Call.toLong(tribe["coin"], 0)) / 5;
			List<JsonObject> houses = ((JsonArray)tribe["houses"]).OfType<JsonObject>().Where(h => Call.toLong(h["type"]) == 1).ToList();
			long totemCoin = houses.Count == 0 ? loot : loot / 2;
			long share = houses.Count == 0 ? 0 : (loot - totemCoin) / houses.Count;
			JsonArray houseCoin = new JsonArray(houses.Select(h => (JsonNode)new JsonObject
			{
				["id"] = h["id"].DeepClone(), ["coin"] = share,
				["profit"] = opponent == null ? 0 : (long)Math.Floor(opponent.houseProfit(h, t, now)),
			}).ToArray());
			long maxCoin = totemCoin + houseCoin.Sum(h => Call.toLong(h["coin"]) + Call.toLong(h["profit"]));
			return new JsonObject
			{
				["id"] = id, ["isPvP"] = 1, ["memberName"] = opponent == null ? generatedName : opponent.name,
				["memberCountryName"] = opponent == null ? string.Empty : opponent.countryName, ["img"] = opponent == null ? string.Empty : opponent.fbImg,
				["maxCoin"] = maxCoin, ["totemCoin"] = totemCoin,
				["deffSummonPoint"] = Math.Max(0, Call.toLong(tribe["summonPoint"], 0)) / 10,
				["systemSummonPoint"] = 10 * Call.toLong(tribe["tribalLevel"], 1), ["houseCoin"] = houseCoin,
			};
		}

		public const string generatedName = "Wild Tribe";

		/// <summary> When no member can be attacked: a tribe of the stage of pve.dat nearest the attacker's level, with a vault. </summary>
		public JsonObject generatedTribe(Member attacker, StaticTables t)
		{
			JsonArray stages = t.table("pve.dat");
			long level = Call.toLong(attacker.tribe["tribalLevel"], 1);
			JsonObject row = (JsonObject)stages[(int)Math.Clamp(level - 1, 0, stages.Count - 1)];
			return new JsonObject
			{
				["id"] = 0, ["memberId"] = 0, ["country"] = 4, ["coin"] = 1000 * level, ["vaultLimitLv"] = 1, ["friendlyPoint"] = 0,
				["summonPoint"] = 100 * level, ["soulGem"] = 0, ["clover"] = 0, ["summonGem"] = 1, ["dinoLimit"] = 0, ["soulGemNum"] = 0,
				["pvpNum"] = 0, ["profitSpStartTime"] = 0, ["profitSp"] = 0, ["tribalLevel"] = level, ["tribalExp"] = 0, ["standingsPoint"] = 0,
				["photoID_Background"] = row["photoID_Background"].DeepClone(), ["totem"] = 1, ["lastDefTime"] = 0,
				["dailyLogin"] = new JsonObject { ["receiveTime"] = 0, ["num"] = 0 }, ["pveStages"] = new JsonArray(),
				["people"] = row["people"].DeepClone(), ["houses"] = row["houses"].DeepClone(), ["dinoZoos"] = new JsonArray(),
				["dinos"] = new JsonArray(), ["backpack"] = new JsonArray(), ["blessings"] = new JsonArray(), ["evoItem"] = new JsonArray(),
			};
		}

		/// <summary> The end of a PvP battle (endPvp): the loot (no more than offered), summon points and a summon gem for a win,
		/// exp and rank, the dino's health; the defender loses what was taken and gets a defence report with the replay. </summary>
		public void endPvp(Member attacker, JsonObject end, StaticTables t, long now)
		{
			Battle b = attacker.battle;
			bool win = Call.toLong(end["result"]) == 1;
			long totemCoin = Math.Clamp(Call.toLong(end["totemCoin"], 0), 0, Call.toLong(b.set["totemCoin"], 0));
			long coin = totemCoin, robbed = 0;
			Dictionary<long, long> profits = new Dictionary<long, long>();
			foreach (JsonObject hc in (end["houseCoin"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
			{
				JsonObject offered = Member.byId((JsonArray)b.set["houseCoin"], Call.toLong(hc["id"]));
				if (offered == null || profits.ContainsKey(Call.toLong(hc["id"]))) continue;
				coin += Math.Clamp(Call.toLong(hc["coin"], 0), 0, Call.toLong(offered["coin"], 0));
				long profit = Math.Clamp(Call.toLong(hc["profit"], 0), 0, Call.toLong(offered["profit"], 0));
				profits[Call.toLong(hc["id"])] = profit;
				robbed += profit;
			}
			long sp = win ? Call.toLong(b.set["deffSummonPoint"], 0) + Call.toLong(b.set["systemSummonPoint"], 0) : 0;
			bool gem = win && attacker.get("summonGem") < 3 && Call.toLong(b.tribe["summonGem"], 0) > 0;
			attacker.add("coin", coin + robbed);
			attacker.add("summonPoint", sp);
			if (gem) attacker.add("summonGem", 1);
			attacker.add("tribalExp", Member.battleExp(win, attacker.get("tribalLevel"), t));
			attacker.add("standingsPoint", win ? (b.kind == Battle.friend ? 0 : Member.winRank) : Member.loseRank);
			attacker.setDinoHp(Call.toLong(end["dinoId"], b.dinoId), Member.toDouble(end["dinoHp"], 1), now);
			string process = end["pvpprocess"] == null ? null : end["pvpprocess"].ToString();
			if (process != null) replays[b.id] = process;

			Member d = b.opponent;
			if (d != null)
			{
				long spLost = win ? Math.Min(d.get("summonPoint"), Call.toLong(b.set["deffSummonPoint"], 0)) : 0;
				d.add("coin", -Math.Min(d.get("coin"), coin));
				foreach (var p in profits.Where(p => p.Value > 0))
				{
					JsonObject h = Member.byId(d.houses, p.Key);
					if (h == null) continue;
					d.keepProfit(h, t, now);
					h["profit"] = Math.Max(0, Call.toLong(h["profit"], 0) - p.Value);
				}
				d.add("summonPoint", -spLost);
				if (gem) d.add("summonGem", -Math.Min(1, d.get("summonGem")));
				defenceReport(attacker, d, b, win ? 1 : 2, coin + robbed, spLost, ghostFires(process), process != null, now);
			}
			attacker.battle = null;
		}

		/// <summary> A defence report: the pvpLog (PvPlogSummaryInfoObject) and its mail (type 4, message = the log id). </summary>
		public void defenceReport(Member attacker, Member defender, Battle b, int result, long lostCoin, long lostSp, JsonArray ghostFires, bool replay, long now)
		{
			JsonObject dino = Member.byId(attacker.dinos, b.dinoId) ?? new JsonObject();
			defender.pvpLogs.Add(new JsonObject
			{
				["id"] = b.id, ["attackerId"] = attacker.id, ["attName"] = attacker.name, ["attCountryName"] = attacker.countryName,
				["img"] = attacker.fbImg, ["totem"] = attacker.tribe["totem"].DeepClone(), ["attCountry"] = attacker.country,
				["attTribalLv"] = attacker.get("tribalLevel"), ["staticDinoId"] = Call.toLong(dino["staticDataID"]),
				["dinoLv"] = Call.toLong(dino["level"]), ["dinoFighting"] = Member.dinoPower(dino, tables), ["result"] = result,
				["startTime"] = b.startTime, ["defLoseCoin"] = lostCoin, ["deffLoseSummonPoint"] = lostSp, ["revenge"] = false,
				["ghostFires"] = ghostFires, ["replay"] = replay,
			});
			defender.tribe["lastDefTime"] = now;
			sendMail(defender, defenceReportMail, attacker, string.Empty, b.id.ToString(), null, now);
		}

		// the "GhostFires" of a pvpprocess (SaveGamePlay.createRePlayData: a JSON text of the positions)
		static JsonArray ghostFires(string process)
		{
			try
			{
				JsonNode fires = process == null ? null : JsonNode.Parse(process)?["GhostFires"];
				return fires == null ? new JsonArray() : JsonNode.Parse(fires.ToString()) as JsonArray ?? new JsonArray();
			}
			catch (System.Text.Json.JsonException)
			{
				return new JsonArray();
			}
		}
	}
}
