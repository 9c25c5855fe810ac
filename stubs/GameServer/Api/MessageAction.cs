// Stand-in for the game server's MessageAction group: mailbox, gifts, announcements, store-event progress, missions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class MessageAction
	{
		static List<long> ids(JsonNode list)
		{
			return (list as JsonArray ?? new JsonArray()).Select(x => Call.toLong(x)).ToList();
		}

		static JsonArray cloneAll(IEnumerable<JsonNode> nodes)
		{
			return new JsonArray(nodes.Select(n => n.DeepClone()).ToArray());
		}

		// haveId[]: the mails the client lacks, and delId = the ids it has that are gone
		[Api("MessageAction/readMessage")]
		static Reply readMessage(Call c)
		{
			List<long> have = ids(c["haveId"]);
			List<long> mine = c.member.mails.Select(x => Call.toLong(x["id"])).ToList();
			return Reply.ok(new JsonObject
			{
				["messageList"] = cloneAll(c.member.mails.Where(x => !have.Contains(Call.toLong(x["id"])))),
				["delId"] = new JsonArray(have.Where(id => id >= 0 && !mine.Contains(id)).Select(id => (JsonNode)id).ToArray()),
			});
		}

		// the gifts not received yet
		[Api("MessageAction/readGift")]
		static Reply readGift(Call c)
		{
			return Reply.ok(new JsonObject { ["giftList"] = cloneAll(c.member.gifts.Where(g => Call.toLong(g["receiveTime"]) < 0)) });
		}

		// giftId: its items go to the tribe
		[Api("MessageAction/receiveGift")]
		static Reply receiveGift(Call c)
		{
			JsonObject gift = c.member.gifts.OfType<JsonObject>().FirstOrDefault(g => Call.toLong(g["id"]) == c.getLong("giftId") && Call.toLong(g["receiveTime"]) < 0);
			if (gift == null) return Reply.fail(ErrorType.checkDataFailed, "no gift " + c.getLong("giftId"));
			State.addItems(c.member.tribe, (JsonArray)gift["gifts"]);
			gift["receiveTime"] = c.now;
			return Reply.ok();
		}

		// delId[]: mails and their gifts
		[Api("MessageAction/delMessage")]
		static Reply delMessage(Call c)
		{
			List<long> del = ids(c["delId"]);
			foreach (JsonNode mail in c.member.mails.Where(x => del.Contains(Call.toLong(x["id"]))).ToList()) c.member.mails.Remove(mail);
			foreach (JsonNode gift in c.member.gifts.Where(x => del.Contains(Call.toLong(x["messageId"]))).ToList()) c.member.gifts.Remove(gift);
			return Reply.ok();
		}

		// the announcements running now, their pictures' urls on this server
		[Api("MessageAction/readActivity")]
		static Reply readActivity(Call c)
		{
			JsonArray list = cloneAll(c.state.activities.Where(a => Call.toLong(a["startTime"]) <= c.now && c.now <= Call.toLong(a["endTime"])));
			foreach (JsonNode a in list)
				a["url"] = new Uri(new Uri(c.server.url), a["url"].ToString()).ToString();
			return Reply.ok(new JsonObject { ["activitys"] = list });
		}

		// the member's deposits per store event
		[Api("MessageAction/readDeposits")]
		static Reply readDeposits(Call c)
		{
			return Reply.ok(new JsonObject { ["deposit"] = new JsonArray(c.member.deposits.Select(d => (JsonNode)new JsonObject { ["depositId"] = d.Key, ["amount"] = d.Value }).ToArray()) });
		}

		[Api("MessageAction/readTasks")]
		static Reply readTasks(Call c)
		{
			return Reply.ok(new JsonObject { ["tasks"] = c.member.tasks.DeepClone() });
		}

		// taskId: its gifts (missions.dat) go to the tribe and the next mission of its group takes its place
		[Api("MessageAction/receiveTaskGift")]
		static Reply receiveTaskGift(Call c)
		{
			long taskId = c.getLong("taskId");
			JsonNode task = c.member.tasks.FirstOrDefault(t => Call.toLong(t["taskId"]) == taskId);
			JsonObject mission = c.tables.rows("missions.dat", "id", taskId).FirstOrDefault();
			if (task == null || mission == null || !Progress.finished(c, task, mission)) return Reply.fail(ErrorType.checkDataFailed, "no finished task " + taskId);
			State.addItems(c.member.tribe, mission["gifts"] as JsonArray ?? new JsonArray());
			c.member.tasks.Remove(task);
			JsonObject next = c.tables.rows("missions.dat", "groupId", Call.toLong(mission["groupId"]))
				.Where(t => Call.toLong(t["groupSort"]) > Call.toLong(mission["groupSort"])).OrderBy(t => Call.toLong(t["groupSort"])).FirstOrDefault();
			if (next != null) c.member.tasks.Add(State.task(next));
			return Reply.ok();
		}
	}
}
