// Stand-in for the game server's RankingAction group: leaderboards by standings points.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class RankingAction
	{
		const int listSize = 100;

		static JsonObject rankingInfo(Member m, Member viewer)
		{
			return new JsonObject
			{
				["memberId"] = m.id, ["name"] = m.name, ["countryName"] = m.countryName, ["tribalId"] = m.tribe["id"].DeepClone(),
				["tribalLevel"] = m.tribe["tribalLevel"].DeepClone(), ["country"] = m.country, ["totem"] = m.tribe["totem"].DeepClone(),
				["standingsPoint"] = m.standingsPoint, ["fbFriend"] = m != viewer && m.fbId != string.Empty && viewer.fbFriendIds.Contains(m.fbId),
				["img"] = m.fbImg, ["fbId"] = m.fbId, ["fbName"] = m.fbName,
			};
		}

		// type 1 all members, 2 the member's country, 3 the member and its friends:
		// data.myRanking (RankingInfoObject JSON), data.ranking (its place: ties share one, as the client's list counts),
		// data.rankingList = the first 100 by standingsPoint
		[Api("RankingAction/readLeaderBoard")]
		static Reply readLeaderBoard(Call c)
		{
			Member me = c.member;
			int type = c.getInt("type");
			IEnumerable<Member> pool = c.state.members.Values;
			if (type == 2) pool = pool.Where(m => m.country == me.country);
			else if (type == 3) pool = pool.Where(m => m == me || me.isFriendOf(m));
			List<Member> ranked = pool.OrderByDescending(m => m.standingsPoint).ThenBy(m => m.id).ToList();
			return Reply.ok(new JsonObject
			{
				["myRanking"] = rankingInfo(me, me),
				["ranking"] = 1 + ranked.Select(m => m.standingsPoint).Distinct().Count(p => p > me.standingsPoint),
				["rankingList"] = new JsonArray(ranked.Take(listSize).Select(m => (JsonNode)rankingInfo(m, me)).ToArray()),
			});
		}
	}
}
