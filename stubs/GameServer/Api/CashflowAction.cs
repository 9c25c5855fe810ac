// Stand-in for the game server's CashflowAction group: the store's soul-gem packs (paid through the platform's billing,
// which credits nothing here) and the soul gem to coin exchange.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class CashflowAction
	{
		public const int coinExchange = 4;	// the platform value of SoulStoneExchangeDialog's list

		// soul-gem packs: price in US cents, soul gems, bonus soul gems
		static readonly int[][] soulGemPacks = { new[] { 99, 60, 0 }, new[] { 499, 300, 30 }, new[] { 1499, 980, 120 }, new[] { 2999, 1980, 300 }, new[] { 4999, 3280, 600 }, new[] { 9999, 6480, 1500 } };
		// coin exchange: soul gems, bonus coins (coins = soul gems * misc.dat rate)
		static readonly int[][] coinPacks = { new[] { 10, 0 }, new[] { 50, 500 }, new[] { 100, 2000 }, new[] { 500, 15000 } };

		static JsonObject cashItem(int id, int platform, double amount, string itemId, int giftType, int original, int offer)
		{
			return new JsonObject
			{
				["id"] = id, ["type"] = platform, ["amount"] = amount, ["itemId"] = itemId,
				["gifts"] = new JsonArray(new JsonObject { ["type"] = giftType, ["original"] = original, ["offer"] = offer }),
			};
		}

		/// <summary> The CashItemInfoObject list of a platform (1 Android, 2 iOS: soul-gem packs; 4: coin exchange). </summary>
		public static JsonArray itemList(StaticTables tables, int platform)
		{
			JsonArray list = new JsonArray();
			if (platform == 1 || platform == 2)
			{
				for (int i = 0; i < soulGemPacks.Length; i++)
				{
					int[] p = soulGemPacks[i];
					list.Add(cashItem(i + 1, platform, p[0] / 100.0, "soulgem" + p[1], 2, p[1], p[1] + p[2]));
				}
			}
			else if (platform == coinExchange)
			{
				long rate = Call.toLong(tables.table("misc.dat").FirstOrDefault()?["amount"], 100);
				for (int i = 0; i < coinPacks.Length; i++)
				{
					int[] p = coinPacks[i];
					list.Add(cashItem(101 + i, platform, p[0], "coin" + p[0], 1, (int)(p[0] * rate), (int)(p[0] * rate) + p[1]));
				}
			}
			return list;
		}

		// platform -> data.itemList
		[Api("CashflowAction/readItemList")]
		static Reply readItemList(Call c)
		{
			return Reply.ok(new JsonObject { ["itemList"] = itemList(c.tables, c.getInt("platform")) });
		}

		// itemId of a coin exchange item: its soul gems (amount) for its coins (offer)
		[Api("CashflowAction/soulGemToCoin")]
		static Reply soulGemToCoin(Call c)
		{
			JsonObject item = itemList(c.tables, coinExchange).OfType<JsonObject>().FirstOrDefault(x => x["itemId"].ToString() == c.getString("itemId"));
			if (item == null) return Reply.fail(ErrorType.checkDataFailed, "no exchange item " + c.getString("itemId"));
			JsonObject tribe = c.member.tribe;
			long cost = Call.toLong(item["amount"]);
			if (Call.toLong(tribe["soulGem"], 0) < cost) return Reply.fail(ErrorType.checkDataFailed, "not enough soul gems");
			State.addItem(tribe, 2, (int)-cost);
			State.addItem(tribe, 1, (int)Call.toLong(item["gifts"][0]["offer"]));
			return Reply.ok();
		}
	}
}
