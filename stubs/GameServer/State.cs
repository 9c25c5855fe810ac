// Stand-in for the game server's database: every member in memory, by id (nothing is written to disk).
// A new member starts from Data/newMember.json; the announcements are those of Data/activities.json (an action is the
// menu dialog that the announcement leads to, -1 none; a url is the picture's, on this server). JSON records keep the
// shapes the client's parsers read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Member
	{
		public long id;
		public long loginHash;
		public string evreVioId = string.Empty;
		public string name;
		public string countryName = "Secret";
		public bool online;
		public JsonObject loginInfo = new JsonObject();	// MemberAction/login: evreVioSessionId, pushToken, language, platform
		public long lastLoginTime;

		public JsonObject tribe;							// TribalInfoObject JSON (dinos included)
		public List<int> dinoBook = new List<int>();		// dino static ids ever owned
		public JsonArray tasks = new JsonArray();			// {taskId, groupId, number, finished}
		public JsonArray mails = new JsonArray();			// Mail JSON
		public JsonArray gifts = new JsonArray();			// Gift JSON, receiveTime -1 until received
		public int lastMailId;
		public JsonArray pvpLogs = new JsonArray();		// PvPlogSummaryInfoObject JSON (defence reports)
		public List<long> friends = new List<long>();		// game friends' member ids
		public Dictionary<long, long> cloverSent = new Dictionary<long, long>(), cloverAsked = new Dictionary<long, long>();	// friend id -> time
		public string fbId = string.Empty, fbName = string.Empty, fbImg = string.Empty;
		public List<string> fbFriendIds = new List<string>();
		public Dictionary<int, int> shareInfo = new Dictionary<int, int>();	// share action type -> amount (1 = link_fb)
		public Dictionary<int, int> deposits = new Dictionary<int, int>();	// store event id -> amount deposited

		public int showId { get { return 10000 + (int)id; } }	// 5 digits: the friend search box takes 5 characters
		public JsonArray dinos { get { return (JsonArray)tribe["dinos"]; } }
		public int country { get { return (int)Call.toLong(tribe["country"]); } }

		/// <summary> FriendInfoObject JSON of this member as `viewer` sees it. </summary>
		public JsonObject friendInfo(Member viewer)
		{
			long sent, asked;
			return new JsonObject
			{
				["memberId"] = id, ["showId"] = showId, ["country"] = country, ["tribalLevel"] = tribe["tribalLevel"].DeepClone(),
				["totem"] = tribe["totem"].DeepClone(), ["name"] = name, ["countryName"] = countryName,
				["fbFriend"] = viewer != this && fbId != string.Empty && viewer.fbFriendIds.Contains(fbId),
				["fbId"] = fbId, ["fbName"] = fbName, ["img"] = fbImg,
				["lastSendCloverTime"] = viewer.cloverSent.TryGetValue(id, out sent) ? sent : 0,
				["lastAskCloverTime"] = viewer.cloverAsked.TryGetValue(id, out asked) ? asked : 0,
			};
		}
	}

	public partial class State
	{
		public const int countries = 3;		// SelectCountryPanel offers countries 1..3
		public const int link_fb = 1;		// share action type of the Facebook link (RequestBase.ShareActionType.link_fb)

		public readonly Dictionary<long, Member> members = new Dictionary<long, Member>();
		public readonly JsonArray activities;	// MessageAction/readActivity: {id, action, url, startTime, endTime}
		public readonly JsonObject template;
		public bool pastTutorial;	// new members start with the tutorial over (--past-tutorial)
		readonly StaticTables tables;
		long lastMemberId;

		public State(StaticTables tables)
		{
			this.tables = tables;
			using (Stream s = typeof(State).Assembly.GetManifestResourceStream("newMember.json"))
			{
				template = (JsonObject)JsonNode.Parse(s);
			}
			using (Stream s = typeof(State).Assembly.GetManifestResourceStream("activities.json"))
			{
				activities = (JsonArray)JsonNode.Parse(s);
			}
		}

		public Member find(long id)
		{
			Member m;
			return members.TryGetValue(id, out m) ? m : null;
		}

		public Member findByEvreVioId(string evreVioId)
		{
			return members.Values.FirstOrDefault(m => m.evreVioId == evreVioId);
		}

		public static long newHash()
		{
			return Random.Shared.NextInt64(1, 1L << 53);	// exact in any JSON reader
		}

		/// <summary> The country with the fewest members. </summary>
		public int recommendedCountry()
		{
			return Enumerable.Range(1, countries).OrderBy(c => members.Values.Count(m => m.country == c)).First();
		}

		/// <summary> A member with the new-member tribe; the tasks are the first mission of each group of missions.dat. </summary>
		public Member newMember(string name, int country, string evreVioId, long now)
		{
			Member m = new Member { id = ++lastMemberId, loginHash = newHash(), name = name, evreVioId = evreVioId ?? string.Empty };
			m.tribe = (JsonObject)template["tribe"].DeepClone();
			m.tribe["id"] = m.id;
			m.tribe["memberId"] = m.id;
			m.tribe["country"] = country >= 1 && country <= countries ? country : recommendedCountry();
			m.tribe["profitSpStartTime"] = now;
			foreach (JsonObject lot in ((JsonArray)m.tribe["houses"]).Concat((JsonArray)m.tribe["dinoZoos"]).OfType<JsonObject>()) lot["profitStartTime"] = now;
			foreach (JsonObject dino in m.dinos.OfType<JsonObject>())
			{
				dino["startHealingTime"] = now;
				addToBook(m, (int)Call.toLong(dino["staticDataID"]));
			}
			foreach (var group in tables.table("missions.dat").OfType<JsonObject>().GroupBy(t => Call.toLong(t["groupId"]))
				.Where(g => !pastTutorial || g.Key != Progress.tutorialGroup))
			{
				JsonObject first = group.OrderBy(t => Call.toLong(t["groupSort"])).First();
				m.tasks.Add(task(first));
			}
			// as the tutorial leaves a member: its first dino in the pen (TutorialTutor.moveInDinoSequence)
			if (pastTutorial)
			{
				m.dinos[0]["dinoZooID"] = m.dinoZoos[0]["id"].DeepClone();
				m.dinoZoos[0]["dinoInZoo"] = m.dinos[0]["id"].DeepClone();
			}
			m.shareInfo[link_fb] = 0;
			members.Add(m.id, m);
			return m;
		}

		public static JsonObject task(JsonObject mission)
		{
			return new JsonObject { ["taskId"] = mission["id"].DeepClone(), ["groupId"] = mission["groupId"].DeepClone(), ["number"] = Math.Max(0, Call.toLong(mission["init"], 0)), ["finished"] = false };
		}

		public static void addToBook(Member m, int staticDinoId)
		{
			if (!m.dinoBook.Contains(staticDinoId)) m.dinoBook.Add(staticDinoId);
		}

		/// <summary> As the client's ItemInfoObject.addToTribe: currencies below 11, else into the backpack. </summary>
		public static void addItem(JsonObject tribe, int type, int amount)
		{
			string[] currencies = { null, "coin", "soulGem", "summonPoint", "friendlyPoint", "tribalExp", "clover", "summonGem", "standingsPoint" };
			if (type < 11)
			{
				if (type >= currencies.Length || currencies[type] == null) return;
				long value = Call.toLong(tribe[currencies[type]], 0) + amount;
				if (type == 7) value = Math.Clamp(value, 0, 3);	// summonGem
				tribe[currencies[type]] = value;
				return;
			}
			JsonArray backpack = (JsonArray)tribe["backpack"];
			JsonObject item = backpack.OfType<JsonObject>().FirstOrDefault(x => Call.toLong(x["itemId"]) == type);
			if (item == null) backpack.Add(new JsonObject { ["itemId"] = type, ["amount"] = amount });
			else item["amount"] = Call.toLong(item["amount"], 0) + amount;
		}

		/// <summary> Adds each {type, amount} of items to the tribe. </summary>
		public static void addItems(JsonObject tribe, JsonArray items)
		{
			foreach (JsonObject item in items.OfType<JsonObject>())
			{
				addItem(tribe, (int)Call.toLong(item["type"]), (int)Call.toLong(item["amount"], 0));
			}
		}

		/// <summary> A mail to m (Mailbox.MailType: 1 gmGift, 2 gmMessage, ...); with items, also its Gift. Returns the mail id. </summary>
		public int sendMail(Member m, int type, Member sender, string title, string message, JsonArray items, long now)
		{
			int id = ++m.lastMailId;
			m.mails.Add(new JsonObject
			{
				["id"] = id, ["type"] = type, ["senderId"] = sender == null ? 0 : sender.id, ["senderShowId"] = sender == null ? 0 : sender.showId,
				["senderName"] = sender == null ? string.Empty : sender.name, ["senderImg"] = sender == null ? string.Empty : sender.fbImg,
				["senderTotem"] = sender == null ? 0 : sender.tribe["totem"].DeepClone(), ["title"] = title, ["message"] = message, ["createTime"] = now,
			});
			if (items != null)
			{
				m.gifts.Add(new JsonObject { ["id"] = id, ["messageId"] = id, ["createTime"] = now, ["receiveTime"] = -1, ["gifts"] = items.DeepClone() });
			}
			return id;
		}
	}
}
