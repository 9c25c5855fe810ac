// Stand-in for the game server's black market (TribalAction group): goods drawn for an hour (MarketPage refreshes the
// market an hour after its resetTime), a refresh for 1 soul gem, each good bought once.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class TribalAction
	{
		public const int marketGoods = 6;
		public const long marketPeriod = 3600000L;

		// goods: itemId, amount, resourceType (1 coin, 2 soul gem, 3 summon point, 4 friendly point), resourceAmount
		static readonly int[][] marketPool =
		{
			new[] { 11, 1, 1, 800 }, new[] { 12, 1, 1, 2000 }, new[] { 13, 1, 2, 10 }, new[] { 14, 1, 2, 20 }, new[] { 15, 1, 2, 40 },
			new[] { 501, 1, 3, 60 }, new[] { 511, 1, 3, 60 }, new[] { 521, 1, 3, 60 }, new[] { 531, 1, 3, 60 },
			new[] { 100, 1, 4, 30 }, new[] { 110, 1, 4, 30 }, new[] { 120, 1, 1, 1200 }, new[] { 130, 1, 1, 1200 },
			new[] { 1001, 5, 4, 50 }, new[] { 1004, 5, 3, 150 }, new[] { 1007, 5, 1, 1500 }, new[] { 1009, 3, 2, 30 },
		};

		/// <summary> New goods for the member from `now` (drawn from the member's id and the time, so repeatable). </summary>
		public static JsonObject newMarket(Member m, long now)
		{
			Random random = new Random((int)(m.id * 7919 + now / 1000 % 1000003));
			JsonArray list = new JsonArray();
			foreach (int[] g in marketPool.OrderBy(g => random.Next()).Take(marketGoods))
			{
				list.Add(new JsonObject { ["itemId"] = g[0], ["amount"] = g[1], ["resourceType"] = g[2], ["resourceAmount"] = g[3], ["bought"] = false });
			}
			return new JsonObject { ["resetTime"] = now, ["itemIdList"] = list };
		}

		// data.blackMarket: the goods of this hour
		[Api("TribalAction/readBlackMarket")]
		static Reply readBlackMarket(Call c)
		{
			Member m = c.member;
			if (m.blackMarket == null || c.now >= Call.toLong(m.blackMarket["resetTime"]) + marketPeriod) m.blackMarket = newMarket(m, c.now);
			return Reply.ok(new JsonObject { ["blackMarket"] = m.blackMarket.DeepClone() });
		}

		// data.blackMarket: new goods for 1 soul gem
		[Api("TribalAction/resetBlackMarket")]
		static Reply resetBlackMarket(Call c)
		{
			Member m = c.member;
			if (Call.toLong(m.tribe["soulGem"], 0) < 1) return Reply.fail(ErrorType.checkDataFailed, "not enough soul gems");
			State.addItem(m.tribe, 2, -1);
			m.blackMarket = newMarket(m, c.now);
			return Reply.ok(new JsonObject { ["blackMarket"] = m.blackMarket.DeepClone() });
		}

		// itemId (the good's item), resourceType: its own, or soul gems for a coin price (DatabaseManager.getSoulgemCost)
		[Api("TribalAction/buyBlackMarketItem")]
		static Reply buyBlackMarketItem(Call c)
		{
			Member m = c.member;
			JsonObject good = m.blackMarket == null ? null : ((JsonArray)m.blackMarket["itemIdList"]).OfType<JsonObject>()
				.FirstOrDefault(g => Call.toLong(g["itemId"]) == c.getLong("itemId") && g["bought"].ToString() != "true");
			if (good == null) return Reply.fail(ErrorType.checkDataFailed, "no such good " + c.getLong("itemId"));
			int type = (int)Call.toLong(good["resourceType"]), cost = (int)Call.toLong(good["resourceAmount"]), paid = c.getInt("resourceType", type);
			if (paid == 2 && type == 1)
			{
				long rate = Call.toLong(c.tables.table("misc.dat").FirstOrDefault()?["amount"], 100);
				cost = (int)Math.Ceiling((double)cost / rate);
			}
			else if (paid != type) return Reply.fail(ErrorType.checkDataFailed, "the good is not sold for " + paid);
			string[] resources = { null, "coin", "soulGem", "summonPoint", "friendlyPoint" };
			if (Call.toLong(m.tribe[resources[paid]], 0) < cost) return Reply.fail(ErrorType.checkDataFailed, "not enough " + resources[paid]);
			State.addItem(m.tribe, paid, -cost);
			State.addItem(m.tribe, (int)Call.toLong(good["itemId"]), (int)Call.toLong(good["amount"]));
			good["bought"] = true;
			return Reply.ok();
		}
	}
}
