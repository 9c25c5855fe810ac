// Stand-in for the game server's TribalAction group, the village: building, upgrading, moving and selling houses,
// harvests, the evolution workshop, explorations, the totem (gacha, skin, blessings), dino zoos, new lots, tribal
// events. Each request is checked against the static tables (Village.cs) and applied to the member's tribe; a
// request the rules refuse answers checkDataFailed (the client shows it and reloads its data) and changes nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class TribalAction
	{
		static Reply refuse(string why) { return Reply.fail(ErrorType.checkDataFailed, why); }

		static JsonObject house(Call c) { return Member.byId(c.member.houses, Call.toLong(c["house"]?["id"])); }

		static long toHours(long ms) { return (Math.Max(0, ms) + 3599999) / 3600000; }

		static JsonObject row(Call c, string table, long id, string key = "id") { return c.tables.rows(table, key, id).FirstOrDefault(); }

		// ---- houses -----------------------------------------------------------------------------------------------

		// house{id (an empty lot), type, profitStartTime}, resourceType: the building starts (SLGHouseManager.startBuilding)
		[Api("TribalAction/startCreateHouse")]
		static Reply startCreateHouse(Call c)
		{
			Member m = c.member;
			JsonObject h = house(c);
			long type = Call.toLong(c["house"]?["type"]);
			JsonObject req = row(c, "houseReq.dat", type, "type");
			if (h == null || Call.toLong(h["type"]) != 6) return refuse("not an empty lot");
			if (req == null || Member.limitColumn(type) == null || type == 7) return refuse("cannot build type " + type);
			if (m.houses.Count(x => Call.toLong(x["type"]) == type) >= m.buildLimit(type, c.tables)) return refuse("build limit reached");
			if (!m.pay(c.getInt("resourceType"), Call.toLong(req["resource"]), c.tables)) return refuse("not enough coins or soul gems");
			h["type"] = type;
			h["level"] = 1;
			h["photoID"] = 1;
			h["profitType"] = 6;
			h["profitStartTime"] = c.now;
			h["profit"] = 0;
			return Reply.ok();
		}

		static void finishHouse(Call c, JsonObject h)
		{
			h["profitType"] = Call.toLong(h["type"]) == 1 ? 1 : 7;
			h["profitStartTime"] = c.now;
			h["profit"] = 0;
			c.member.gainExp(2, c.tables);	// createHouse
		}

		static long buildingLeft(Call c, JsonObject h)
		{
			return Call.toLong(h["profitStartTime"]) + Call.toLong(row(c, "houseReq.dat", Call.toLong(h["type"]), "type")["timeCost"]) - c.now;
		}

		// house{id}: its building time is over
		[Api("TribalAction/finishCreateHouse")]
		static Reply finishCreateHouse(Call c)
		{
			JsonObject h = house(c);
			if (h == null || Call.toLong(h["profitType"]) != 6) return refuse("not being built");
			if (buildingLeft(c, h) > Member.late) return refuse("still being built");
			finishHouse(c, h);
			return Reply.ok();
		}

		// house{id}, soulGem: finished at once, one soul gem an hour left (at least 1)
		[Api("TribalAction/speedUpCreateHouse")]
		static Reply speedUpCreateHouse(Call c)
		{
			JsonObject h = house(c);
			long soulGem = c.getLong("soulGem");
			if (h == null || Call.toLong(h["profitType"]) != 6) return refuse("not being built");
			if (soulGem < Math.Max(1, toHours(buildingLeft(c, h))) || !c.member.spend("soulGem", soulGem)) return refuse("not enough soul gems");
			finishHouse(c, h);
			return Reply.ok();
		}

		// house{id, photoID}, resourceType: one level up, for the upRequireResource of the next level in house.dat
		[Api("TribalAction/upHouse")]
		static Reply upHouse(Call c)
		{
			Member m = c.member;
			JsonObject h = house(c);
			if (h == null || Call.toLong(h["profitType"]) == 6) return refuse("no such building");
			long type = Call.toLong(h["type"]), level = Call.toLong(h["level"]);
			JsonObject next = Member.houseRow(c.tables, type, level + 1);
			if (next == null) return refuse("top level");
			if (m.get("tribalLevel") < Call.toLong(next["upRequireLv"])) return refuse("tribe level too low");
			m.keepProfit(h, c.tables, c.now);
			if (!m.pay(c.getInt("resourceType"), Call.toLong(next["upRequireResource"]), c.tables)) return refuse("not enough coins or soul gems");
			h["level"] = level + 1;
			if (type >= 2 && type <= 4) h["photoID"] = Call.toLong(h["photoID"]) + 1;
			m.gainExp(4, c.tables);	// upgradeHouse
			return Reply.ok();
		}

		// house{id}: a tower or wall is sold for the "sell" of its level; the lot is empty again
		[Api("TribalAction/sellHouse")]
		static Reply sellHouse(Call c)
		{
			JsonObject h = house(c);
			long type = h == null ? -1 : Call.toLong(h["type"]);
			if (type < 2 || type > 4 || Call.toLong(h["profitType"]) == 6) return refuse("only a tower or a wall is sold");
			c.member.add("coin", Call.toLong(Member.houseRow(c.tables, type, Call.toLong(h["level"]))["sell"]));
			h["type"] = 6;
			h["level"] = 1;
			h["photoID"] = 1;
			h["profitType"] = 7;
			h["attackSkills"] = new JsonArray(-1, -1, -1, -1, -1);
			return Reply.ok();
		}

		// houseList[{id, positionID}]: the houses change places among their own positions
		[Api("TribalAction/moveHouse")]
		static Reply moveHouse(Call c)
		{
			var moves = (c["houseList"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
				.Select(x => (h: Member.byId(c.member.houses, Call.toLong(x["id"])), pos: Call.toLong(x["positionID"]))).ToList();
			if (moves.Any(x => x.h == null) || moves.Select(x => x.h).Distinct().Count() != moves.Count) return refuse("unknown house");
			var before = moves.Select(x => Call.toLong(x.h["positionID"])).OrderBy(p => p);
			if (!before.SequenceEqual(moves.Select(x => x.pos).OrderBy(p => p))) return refuse("positions are not the houses' own");
			foreach (var x in moves) x.h["positionID"] = x.pos;
			return Reply.ok();
		}

		// house{id, attackSkills[5]}: each skill -1 or the attack skill of a villager of the house
		[Api("TribalAction/changHouseSkill")]
		static Reply changHouseSkill(Call c)
		{
			JsonObject h = house(c);
			JsonArray skills = c["house"]?["attackSkills"] as JsonArray;
			if (h == null || skills == null || skills.Count != 5) return refuse("no such house");
			var own = ((JsonArray)h["peopleInHouse"]).Select(p => Call.toLong(Member.byId(c.member.people, Call.toLong(p))?["attackSkill_ID"])).ToList();
			if (skills.Any(s => Call.toLong(s) != -1 && !own.Contains(Call.toLong(s)))) return refuse("no villager there has that skill");
			h["attackSkills"] = skills.DeepClone();
			return Reply.ok();
		}

		// house{id, photoID}, resourceType: a house skin of houseSkin.dat
		[Api("TribalAction/buyHousePhoto")]
		static Reply buyHousePhoto(Call c)
		{
			JsonObject h = house(c);
			JsonObject skin = row(c, "houseSkin.dat", Call.toLong(c["house"]?["photoID"]));
			if (h == null || Call.toLong(h["type"]) != 1 || skin == null) return refuse("no such house or skin");
			long cost = Call.toLong(skin["cost"]);
			bool paid = Call.toLong(skin["resourceType"]) == 2 ? c.member.spend("soulGem", cost) : c.member.pay(c.getInt("resourceType"), cost, c.tables);
			if (!paid) return refuse("not enough coins or soul gems");
			h["photoID"] = skin["id"].DeepClone();
			return Reply.ok();
		}

		// ---- harvests -----------------------------------------------------------------------------------------------

		// harvest{houseId, harvestCoin}: no more than the house holds
		[Api("TribalAction/harvestCoin")]
		static Reply harvestCoin(Call c)
		{
			Member m = c.member;
			JsonObject h = Member.byId(m.houses, Call.toLong(c["harvest"]?["houseId"]));
			long coin = Call.toLong(c["harvest"]?["harvestCoin"]);
			if (h == null || coin < 0 || coin > Math.Floor(m.houseProfit(h, c.tables, c.now)) + 1) return refuse("the house holds less");
			m.add("coin", coin);
			h["profit"] = 0;
			h["profitStartTime"] = c.now;
			return Reply.ok();
		}

		// harvestSp: the summon points of the totem
		[Api("TribalAction/harvestSp")]
		static Reply harvestSp(Call c)
		{
			Member m = c.member;
			long sp = c.getLong("harvestSp");
			if (sp < 0 || sp > Math.Floor(m.totemProfit(c.now)) + 1) return refuse("the totem holds less");
			m.add("summonPoint", sp);
			m.tribe["profitSp"] = 0;
			m.tribe["profitSpStartTime"] = c.now;
			return Reply.ok();
		}

		// the ghost fires left by attackers (all but the first of each defence report): 10 exp each, 1 summon point per 10
		[Api("TribalAction/receiveGhostFires")]
		static Reply receiveGhostFires(Call c)
		{
			int fires = 0;
			foreach (JsonObject log in c.member.pvpLogs.OfType<JsonObject>())
			{
				if (log["ghostFires"] is JsonArray f && f.Count > 0) fires += f.Count - 1;
				log["ghostFires"] = new JsonArray();
			}
			c.member.add("tribalExp", fires * 10);
			c.member.add("summonPoint", fires / 10);
			return Reply.ok(new JsonObject { ["ghostFires"] = fires });
		}

		// ---- workshop and watchtower (evoItem.dat; the tribe's evoItem list) ------------------------------------------

		static JsonObject production(Call c, long id) { return Member.byId((JsonArray)c.member.tribe["evoItem"], id); }

		static long productionLeft(Call c, JsonObject p)
		{
			return Call.toLong(p["startTime"]) + Call.toLong(row(c, "evoItem.dat", Call.toLong(p["id"]))["productTime"]) - c.now;
		}

		static bool producting(JsonObject p) { return p != null && p["producting"] != null && (bool)p["producting"]; }

		// pays the cost of an evoItem.dat row: coins or their soul gems (resourceType 1 rows), soul gems (2)
		static bool payProduction(Call c, JsonObject item)
		{
			long cost = Call.toLong(item["cost"]);
			return Call.toLong(item["resourceType"]) == 2 ? c.member.spend("soulGem", cost) : c.member.pay(c.getInt("resourceType"), cost, c.tables);
		}

		static void start(Call c, JsonObject p)
		{
			p["producting"] = true;
			p["startTime"] = c.now;
		}

		// houseId (the workshop), evoItemId (relic 11..15, relic k unlocked at workshop level k-10), resourceType
		[Api("TribalAction/produceEvoItem")]
		static Reply produceEvoItem(Call c)
		{
			JsonObject workshop = Member.byId(c.member.houses, c.getLong("houseId"));
			long id = c.getLong("evoItemId");
			JsonObject p = production(c, id), item = row(c, "evoItem.dat", id);
			if (workshop == null || Call.toLong(workshop["type"]) != 5 || id < 11 || id > 15 || p == null || item == null) return refuse("no such production");
			if (id - 10 > Call.toLong(workshop["level"])) return refuse("the workshop level is too low");
			if (producting(p)) return refuse("already in production");
			if (!payProduction(c, item)) return refuse("not enough coins or soul gems");
			start(c, p);
			return Reply.ok();
		}

		static Reply harvest(Call c, JsonObject p)
		{
			p["producting"] = false;
			State.addItem(c.member.tribe, (int)Call.toLong(p["id"]), (int)Call.toLong(row(c, "evoItem.dat", Call.toLong(p["id"]))["amountPerProduction"]));
			return Reply.ok();
		}

		// evoItemId: the production is done; its relics go to the backpack
		[Api("TribalAction/harvestEvoItem")]
		static Reply harvestEvoItem(Call c)
		{
			JsonObject p = production(c, c.getLong("evoItemId"));
			if (!producting(p) || c.getLong("evoItemId") > 15) return refuse("not in production");
			if (productionLeft(c, p) > Member.late) return refuse("not done yet");
			return harvest(c, p);
		}

		// evoItemId, soulGem: done at once, one soul gem an hour left
		[Api("TribalAction/speedUpHarvestEvoItem")]
		static Reply speedUpHarvestEvoItem(Call c)
		{
			JsonObject p = production(c, c.getLong("evoItemId"));
			long soulGem = c.getLong("soulGem");
			if (!producting(p) || c.getLong("evoItemId") > 15) return refuse("not in production");
			if (soulGem < toHours(productionLeft(c, p)) || !c.member.spend("soulGem", soulGem)) return refuse("not enough soul gems");
			return harvest(c, p);
		}

		// houseId (the watchtower), discoverId = 500 + region*10 + mode (region r open from watchtower level r+1), resourceType
		[Api("TribalAction/startDiscover")]
		static Reply startDiscover(Call c)
		{
			JsonObject tower = Member.byId(c.member.houses, c.getLong("houseId"));
			long id = c.getLong("discoverId"), region = (id - 500) / 10;
			JsonObject p = production(c, id), item = row(c, "evoItem.dat", id);
			if (tower == null || Call.toLong(tower["type"]) != 9 || id <= 500 || p == null || item == null) return refuse("no such exploration");
			if (region + 1 > Call.toLong(tower["level"])) return refuse("the watchtower level is too low");
			if (Enumerable.Range(1, 3).Any(mode => producting(production(c, 500 + region * 10 + mode)))) return refuse("explorers are already out there");
			if (!payProduction(c, item)) return refuse("not enough coins or soul gems");
			start(c, p);
			return Reply.ok();
		}

		// the first gift of the explore.dat pool, and amountPerProduction others of it at random
		static Reply discover(Call c, JsonObject p)
		{
			long id = Call.toLong(p["id"]);
			List<JsonNode> pool = ((JsonArray)row(c, "explore.dat", id)["gifts"]).ToList();
			int more = (int)Call.toLong(row(c, "evoItem.dat", id)["amountPerProduction"]);
			JsonArray gifts = new JsonArray(pool.Take(1).Concat(pool.Skip(1).OrderBy(x => Random.Shared.Next()).Take(more)).Select(x => x.DeepClone()).ToArray());
			State.addItems(c.member.tribe, gifts);
			p["producting"] = false;
			return Reply.ok(new JsonObject { ["gifts"] = gifts });
		}

		// discoverId: the explorers are back -> gifts[{type, amount}]
		[Api("TribalAction/endDiscover")]
		static Reply endDiscover(Call c)
		{
			JsonObject p = production(c, c.getLong("discoverId"));
			if (!producting(p) || c.getLong("discoverId") <= 500) return refuse("nobody is out");
			if (productionLeft(c, p) > Member.late) return refuse("not back yet");
			return discover(c, p);
		}

		// discoverId, soulGem: back at once, one soul gem an hour left -> gifts
		[Api("TribalAction/speedUpDiscover")]
		static Reply speedUpDiscover(Call c)
		{
			JsonObject p = production(c, c.getLong("discoverId"));
			long soulGem = c.getLong("soulGem");
			if (!producting(p) || c.getLong("discoverId") <= 500) return refuse("nobody is out");
			if (soulGem < toHours(productionLeft(c, p)) || !c.member.spend("soulGem", soulGem)) return refuse("not enough soul gems");
			return discover(c, p);
		}

		// runeId, resourceType: two runes of the level below make it, for the runeCrafting.dat coins of its level -> upgraded
		[Api("TribalAction/levelingRune")]
		static Reply levelingRune(Call c)
		{
			Member m = c.member;
			long id = c.getLong("runeId");
			JsonObject rune = row(c, "item.dat", id);
			long type = rune == null ? -1 : Call.toLong(rune["type"]), level = rune == null ? 0 : Call.toLong(rune["lv"]);
			JsonArray costs = c.tables.table("runeCrafting.dat");
			if (type < 100 || type >= 501 || level < 2 || level > costs.Count) return refuse("no such rune");
			JsonObject used = Member.byId((JsonArray)m.tribe["backpack"], id - 1, "itemId");
			if (used == null || Call.toLong(used["amount"]) < 2) return refuse("two runes of the level below are needed");
			if (!m.pay(c.getInt("resourceType"), Call.toLong(costs[(int)level - 1]["coin"]), c.tables)) return refuse("not enough coins or soul gems");
			State.addItem(m.tribe, (int)id - 1, -2);
			if (Call.toLong(used["amount"]) <= 0) ((JsonArray)m.tribe["backpack"]).Remove(used);
			State.addItem(m.tribe, (int)id, 1);
			m.gainExp(8, c.tables);	// upgradeRune
			return Reply.ok(new JsonObject { ["upgraded"] = true });
		}

		// ---- tribe and totem ----------------------------------------------------------------------------------------

		// the next tribe level for its expLimit.dat exp (during the tutorial the client raises it regardless); the totem
		// refills its summon gems, the guardians in the zoos heal (SLGgameManager.levelup)
		[Api("TribalAction/upTribalLv")]
		static Reply upTribalLv(Call c)
		{
			Member m = c.member;
			JsonObject next = row(c, "expLimit.dat", m.get("tribalLevel") + 1, "lv");
			if (next == null) return refuse("top level");
			long need = Call.toLong(next["requireExp"]);
			if (m.get("tribalExp") < need && m.tutorialDone) return refuse("not enough exp");
			m.keepTotemProfit(c.now);
			m.add("tribalExp", -need);
			m.add("tribalLevel", 1);
			m.tribe["summonGem"] = 3;
			foreach (JsonObject dino in m.dinos.OfType<JsonObject>().Where(d => Call.toLong(d["dinoZooID"]) > 0))
			{
				dino["hp"] = 1.0;
				dino["healingSpeed"] = 0.0;
			}
			return Reply.ok();
		}

		// totem: the totem skin, a dino of the member's dino book
		[Api("TribalAction/upTotem")]
		static Reply upTotem(Call c)
		{
			int totem = c.getInt("totem");
			if (!c.member.dinoBook.Contains(totem)) return refuse("not in the dino book");
			c.member.tribe["totem"] = totem;
			return Reply.ok();
		}

		// the gacha (GachaPage): resourceType 2 soul gems, 3 summon points, 4 friendly points; the price of one or ten
		static readonly Dictionary<(int, int), int> gachaPrices = new Dictionary<(int, int), int>
		{
			[(2, 15)] = 1, [(2, 150)] = 10, [(3, 1000)] = 1, [(3, 10000)] = 10, [(4, 100)] = 1, [(4, 1000)] = 10,
		};
		// chances of 1..5 stars per resource type
		static readonly Dictionary<int, int[]> gachaStars = new Dictionary<int, int[]>
		{
			[2] = new[] { 40, 35, 18, 6, 1 }, [3] = new[] { 60, 30, 9, 1, 0 }, [4] = new[] { 70, 25, 5, 0, 0 },
		};

		static JsonObject drawDino(Call c, int resourceType, int minStars)
		{
			var pool = c.tables.table("dino.dat").OfType<JsonObject>().Where(d => Call.toLong(d["id"]) < 996).ToList();
			int[] weights = gachaStars[resourceType];
			int stars = minStars;
			if (minStars == 0)
			{
				int roll = Random.Shared.Next(weights.Sum());
				for (stars = 1; roll >= weights[stars - 1]; stars++) roll -= weights[stars - 1];
			}
			var kind = pool.Where(d => Call.toLong(d["starLevel"]) >= stars).OrderBy(d => Call.toLong(d["starLevel"])).ToList();
			kind = kind.Where(d => d["starLevel"].ToString() == kind[0]["starLevel"].ToString()).ToList();
			return kind[Random.Shared.Next(kind.Count)];
		}

		// resourceType, resourceAmount -> dinos: the new DinoDynamicInfoObjects; soul gem summons count to a 5-star every 30
		// (soulGemNum = TribalInfoObject.gachaCounter) and ten of them hold one of 4 stars or more
		[Api("TribalAction/createDino")]
		static Reply createDino(Call c)
		{
			Member m = c.member;
			int type = c.getInt("resourceType"), amount = c.getInt("resourceAmount"), count;
			string[] currencies = { null, null, "soulGem", "summonPoint", "friendlyPoint" };
			if (!gachaPrices.TryGetValue((type, amount), out count)) return refuse("no such summon");
			if (m.dinos.Count >= m.get("dinoLimit")) return refuse("the dino space is full");
			if (!m.spend(currencies[type], amount)) return refuse("not enough " + currencies[type]);
			JsonArray dinos = new JsonArray();
			for (int i = 0; i < count; i++)
			{
				int minStars = 0;
				if (type == 2 && m.get("soulGemNum") + i + 1 == 30) minStars = 5;
				if (type == 2 && count == 10 && i == count - 1 && dinos.All(d => Call.toLong(row(c, "dino.dat", Call.toLong(d["staticDataID"]))["starLevel"]) < 4)) minStars = Math.Max(minStars, 4);
				JsonObject kind = drawDino(c, type, minStars);
				dinos.Add(DinoAction.addNewDino(m, (int)Call.toLong(kind["id"]), c.now).DeepClone());
			}
			if (type == 2) m.tribe["soulGemNum"] = (m.get("soulGemNum") + count) % 30;
			return Reply.ok(new JsonObject { ["dinos"] = dinos });
		}

		// blessingId: a blessing of blessing.dat for its soul gems, replacing the one of the same effect
		[Api("TribalAction/buyBlessing")]
		static Reply buyBlessing(Call c)
		{
			Member m = c.member;
			JsonObject b = row(c, "blessing.dat", c.getLong("blessingId"));
			if (b == null || Call.toLong(b["soulGem"]) <= 0) return refuse("no such blessing for sale");
			if (m.get("soulGem") < Call.toLong(b["soulGem"])) return refuse("not enough soul gems");
			m.keepAllProfits(c.tables, c.now);
			m.spend("soulGem", Call.toLong(b["soulGem"]));
			JsonArray blessings = (JsonArray)m.tribe["blessings"];
			foreach (JsonNode old in blessings.Where(x => Call.toLong(row(c, "blessing.dat", Call.toLong(x["id"]))?["type"]) == Call.toLong(b["type"])).ToList()) blessings.Remove(old);
			blessings.Add(new JsonObject { ["id"] = b["id"].DeepClone(), ["endTime"] = c.now + Call.toLong(b["time"]) });
			return Reply.ok();
		}

		// blessingId: a blessing whose time is up
		[Api("TribalAction/removeBlessing")]
		static Reply removeBlessing(Call c)
		{
			JsonArray blessings = (JsonArray)c.member.tribe["blessings"];
			JsonObject b = Member.byId(blessings, c.getLong("blessingId"));
			if (b == null) return Reply.ok();	// gone already
			if (Call.toLong(b["endTime"]) > c.now + Member.late) return refuse("the blessing still lasts");
			c.member.keepAllProfits(c.tables, c.now);
			blessings.Remove(b);
			return Reply.ok();
		}

		// ---- new lots and dino zoos ---------------------------------------------------------------------------------

		// house{positionID}, resourceType: a new empty lot at the edge for spaceReq.dat[houses.Count + 1] -> house (the lot)
		[Api("TribalAction/createSpace")]
		static Reply createSpace(Call c)
		{
			Member m = c.member;
			JsonObject req = row(c, "spaceReq.dat", m.houses.Count + 1, "maxPositionID");
			if (req == null) return refuse("no more lots");
			if (m.get("tribalLevel") < Call.toLong(req["tribalLv"])) return refuse("tribe level too low");
			if (!m.pay(c.getInt("resourceType"), Call.toLong(req["resource"]), c.tables)) return refuse("not enough coins or soul gems");
			JsonObject lot = new JsonObject
			{
				["id"] = Member.nextId(m.houses), ["type"] = 6, ["level"] = 1,
				["positionID"] = m.houses.Select(h => Call.toLong(h["positionID"])).Max() + 1,
				["profitType"] = 7, ["profitStartTime"] = c.now, ["profit"] = 0, ["photoID"] = 1,
				["peopleInHouse"] = new JsonArray(), ["attackSkills"] = new JsonArray(-1, -1, -1, -1, -1),
			};
			m.houses.Add(lot);
			m.gainExp(3, c.tables);	// createSpace
			return Reply.ok(new JsonObject { ["house"] = lot.DeepClone() });
		}

		static JsonObject zoo(Call c) { return Member.byId(c.member.dinoZoos, Call.toLong(c["dinoZoo"]?["id"])); }

		static long zooLeft(Call c, JsonObject z)
		{
			return Call.toLong(z["profitStartTime"]) + Call.toLong(row(c, "houseReq.dat", 7, "type")["timeCost"]) - c.now;
		}

		// dinoZoo{positionID, profitStartTime}, resourceType: a zoo is being built (houseReq.dat type 7), within the
		// dinoZoo limit of the tribe level -> dinoZoo
		[Api("TribalAction/createDinoZoo")]
		static Reply createDinoZoo(Call c)
		{
			Member m = c.member;
			if (m.dinoZoos.Count >= m.buildLimit(7, c.tables)) return refuse("build limit reached");
			if (!m.pay(c.getInt("resourceType"), Call.toLong(row(c, "houseReq.dat", 7, "type")["resource"]), c.tables)) return refuse("not enough coins or soul gems");
			JsonObject z = new JsonObject
			{
				["id"] = Member.nextId(m.dinoZoos), ["positionID"] = m.dinoZoos.Count + 1, ["dinoInZoo"] = -1, ["profitStartTime"] = c.now, ["isBuilding"] = true,
			};
			m.dinoZoos.Add(z);
			return Reply.ok(new JsonObject { ["dinoZoo"] = z.DeepClone() });
		}

		static Reply finishZoo(Call c, JsonObject z)
		{
			z["isBuilding"] = false;
			c.member.gainExp(5, c.tables);	// createZoo
			return Reply.ok();
		}

		// dinoZoo{id}: its building time is over
		[Api("TribalAction/finishCreateDinoZoo")]
		static Reply finishCreateDinoZoo(Call c)
		{
			JsonObject z = zoo(c);
			if (z == null || !(bool)z["isBuilding"]) return refuse("not being built");
			if (zooLeft(c, z) > Member.late) return refuse("still being built");
			return finishZoo(c, z);
		}

		// dinoZoo{id}, soulGem: finished at once for the hours left + 1 (ZooManager.getSpeedupBuildingCost)
		[Api("TribalAction/speedUpfinishCreateDinoZoo")]
		static Reply speedUpfinishCreateDinoZoo(Call c)
		{
			JsonObject z = zoo(c);
			long soulGem = c.getLong("soulGem");
			if (z == null || !(bool)z["isBuilding"]) return refuse("not being built");
			if (soulGem < TimeSpan.FromMilliseconds(Math.Max(0, zooLeft(c, z))).Hours + 1 || !c.member.spend("soulGem", soulGem)) return refuse("not enough soul gems");
			return finishZoo(c, z);
		}

		// ---- tribal events --------------------------------------------------------------------------------------------

		// eventType (tribalEvent.dat id), friendId (the friend whose villager asked; 0 for 18, a theater ad, 10 a day):
		// the reward of the event
		[Api("TribalAction/endTribalEvent")]
		static Reply endTribalEvent(Call c)
		{
			Member m = c.member;
			JsonObject e = row(c, "tribalEvent.dat", c.getLong("eventType"));
			if (e == null) return refuse("no such event");
			if (c.getLong("eventType") == 18)
			{
				long day = (c.now - 23 * 3600000L) / 86400000;	// the client's day ends at 23:00 UTC (DatabaseManager.dailyResetHour)
				if (m.adsDay != day) { m.adsDay = day; m.adsToday = 0; }
				if (m.adsToday >= 10) return refuse("no more ads today");
				m.adsToday++;
			}
			else if (Call.toLong(e["weights"]) <= 0 || !m.friends.Contains(c.getLong("friendId"))) return refuse("no such event of a friend");
			State.addItem(m.tribe, (int)Call.toLong(e["resourceType"]), (int)Call.toLong(e["amount"]));
			return Reply.ok();
		}
	}
}
