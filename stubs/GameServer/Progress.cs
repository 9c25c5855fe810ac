// Stand-in for the game server's bookkeeping around each call of a member (Progress.apply, called by Server.dispatch):
// before it, the day's resets at the client's reset hour (daily missions, the daily bonus's month) and the store events
// running now; after a call that succeeded, the missions it counts, the tutorial step it finishes and the soul gems it
// spent for the store events (the same rules as the client's MissionCenter, TutorialTutor and Shop).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Member
	{
		public long lastRollover;			// time of the last day's resets
		public JsonObject blackMarket;		// {resetTime, itemIdList[{itemId, amount, resourceType, resourceAmount, bought}]}
	}

	public static class Progress
	{
		public const int resetHour = 23;		// DatabaseManager.dailyResetHour (UTC)
		public const long hour = 3600000L;
		public const int tutorialGroup = 1000;

		// the call that ends each tutorial step (TutorialTutor: TutorialSequence = task id)
		static readonly Dictionary<string, int> tutorialSteps = new Dictionary<string, int>
		{
			["updateName"] = 1001, ["startCreateHouse"] = 1002, ["speedUpCreateHouse"] = 1003, ["finishCreateHouse"] = 1003,
			["peopleSetHouse"] = 1004, ["changHouseSkill"] = 1005, ["upHouse"] = 1006, ["upTotem"] = 1007, ["levelingDino"] = 1008,
			["levelingRune"] = 1009, ["changeRune"] = 1010, ["endPve"] = 1011, ["createDino"] = 1012,
		};

		// the mission group each call counts, and by how much (as the client's updateMissionProgress calls do)
		static readonly Dictionary<string, (int group, int add)> counts = new Dictionary<string, (int, int)>
		{
			["buyBlackMarketItem"] = (36, 1), ["harvestCoin"] = (25, 1), ["endPvp"] = (19, 1), ["endPve"] = (20, 1),
			["endFriendPvp"] = (10, 1), ["endDiscover"] = (33, 1), ["speedUpDiscover"] = (33, 1), ["endTribalEvent"] = (35, 1),
			["levelingRune"] = (12, 1), ["levelingDino"] = (21, 1), ["harvestEvoItem"] = (34, 1), ["speedUpHarvestEvoItem"] = (34, 1),
			["createDino"] = (18, 1),
		};

		/// <summary> The client's day of time t (ms): a day ends at resetHour UTC (DatabaseManager.updateResetTime, inspectResetTime). </summary>
		public static DateTime bonusDay(long t)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds(t + (24 - resetHour) * hour - 1).UtcDateTime.Date;
		}

		/// <summary> Runs one call of a member with the bookkeeping around it. </summary>
		public static Reply apply(Call c, string path, Func<Call, Reply> run)
		{
			Member m = c.member;
			if (m == null || m.tribe == null) return run(c);
			rollover(c);
			long soulGem = Call.toLong(m.tribe["soulGem"], 0);
			int dinos = m.dinos.Count;
			Reply reply = run(c);
			if (!reply.isSuccess) return reply;
			string name = path.Substring(path.IndexOf('/') + 1);
			(int group, int add) count;
			if (counts.TryGetValue(name, out count)) addCount(m, c.tables, t => Call.toLong(t["groupId"]) == count.group, count.add);
			if (name == "createDino") addCount(m, c.tables, t => Call.toLong(t["groupId"]) == 8, m.dinos.Count - dinos);	// purchaseGacha
			if (name.EndsWith("arvestEvoItem")) addCount(m, c.tables, t => Call.toLong(t["taskId"]) == 36 + c.getLong("evoItemId"), 1);	// craftItem
			if (name == "receiveTaskGift" && c.tables.rows("missions.dat", "id", c.getLong("taskId")).Any(x => Call.toLong(x["groupType"]) == 1))
			{
				addCount(m, c.tables, t => Call.toLong(t["groupId"]) == 37, 1);	// dailyOrderFinishAllDailyMission
			}
			int step;
			if (tutorialSteps.TryGetValue(name, out step)) advanceTutorial(m, c.tables, step);
			long spent = soulGem - Call.toLong(m.tribe["soulGem"], 0);
			if (spent > 0) spend(m, c.tables, (int)spent, c.now);
			return reply;
		}

		/// <summary> The day's resets (MissionCenter.resetDailyMission; the daily bonus counts the days of one month) and a deposit
		/// entry for each store event running now (MessageAction/readDeposits lists them: Shop follows only those). </summary>
		public static void rollover(Call c)
		{
			Member m = c.member;
			if (bonusDay(m.lastRollover) < bonusDay(c.now))
			{
				foreach (JsonObject daily in c.tables.table("missions.dat").OfType<JsonObject>().Where(x => Call.toLong(x["groupType"]) == 1))
				{
					m.tasks.Remove(m.tasks.FirstOrDefault(t => Call.toLong(t["taskId"]) == Call.toLong(daily["id"])));
					m.tasks.Add(State.task(daily));
				}
				m.lastRollover = c.now;
			}
			JsonObject login = m.tribe["dailyLogin"] as JsonObject;
			DateTime last = bonusDay(Call.toLong(login["receiveTime"], 0)), today = bonusDay(c.now);
			if (last.Year != today.Year || last.Month != today.Month) login["num"] = 0;
			foreach (JsonObject e in runningEvents(c.tables, c.now))
			{
				int id = (int)Call.toLong(e["id"]);
				if (!m.deposits.ContainsKey(id)) m.deposits[id] = 0;
			}
		}

		static IEnumerable<JsonObject> runningEvents(StaticTables tables, long now)
		{
			return tables.table("storeEvent.dat").OfType<JsonObject>().Where(e => Call.toLong(e["startTime"]) <= now && now <= Call.toLong(e["endTime"]));
		}

		static void addCount(Member m, StaticTables tables, Func<JsonNode, bool> which, int add)
		{
			JsonObject task = m.tasks.OfType<JsonObject>().FirstOrDefault(t => which(t));
			if (task == null || add <= 0) return;
			task["number"] = Call.toLong(task["number"], 0) + add;
			JsonObject mission = tables.rows("missions.dat", "id", Call.toLong(task["taskId"])).FirstOrDefault();
			if (mission != null && Call.toLong(task["number"]) >= Call.toLong(mission["parameter"])) task["finished"] = true;
		}

		/// <summary> The member's tutorial task is `step`: the next one takes its place; the last one ("tutorial complete") is
		/// finished as it comes (MissionCenter.getTutorialStage). </summary>
		public static void advanceTutorial(Member m, StaticTables tables, int step)
		{
			JsonNode task = m.tasks.FirstOrDefault(t => Call.toLong(t["groupId"]) == tutorialGroup);
			if (task == null || Call.toLong(task["taskId"]) != step) return;
			List<JsonObject> group = tables.rows("missions.dat", "groupId", tutorialGroup).OrderBy(t => Call.toLong(t["groupSort"])).ToList();
			int i = group.FindIndex(t => Call.toLong(t["id"]) == step);
			if (i < 0 || i + 1 >= group.Count) return;
			m.tasks.Remove(task);
			JsonObject next = State.task(group[i + 1]);
			next["finished"] = i + 2 == group.Count;
			m.tasks.Add(next);
		}

		/// <summary> Whether the task's gift may be received: as MissionCenter.updateMissionProgress decides it, from the tribe for
		/// the groups it reads off the tribe, from the counted number for the others, the tutorial's own flag. </summary>
		public static bool finished(Call c, JsonNode task, JsonObject mission)
		{
			JsonObject tribe = c.member.tribe;
			long target = Call.toLong(mission["parameter"]);
			Func<int, bool> house = type => ((JsonArray)tribe["houses"]).Any(h => Call.toLong(h["type"]) == type && Call.toLong(h["profitType"]) != 6 && Call.toLong(h["level"]) >= target);
			switch ((int)Call.toLong(mission["groupId"]))
			{
				case tutorialGroup: return task["finished"]?.ToString().ToLowerInvariant() == "true";
				case 1: return house(4);
				case 2: return house(2);
				case 3: return house(3);
				case 15: return house(1);
				case 16: return house(5);
				case 4: return ((JsonArray)tribe["dinoZoos"]).Count(z => z["isBuilding"]?.ToString().ToLowerInvariant() != "true") >= target;
				case 5: return c.member.dinos.Any(d => Call.toLong(d["level"]) >= target);
				case 7: return ((JsonArray)tribe["houses"]).Count - 2 >= target;
				case 9: return c.state.members.Values.Count(o => o != c.member && (c.member.friends.Contains(o.id) || (o.fbId != string.Empty && c.member.fbFriendIds.Contains(o.fbId)))) >= target;
				case 13: return chapter((JsonArray)tribe["pveStages"]) > target;
				case 14: return Call.toLong(tribe["tribalLevel"]) >= target;
				default: return Call.toLong(task["number"], 0) >= target;
			}
		}

		// Stage(List<int>).chapterID of the client: the chapter of the first stage not passed (5 stages a chapter)
		static int chapter(JsonArray stages)
		{
			int index = 0;
			while (index < stages.Count && Call.toLong(stages[index]) > 0) index++;
			return (int)Math.Ceiling((index + 1) / 5.0);
		}

		/// <summary> Soul gems spent: the store events of type 4 running now count them and give the gifts of each goal reached
		/// (Shop.checkCoudictions: a repeating event starts again after its last goal; Shop.updateStoreEventWithUI adds them to
		/// the tribe too, whatever its message says of the mailbox). </summary>
		public static void spend(Member m, StaticTables tables, int consumed, long now)
		{
			foreach (JsonObject e in runningEvents(tables, now).Where(x => Call.toLong(x["type"]) == 4))
			{
				int id = (int)Call.toLong(e["id"]), amount, idx = 0, left = consumed;
				long[] goals = ((JsonArray)e["condictions"]).Select(x => Call.toLong(x)).ToArray();
				bool repeat = e["repeat"]?.ToString().ToLowerInvariant() == "true";
				m.deposits.TryGetValue(id, out amount);
				while (idx < goals.Length && amount + left >= goals[idx])
				{
					if (amount < goals[idx]) State.addItems(m.tribe, (JsonArray)((JsonArray)e["giftsList"])[idx]);
					idx++;
					if (repeat && idx == goals.Length)
					{
						idx = 0;
						left = (int)(amount + left - goals[goals.Length - 1]);
						amount = 0;
					}
				}
				m.deposits[id] = amount + left;
			}
		}
	}
}
