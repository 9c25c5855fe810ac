// Stand-in for the game server's PvpAction group: opponents, battles, their ends and replays (rules in Battle.cs).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class PvpAction
	{
		public const int searchCost = 100;		// DatabaseManager.pvpSearchOpponentCost (coins, or their soul gems)
		public const int vsFriendCost = 100;	// DatabaseManager.pvpVsFriendCost (friendly points)

		static Reply refuse(string why) { return Reply.fail(ErrorType.checkDataFailed, why); }

		// an opponent offered: data.pvpSet and data.tribal; the member's battle until it starts or is given up
		static Reply offer(Call c, string kind, Member opponent, long setId = -1)
		{
			JsonObject tribe = (opponent == null ? c.state.generatedTribe(c.member, c.tables) : opponent.tribe).DeepClone().AsObject();
			Battle b = new Battle { id = ++c.state.lastBattleId, kind = kind, opponent = opponent, tribe = tribe, logId = setId };
			b.set = State.pvpSet(setId >= 0 ? (int)setId : b.id, opponent, tribe, c.tables, c.now);
			c.member.battle = b;
			return Reply.ok(new JsonObject { ["pvpSet"] = b.set.DeepClone(), ["tribal"] = tribe.DeepClone() });
		}

		// resourceType 1 coins, 2 soul gems: another member, not protected, nearest in level (not the one just offered),
		// else a tribe of the static data
		static Reply search(Call c, bool pay)
		{
			if (pay && !c.member.pay(c.getInt("resourceType", 1), searchCost, c.tables)) return refuse("not enough to search");
			Member last = c.member.battle == null ? null : c.member.battle.opponent;
			long level = c.member.get("tribalLevel");
			Member opponent = c.state.members.Values
				.Where(m => m != c.member && m != last && !m.isProtected(c.tables, c.now))
				.OrderBy(m => System.Math.Abs(m.get("tribalLevel") - level)).ThenBy(m => m.get("lastDefTime")).ThenBy(m => m.id)
				.FirstOrDefault();
			return offer(c, Battle.pvp, opponent);
		}

		[Api("PvpAction/readPvpList")]
		static Reply readPvpList(Call c) { return search(c, true); }

		// the same search, free (a test of the client)
		[Api("PvpAction/readPvpListTest")]
		static Reply readPvpListTest(Call c) { return search(c, false); }

		// pvpSet{id = a defence report}: its attacker (pvpSet.id stays the report's id, as the client finds the log by it)
		[Api("PvpAction/revenge")]
		static Reply revenge(Call c)
		{
			long logId = Call.toLong(c["pvpSet"]?["id"]);
			JsonObject log = Member.byId(c.member.pvpLogs, logId);
			Member attacker = log == null ? null : c.state.find(Call.toLong(log["attackerId"]));
			if (attacker == null || (log["revenge"] != null && (bool)log["revenge"])) return refuse("no revenge on " + logId);
			return offer(c, Battle.revenge, attacker, logId);
		}

		// memberId = a friend's showId (or id): a PvP battle against that friend (after pvpFriendCost)
		[Api("PvpAction/assignPvpList")]
		static Reply assignPvpList(Call c)
		{
			Member friend = c.state.findByShowId(c.getLong("memberId")) ?? c.state.find(c.getLong("memberId"));
			if (friend == null || friend == c.member) return refuse("no member " + c.getLong("memberId"));
			return offer(c, Battle.friend, friend);
		}

		// memberId = a friend's showId (or id): a friendly practice against a copy of the friend's tribe, nothing lost
		[Api("PvpAction/readFriendlyPvpList")]
		static Reply readFriendlyPvpList(Call c)
		{
			Member friend = c.state.findByShowId(c.getLong("memberId")) ?? c.state.find(c.getLong("memberId"));
			if (friend == null || friend == c.member) return refuse("no member " + c.getLong("memberId"));
			return offer(c, Battle.friendly, friend);
		}

		// dinoId: the offered battle starts; data.pvpId = the battle's id (endPvp); attacking ends the own protection
		static Reply start(Call c, bool counted)
		{
			Battle b = c.member.battle;
			if (b == null || b.started || b.kind == Battle.friendly || b.kind == Battle.pve) return refuse("no battle to start");
			if (Member.byId(c.member.dinos, c.getLong("dinoId")) == null) return refuse("no dino " + c.getLong("dinoId"));
			b.started = true;
			b.dinoId = c.getLong("dinoId");
			b.startTime = c.now;
			if (counted && b.kind != Battle.revenge) c.member.add("pvpNum", 1);
			if (b.kind == Battle.revenge) Member.byId(c.member.pvpLogs, b.logId)["revenge"] = true;
			c.member.tribe["lastDefTime"] = 0;
			return Reply.ok(new JsonObject { ["pvpId"] = b.id });
		}

		[Api("PvpAction/startPvp")]
		static Reply startPvp(Call c) { return start(c, true); }

		// a test battle (DummyPVPManager): not counted in the day's battles
		[Api("PvpAction/startDummyPvp")]
		static Reply startDummyPvp(Call c) { return start(c, false); }

		// dinoId: data.pvpId, data.friendlyPoint = what the practice gives (at its end or quit)
		[Api("PvpAction/startFriendPvp")]
		static Reply startFriendPvp(Call c)
		{
			Battle b = c.member.battle;
			if (b == null || b.started || b.kind != Battle.friendly) return refuse("no practice to start");
			if (Member.byId(c.member.dinos, c.getLong("dinoId")) == null) return refuse("no dino " + c.getLong("dinoId"));
			b.started = true;
			b.dinoId = c.getLong("dinoId");
			b.startTime = c.now;
			return Reply.ok(new JsonObject { ["pvpId"] = b.id, ["friendlyPoint"] = Member.friendlyPoints });
		}

		static Battle started(Call c, long id, bool friendly)
		{
			Battle b = c.member.battle;
			return b != null && b.started && b.id == id && (b.kind == Battle.friendly) == friendly && b.kind != Battle.pve ? b : null;
		}

		// pvpSet{id, result, totemCoin, dinoId, dinoHp, houseCoin[{id, coin, profit}], pvpprocess (text)}
		[Api("PvpAction/endPvp")]
		static Reply endPvp(Call c)
		{
			JsonObject end = c["pvpSet"] as JsonObject;
			if (end == null || started(c, Call.toLong(end["id"]), false) == null) return refuse("no battle " + Call.toLong(end?["id"]));
			c.state.endPvp(c.member, end, c.tables, c.now);
			return Reply.ok();
		}

		// pvpSet{id, result}: the practice's friendly points, whatever its result
		[Api("PvpAction/endFriendPvp")]
		static Reply endFriendPvp(Call c)
		{
			if (started(c, Call.toLong(c["pvpSet"]?["id"]), true) == null) return refuse("no practice " + Call.toLong(c["pvpSet"]?["id"]));
			c.member.add("friendlyPoint", Member.friendlyPoints);
			c.member.battle = null;
			return Reply.ok();
		}

		// pvpSet{dinoId, dinoHp}: giving up a started battle: a loss; the dino comes back with the health that the client
		// gives it (half less than at the quit, PVPGameManager.quiteToSLG), the defender gets a report of an attack that left
		[Api("PvpAction/quitPvp")]
		static Reply quitPvp(Call c)
		{
			Battle b = c.member.battle;
			if (b == null || !b.started || b.kind == Battle.friendly || b.kind == Battle.pve) return refuse("no battle to quit");
			c.member.setDinoHp(Call.toLong(c["pvpSet"]?["dinoId"], b.dinoId), Member.toDouble(c["pvpSet"]?["dinoHp"], 0), c.now);
			if (b.opponent != null) c.state.defenceReport(c.member, b.opponent, b, 2, 0, 0, new JsonArray(), false, c.now);
			c.member.battle = null;
			return Reply.ok();
		}

		// as its end: the practice's friendly points (SLGgameManager adds them whatever the result)
		[Api("PvpAction/quitFriendPvp")]
		static Reply quitFriendPvp(Call c)
		{
			Battle b = c.member.battle;
			if (b == null || !b.started || b.kind != Battle.friendly) return refuse("no practice to quit");
			c.member.add("friendlyPoint", Member.friendlyPoints);
			c.member.battle = null;
			return Reply.ok();
		}

		// the offered opponent given up before the battle (the search is not paid back)
		static Reply release(Call c)
		{
			if (c.member.battle != null && !c.member.battle.started) c.member.battle = null;
			return Reply.ok();
		}

		[Api("PvpAction/quitPvpList")]
		static Reply quitPvpList(Call c) { return release(c); }

		[Api("PvpAction/quitFriendList")]
		static Reply quitFriendList(Call c) { return release(c); }

		[Api("PvpAction/backRevenge")]
		static Reply backRevenge(Call c) { return release(c); }

		// one more battle today for a soul gem (DatabaseManager.pvpTimesCost / pvpTimesAmount)
		[Api("PvpAction/buyPvpNum")]
		static Reply buyPvpNum(Call c)
		{
			if (!c.member.spend("soulGem", 1)) return refuse("not enough soul gems");
			c.member.add("pvpNum", -1);
			return Reply.ok();
		}

		// a PvP battle against a friend costs friendly points
		[Api("PvpAction/pvpFriendCost")]
		static Reply pvpFriendCost(Call c)
		{
			if (!c.member.spend("friendlyPoint", vsFriendCost)) return refuse("not enough friendly points");
			return Reply.ok();
		}

		// pvpId: data.pvpprocess = the text endPvp stored
		[Api("PvpAction/readReplay")]
		static Reply readReplay(Call c)
		{
			string process;
			if (!c.state.replays.TryGetValue(c.getLong("pvpId"), out process)) return refuse("no replay " + c.getLong("pvpId"));
			return Reply.ok(new JsonObject { ["pvpprocess"] = process });
		}
	}
}
