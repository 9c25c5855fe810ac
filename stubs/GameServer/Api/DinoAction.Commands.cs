// Stand-in for the game server's DinoAction group (and TribalAction/addDinoLimit): leveling, growing, evolution,
// runes, release, lock, nickname, feeding and healing, zoos. Each request is checked by the rules of DinoAction.Rules.cs
// and applied to the member's tribe; one the rules refuse answers checkDataFailed (the client shows it and reloads its
// data) and changes nothing. The client applies each command to its own data itself, so the answers carry no data.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class DinoAction
	{
		static Reply refuse(string why) { return Reply.fail(ErrorType.checkDataFailed, why); }

		static JsonObject dino(Call c, long id) { return Member.byId(c.member.dinos, id); }
		static JsonObject dino(Call c) { return dino(c, c.getLong("dinoId")); }

		static List<long> ids(JsonNode list) { return (list as JsonArray ?? new JsonArray()).Select(x => Call.toLong(x)).ToList(); }

		// a dino leaves the tribe, and its zoo
		static void remove(Member m, JsonObject d)
		{
			foreach (JsonObject zoo in m.dinoZoos.OfType<JsonObject>().Where(z => get(z, "dinoInZoo") == get(d, "id"))) zoo["dinoInZoo"] = -1;
			m.dinos.Remove(d);
		}

		// dinoId, tributeIds[1..5], resourceType: the tributes' exp (Dino.gainExp) and soul levels for exp x 2 coins;
		// a level gained heals the dino (DinoLevelingAnimation); tribal exp upgradeDino per tribute
		[Api("DinoAction/levelingDino")]
		static Reply levelingDino(Call c)
		{
			Member m = c.member;
			JsonObject d = dino(c);
			List<long> tributeIds = ids(c["tributeIds"]).Distinct().ToList();
			if (d == null || tributeOnly(get(d, "staticDataID"))) return refuse("no dino to level");
			List<JsonObject> tributes = tributeIds.Select(id => dino(c, id)).ToList();
			if (tributes.Count == 0 || tributes.Count > 5 || tributes.Any(x => x == null || x == d || (bool)x["isLocked"])) return refuse("not a tribute");
			JsonObject k = kind(c.tables, get(d, "staticDataID"));
			long exp = tributes.Sum(x => providedExp(x, c.tables));
			long soul = tributes.Count(x => get(x, "staticDataID") == soulDinoID || sameEvoGroup(get(k, "id"), get(x, "staticDataID"), c.tables));
			JsonObject after = (JsonObject)d.DeepClone();
			gainExp(after, k, exp);
			after["soulLevel"] = System.Math.Min(maxSoulLevel, get(d, "soulLevel") + soul);
			if (get(after, "level") == get(d, "level") && get(after, "exp") == get(d, "exp") && get(after, "soulLevel") == get(d, "soulLevel")) return refuse("nothing to gain");
			if (!m.pay(c.getInt("resourceType"), exp * 2, c.tables)) return refuse("not enough coins or soul gems");
			foreach (JsonObject x in tributes) remove(m, x);
			if (get(after, "level") > get(d, "level"))
			{
				after["hp"] = 1.0;
				after["healingSpeed"] = 0.0;
				after["startHealingTime"] = c.now;
			}
			m.dinos[m.dinos.IndexOf(d)] = after;
			for (int i = 0; i < tributes.Count; i++) m.gainExp(6, c.tables);
			return Reply.ok();
		}

		// dinoId: a dino at level 10, 20, ... with a full exp bar, below maxLevel, grows a level with growing item
		// 500 + (zoo type - 1) x 10 + level / 10 (DinoDialogs)
		[Api("DinoAction/growingDino")]
		static Reply growingDino(Call c)
		{
			JsonObject d = dino(c);
			JsonObject k = d == null ? null : kind(c.tables, get(d, "staticDataID"));
			long level = d == null ? 0 : get(d, "level");
			if (k == null || tributeOnly(get(k, "id"))) return refuse("no dino to grow");
			if (level % 10 != 0 || level >= get(k, "maxLevel") || get(d, "exp") < maxExp(level, k)) return refuse("cannot grow now");
			if (!takeItem(c.member, 500 + (get(k, "dinoZooType") - 1) * 10 + level / 10, 1)) return refuse("no growing item");
			d["level"] = level + 1;
			d["exp"] = 0;
			return Reply.ok();
		}

		static readonly string[] relics = { "boneRelic", "dragonRelic", "mysteryRelic", "divineRelic", "ancientRelic" };	// items 11..15

		// dinoId: evolves into its evoID for the relics of dinoEvoReq.dat at the new star level; heals it; tribal exp evoluteDino
		[Api("DinoAction/evolutionDino")]
		static Reply evolutionDino(Call c)
		{
			Member m = c.member;
			JsonObject d = dino(c);
			JsonObject k = d == null ? null : kind(c.tables, get(d, "staticDataID"));
			JsonObject evo = k == null || tributeOnly(get(k, "id")) ? null : kind(c.tables, get(k, "evoID"));
			JsonObject req = evo == null ? null : c.tables.rows("dinoEvoReq.dat", "starLv", get(evo, "starLevel")).FirstOrDefault();
			if (req == null) return refuse("cannot evolve");
			for (int i = 0; i < relics.Length; i++)
				if (itemCount(m, 11 + i) < get(req, relics[i])) return refuse("not enough relics");
			for (int i = 0; i < relics.Length; i++)
				if (get(req, relics[i]) > 0) takeItem(m, 11 + i, get(req, relics[i]));
			d["staticDataID"] = get(evo, "id");
			d["hp"] = 1.0;
			d["healingSpeed"] = 0.0;
			d["startHealingTime"] = c.now;
			m.gainExp(7, c.tables);
			State.addToBook(m, (int)get(evo, "id"));
			return Reply.ok();
		}

		static bool isRune(StaticTables t, long itemId)
		{
			JsonObject item = t.rows("item.dat", "id", itemId).FirstOrDefault();
			long type = item == null ? 0 : get(item, "type");
			return type >= 100 && type <= 260 && type % 10 == 0;
		}

		// the rune slots of a dino as the client sends them: up to 5 rune ids or -1
		static List<long> slots(Call c, JsonObject d, out List<long> old)
		{
			List<long> runes = ids(c["runeID"]);
			old = d == null ? new List<long>() : ids(d["runeID"]);
			while (old.Count < runes.Count) old.Add(-1);
			return d != null && runes.Count <= 5 && old.Count == runes.Count ? runes : null;
		}

		// dinoId, runeID[]: the slots after runes were put in from the backpack; a rune that was replaced is destroyed
		[Api("DinoAction/changeRune")]
		static Reply changeRune(Call c)
		{
			Member m = c.member;
			JsonObject d = dino(c);
			List<long> old, runes = slots(c, d, out old);
			if (runes == null || tributeOnly(get(d, "staticDataID"))) return refuse("no such rune slots");
			var put = runes.Where((r, i) => r >= 0 && r != old[i]).GroupBy(r => r).ToList();
			if (put.Any(g => !isRune(c.tables, g.Key) || itemCount(m, g.Key) < g.Count())) return refuse("no such rune in the backpack");
			foreach (var g in put) takeItem(m, g.Key, g.Count());
			d["runeID"] = new JsonArray(runes.Select(r => (JsonNode)r).ToArray());
			return Reply.ok();
		}

		// dinoId, runeID[]: the slots after runes were taken off; each goes back to the backpack for a soul gem
		[Api("DinoAction/regainRune")]
		static Reply regainRune(Call c)
		{
			Member m = c.member;
			JsonObject d = dino(c);
			List<long> old, runes = slots(c, d, out old);
			if (runes == null || runes.Where((r, i) => r != old[i] && r != -1).Any()) return refuse("no such rune slots");
			List<long> taken = old.Where((r, i) => r >= 0 && runes[i] == -1).ToList();
			if (taken.Count == 0) return refuse("no rune taken off");
			if (!m.spend("soulGem", taken.Count)) return refuse("not enough soul gems");
			foreach (long r in taken) State.addItem(m.tribe, (int)r, 1);
			d["runeID"] = new JsonArray(runes.Select(r => (JsonNode)r).ToArray());
			return Reply.ok();
		}

		// dinoId: the dino is gone (its runes with it); a locked one stays
		[Api("DinoAction/releaseDino")]
		static Reply releaseDino(Call c)
		{
			JsonObject d = dino(c);
			if (d == null || (bool)d["isLocked"]) return refuse("cannot release");
			remove(c.member, d);
			return Reply.ok();
		}

		// dinoId, isLocked
		[Api("DinoAction/lockDino")]
		static Reply lockDino(Call c)
		{
			JsonObject d = dino(c);
			if (d == null) return refuse("no dino");
			d["isLocked"] = c.getBool("isLocked");
			return Reply.ok();
		}

		// dinoId, nickname (at most 16 characters, the input dialog's limit; a dino without one is "default", as
		// DinoCombatInfoPannel reads it, so an empty name is refused)
		[Api("DinoAction/reNickname")]
		static Reply reNickname(Call c)
		{
			JsonObject d = dino(c);
			string nickname = c.getString("nickname");
			if (d == null || nickname.Length == 0 || nickname.Length > 16) return refuse("cannot rename");
			d["nickname"] = nickname;
			return Reply.ok();
		}

		// dinoId, resourceType, cost: a hungry dino (hp below full, not healing) starts healing for Dino.getFeedCost coins
		// (or their soul gems)
		[Api("DinoAction/dinoFeeding")]
		static Reply dinoFeeding(Call c)
		{
			Member m = c.member;
			JsonObject d = dino(c);
			if (d == null || hp(d, c.now) >= 1 || num(d["healingSpeed"]) > 0) return refuse("not hungry");
			JsonObject k = kind(c.tables, get(d, "staticDataID"));
			long cost = feedCost(d, k), paid = c.getInt("resourceType") == 2 ? Member.soulGemsFor(cost, c.tables) : cost;
			if (c.getLong("cost") != paid || !m.pay(c.getInt("resourceType"), cost, c.tables)) return refuse("not the feeding cost");
			d["startHealingTime"] = c.now;
			d["healingSpeed"] = healingSpeed(d, k);
			return Reply.ok();
		}

		// dinoId, isClover: a healing dino is at full hp at once, for a clover per 20 s or a soul gem per hour left
		[Api("DinoAction/speedDinoHealing")]
		static Reply speedDinoHealing(Call c)
		{
			JsonObject d = dino(c);
			if (d == null || num(d["healingSpeed"]) <= 0) return refuse("not healing");
			double left = recoverTime(d, c.now);
			bool clover = c.getBool("isClover");
			long cost = (long)System.Math.Ceiling(left / (clover ? cloverToTimeRate : 3600));
			if (!c.member.spend(clover ? "clover" : "soulGem", cost)) return refuse("not enough clovers or soul gems");
			d["hp"] = 1.0;
			d["healingSpeed"] = 0.0;
			d["startHealingTime"] = c.now;
			return Reply.ok();
		}

		// dinoZooId, dinoId: a dino moves into an empty built zoo; dinoId -1: the zoo's dino moves out and stops healing (Zoo)
		[Api("DinoAction/dinoSetDinoZoo")]
		static Reply dinoSetDinoZoo(Call c)
		{
			Member m = c.member;
			JsonObject zoo = Member.byId(m.dinoZoos, c.getLong("dinoZooId"));
			if (zoo == null || (bool)zoo["isBuilding"]) return refuse("no such zoo");
			if (c.getLong("dinoId") < 0)
			{
				JsonObject old = dino(c, get(zoo, "dinoInZoo"));
				if (old != null)
				{
					stopHealing(old, c.now);
					old["dinoZooID"] = -1;
				}
				zoo["dinoInZoo"] = -1;
				return Reply.ok();
			}
			JsonObject d = dino(c);
			if (d == null || get(zoo, "dinoInZoo") >= 0 || get(d, "dinoZooID") > 0) return refuse("cannot move in");
			d["dinoZooID"] = get(zoo, "id");
			zoo["dinoInZoo"] = get(d, "id");
			return Reply.ok();
		}
	}

	static partial class TribalAction
	{
		// more dino space: dinoLimit + 10 for 2 soul gems, up to 200 (DatabaseManager.dinoSpace*)
		[Api("TribalAction/addDinoLimit")]
		static Reply addDinoLimit(Call c)
		{
			Member m = c.member;
			if (m.get("dinoLimit") >= DinoAction.dinoSpaceUpperLimit) return Reply.fail(ErrorType.checkDataFailed, "dino space at its limit");
			if (!m.spend("soulGem", DinoAction.dinoSpaceCost)) return Reply.fail(ErrorType.checkDataFailed, "not enough soul gems");
			m.add("dinoLimit", DinoAction.dinoSpaceGrowthAmount);
			return Reply.ok();
		}
	}
}
