// Stand-in for the game server's dino rules: the numbers of the client's Dino class (src/Assets/scripts/SLG/SLGdino/Dino.cs)
// over the member's dino JSON (DinoDynamicInfoObject) and the static tables (dino.dat, item.dat, dinoEvoReq.dat).
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class DinoAction
	{
		public const int expPerLevel = 50, feedCostPerLevel = 10;		// Dino: exp and feeding coins x level x stars
		public const double feedTimePerLevel = 60;						// Dino: seconds from 0 to full hp x level x stars
		public const int soulDinoID = 999, maxSoulLevel = 20;
		public const int smallExp = 100, mediumExp = 200, largeExp = 400;	// DatabaseManager.small/medium/largeExpDinoProvides
		public const int dinoSpaceCost = 2, dinoSpaceGrowthAmount = 10, dinoSpaceUpperLimit = 200;	// DatabaseManager
		public const double cloverToTimeRate = 20;						// DatabaseManager: seconds of healing per clover

		public static double num(JsonNode n) { return n == null ? 0 : double.Parse(n.ToJsonString(), CultureInfo.InvariantCulture); }
		static long get(JsonObject o, string key) { return Call.toLong(o[key], 0); }

		public static JsonObject kind(StaticTables t, long staticId) { return t.rows("dino.dat", "id", staticId).FirstOrDefault(); }

		// 996..999 are tributes only (ZooEditDialog): no leveling, growing, evolution or runes
		static bool tributeOnly(long staticId) { return staticId >= 996 && staticId < 1000; }

		// Dino.getHP: hp recovers from startHealingTime at healingSpeed per second, up to 1
		public static double hp(JsonObject d, long now)
		{
			double speed = num(d["healingSpeed"]);
			if (speed <= 0) return num(d["hp"]);
			return Math.Min(1, num(d["hp"]) + speed * (now - get(d, "startHealingTime")) / 1000.0);
		}

		// Dino.getRecoverTime: seconds to full hp while healing
		public static double recoverTime(JsonObject d, long now)
		{
			double speed = num(d["healingSpeed"]);
			return speed <= 0 ? 0 : (1 - hp(d, now)) / speed;
		}

		public static long maxExp(long level, JsonObject kind) { return expPerLevel * level * get(kind, "starLevel"); }
		public static long feedCost(JsonObject d, JsonObject kind) { return feedCostPerLevel * get(d, "level") * get(kind, "starLevel"); }
		public static double healingSpeed(JsonObject d, JsonObject kind) { return 1 / (feedTimePerLevel * get(d, "level") * get(kind, "starLevel")); }

		// Dino.getProvidedExp: by the tribute's stars; the soul dino gives soul level only
		public static long providedExp(JsonObject tribute, StaticTables t)
		{
			long id = get(tribute, "staticDataID");
			if (id == soulDinoID) return 0;
			long stars = get(kind(t, id), "starLevel");
			return stars <= 2 ? smallExp : stars == 3 ? mediumExp : largeExp;
		}

		// Dino.gainExp in place: levels up to the next multiple of 10 and maxLevel, where exp stops at a full bar
		public static void gainExp(JsonObject d, JsonObject kind, long exp)
		{
			long level = get(d, "level"), total = get(d, "exp") + exp;
			long cap = Math.Min(get(kind, "maxLevel"), (level + 9) / 10 * 10);
			while (level < cap && total >= maxExp(level, kind))
			{
				total -= maxExp(level, kind);
				level++;
			}
			if (level >= cap) total = Math.Min(total, maxExp(level, kind));
			d["level"] = level;
			d["exp"] = total;
		}

		// Dino.isSameEvoGroup: the same first dino of the evolution chain
		static long evoRoot(long staticId, StaticTables t)
		{
			for (JsonObject before = t.rows("dino.dat", "evoID", staticId).FirstOrDefault(); before != null; before = t.rows("dino.dat", "evoID", staticId).FirstOrDefault())
				staticId = get(before, "id");
			return staticId;
		}

		public static bool sameEvoGroup(long a, long b, StaticTables t) { return evoRoot(a, t) == evoRoot(b, t); }

		static JsonArray backpack(Member m) { return (JsonArray)m.tribe["backpack"]; }

		public static long itemCount(Member m, long itemId) { return get(Member.byId(backpack(m), itemId, "itemId") ?? new JsonObject(), "amount"); }

		// takes n of an item out of the backpack (the entry goes at 0); false and nothing taken when short
		public static bool takeItem(Member m, long itemId, long n)
		{
			JsonObject item = Member.byId(backpack(m), itemId, "itemId");
			if (item == null || get(item, "amount") < n) return false;
			item["amount"] = get(item, "amount") - n;
			if (get(item, "amount") <= 0) backpack(m).Remove(item);
			return true;
		}

		// a dino heals no more from now: its hp is kept as it is
		public static void stopHealing(JsonObject d, long now)
		{
			d["hp"] = hp(d, now);
			d["startHealingTime"] = now;
			d["healingSpeed"] = 0.0;
		}
	}
}
