// Stand-in for the game server's village rules (TribalAction/PeopleAction): what a member's tribe pays and earns,
// read from the static tables as the client reads them (SLGHouse, SLGTotem, HouseDialogs, ZooManager, ...).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Member
	{
		public const long late = 5000;				// ms a "time is up" of the client may be ahead of this server's clock
		public JsonObject peopleCandidate;			// PeopleAction/readPeopleCandidate, waiting for peopleSetHouse
		public int adsToday;						// theater ads rewarded on adsDay (AdManager allows 10 a day)
		public long adsDay;

		public JsonArray houses { get { return (JsonArray)tribe["houses"]; } }
		public JsonArray dinoZoos { get { return (JsonArray)tribe["dinoZoos"]; } }
		public JsonArray people { get { return (JsonArray)tribe["people"]; } }

		public long get(string key) { return Call.toLong(tribe[key], 0); }
		public void add(string key, long amount) { tribe[key] = get(key) + amount; }

		public static JsonObject byId(JsonArray list, long id, string key = "id")
		{
			return list.OfType<JsonObject>().FirstOrDefault(x => Call.toLong(x[key]) == id);
		}

		public static long nextId(JsonArray list)
		{
			return list.OfType<JsonObject>().Select(x => Call.toLong(x["id"], 0)).DefaultIfEmpty(0).Max() + 1;
		}

		/// <summary> Pays coins (resourceType 1) or their price in soul gems (2, misc.dat rate); false and nothing spent when short. </summary>
		public bool pay(int resourceType, long coins, StaticTables t)
		{
			if (resourceType == 1) return spend("coin", coins);
			if (resourceType == 2) return spend("soulGem", soulGemsFor(coins, t));
			return false;
		}

		public bool spend(string currency, long amount)
		{
			if (amount < 0 || get(currency) < amount) return false;
			add(currency, -amount);
			return true;
		}

		// DatabaseManager.getSoulgemCost
		public static long soulGemsFor(long coins, StaticTables t)
		{
			long rate = Call.toLong(t.table("misc.dat")[0]["amount"], 100);
			return (coins + rate - 1) / rate;
		}

		// TribalManager.gainExp: eventExp.dat by DatabaseManager.EventType
		public void gainExp(int eventType, StaticTables t)
		{
			JsonObject row = t.rows("eventExp.dat", "id", eventType).FirstOrDefault();
			if (row != null) add("tribalExp", Call.toLong(row["exp"], 0));
		}

		public static JsonObject houseRow(StaticTables t, long type, long level)
		{
			return t.rows("house.dat", "type", type).FirstOrDefault(r => Call.toLong(r["level"]) == level);
		}

		// TribalBuildLimit column of a building type (house.dat type, 7 = dino zoo)
		public static string limitColumn(long type)
		{
			switch (type)
			{
				case 1: return "house";
				case 2: return "arrowTower";
				case 3: return "eggTower";
				case 4: return "wall";
				case 5: return "evoWorkshop";
				case 7: return "dinoZoo";
				default: return null;
			}
		}

		public long buildLimit(long type, StaticTables t)
		{
			JsonObject row = t.rows("buildLimit.dat", "lv", get("tribalLevel")).FirstOrDefault();
			string column = limitColumn(type);
			return row == null || column == null ? 0 : Call.toLong(row[column], 0);
		}

		// the parameter of the blessing of that effect the tribe has (TribalInfoObject.getBlessingParameter), else 1
		public double blessing(int effect, StaticTables t)
		{
			foreach (JsonObject b in ((JsonArray)tribe["blessings"]).OfType<JsonObject>())
			{
				JsonObject row = t.rows("blessing.dat", "id", Call.toLong(b["id"])).FirstOrDefault();
				if (row != null && Call.toLong(row["type"]) == effect) return (double)row["parameter"];
			}
			return 1;
		}

		/// <summary> Coins a house (type 1) holds now, as SLGHouse.getCurrentProfit. </summary>
		public double houseProfit(JsonObject h, StaticTables t, long now)
		{
			JsonObject row = houseRow(t, 1, Call.toLong(h["level"]));
			if (Call.toLong(h["type"]) != 1 || Call.toLong(h["profitType"]) != 1 || row == null) return 0;
			float minutes = (now - Call.toLong(h["profitStartTime"])) / 1000 / 60f;
			double profit = Call.toLong(h["profit"], 0) + minutes * ((JsonArray)h["peopleInHouse"]).Count * (double)row["profitBasis"] * blessing(1, t);
			return Math.Min(profit, Call.toLong(row["profitLimit"], 0));
		}

		// SLGHouse.changeProfitSpeed: before the earning speed of a house changes
		public void keepProfit(JsonObject h, StaticTables t, long now)
		{
			if (Call.toLong(h["type"]) != 1 || Call.toLong(h["profitType"]) != 1) return;
			h["profit"] = (long)Math.Floor(houseProfit(h, t, now));
			h["profitStartTime"] = now;
		}

		public void keepAllProfits(StaticTables t, long now)
		{
			foreach (JsonObject h in houses.OfType<JsonObject>()) keepProfit(h, t, now);
		}

		/// <summary> Summon points the totem holds now, as SLGTotem.getCurrentProfit. </summary>
		public double totemProfit(long now)
		{
			double limit = 1000 + get("summonGem") * 500;
			double profit = get("profitSp") + (now - get("profitSpStartTime")) * (limit / (24.0 * 3600 * 1000));
			return Math.Min(profit, limit);
		}

		// SLGTotem.changeProfitSpeed
		public void keepTotemProfit(long now)
		{
			tribe["profitSp"] = (long)Math.Floor(totemProfit(now));
			tribe["profitSpStartTime"] = now;
		}

		// a villager leaves his house; his attack skill goes with him when nobody else there has it (SLGHouseManager.removePeopleFromHouse)
		public void leaveHouse(JsonObject person, StaticTables t, long now)
		{
			long id = Call.toLong(person["id"]);
			JsonObject h = houses.OfType<JsonObject>().FirstOrDefault(x => ((JsonArray)x["peopleInHouse"]).Any(p => Call.toLong(p) == id));
			if (h == null) return;
			keepProfit(h, t, now);
			JsonArray inHouse = (JsonArray)h["peopleInHouse"];
			long skill = Call.toLong(person["attackSkill_ID"]);
			if (inHouse.Count(p => Call.toLong(byId(people, Call.toLong(p))?["attackSkill_ID"]) == skill) == 1)
			{
				JsonArray skills = (JsonArray)h["attackSkills"];
				var kept = skills.Select(s => Call.toLong(s)).Where(s => s != skill).ToList();
				while (kept.Count < skills.Count) kept.Add(-1);
				h["attackSkills"] = new JsonArray(kept.Select(s => (JsonNode)s).ToArray());
			}
			inHouse.Remove(inHouse.First(p => Call.toLong(p) == id));
		}

		// room for one more villager in a house (type 1)
		public bool hasRoom(JsonObject h, StaticTables t)
		{
			JsonObject row = h == null || Call.toLong(h["type"]) != 1 ? null : houseRow(t, 1, Call.toLong(h["level"]));
			return row != null && ((JsonArray)h["peopleInHouse"]).Count < Call.toLong(row["maxCapacity"], 0);
		}

		// the tutorial is over when its task is gone or the last one (1013) is finished (MissionCenter.getTutorialStage)
		public bool tutorialDone
		{
			get
			{
				JsonObject t = tasks.OfType<JsonObject>().FirstOrDefault(x => Call.toLong(x["groupId"]) == 1000);
				return t == null || Call.toLong(t["taskId"]) == 1013 && t["finished"] != null && (bool)t["finished"];
			}
		}
	}
}
