// Stand-in for the game server's PeopleAction group: villagers who ask to move in, their houses (house.dat capacity).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class PeopleAction
	{
		static Reply refuse(string why) { return Reply.fail(ErrorType.checkDataFailed, why); }

		// -> people: a candidate (the client gives him a gender, a name and an avatar of its own)
		[Api("PeopleAction/readPeopleCandidate")]
		static Reply readPeopleCandidate(Call c)
		{
			Random r = Random.Shared;
			c.member.peopleCandidate = new JsonObject
			{
				["id"] = Member.nextId(c.member.people), ["gender"] = r.Next(1, 3), ["firstName"] = r.Next(5), ["lastName"] = r.Next(5),
				["maxHP"] = r.Next(80, 121), ["atk"] = r.Next(8, 16), ["attackSkill_ID"] = r.Next(1, 15),
				["avatar"] = new JsonObject { ["hat"] = 0, ["hair"] = 1, ["head"] = 1, ["body"] = 1 },
			};
			return Reply.ok(new JsonObject { ["people"] = c.member.peopleCandidate.DeepClone() });
		}

		// people{PeopleInfo, houseId, tribalId}: the candidate moves into a house with room -> people{id}
		[Api("PeopleAction/peopleSetHouse")]
		static Reply peopleSetHouse(Call c)
		{
			Member m = c.member;
			JsonObject p = c["people"] as JsonObject, candidate = m.peopleCandidate;
			JsonObject h = Member.byId(m.houses, Call.toLong(p?["houseId"]));
			if (candidate == null) return refuse("nobody asked to move in");
			if (!m.hasRoom(h, c.tables)) return refuse("no room in that house");
			JsonObject person = (JsonObject)candidate.DeepClone();
			person["id"] = Member.nextId(m.people);
			foreach (string key in new[] { "gender", "firstName", "lastName", "avatar" })
				if (p[key] != null) person[key] = p[key].DeepClone();
			m.keepProfit(h, c.tables, c.now);
			m.people.Add(person);
			((JsonArray)h["peopleInHouse"]).Add(person["id"].DeepClone());
			m.peopleCandidate = null;
			return Reply.ok(new JsonObject { ["people"] = new JsonObject { ["id"] = person["id"].DeepClone() } });
		}

		// people{id, houseId}: a villager moves to another house with room
		[Api("PeopleAction/peopleChangHouse")]
		static Reply peopleChangHouse(Call c)
		{
			Member m = c.member;
			JsonObject person = Member.byId(m.people, Call.toLong(c["people"]?["id"]));
			JsonObject h = Member.byId(m.houses, Call.toLong(c["people"]?["houseId"]));
			if (person == null) return refuse("no such villager");
			if (((JsonArray)h?["peopleInHouse"])?.Any(x => Call.toLong(x) == Call.toLong(person["id"])) == true) return Reply.ok();
			if (!m.hasRoom(h, c.tables)) return refuse("no room in that house");
			m.leaveHouse(person, c.tables, c.now);
			m.keepProfit(h, c.tables, c.now);
			((JsonArray)h["peopleInHouse"]).Add(person["id"].DeepClone());
			return Reply.ok();
		}

		// people{id}: a villager leaves the tribe
		[Api("PeopleAction/peopleDel")]
		static Reply peopleDel(Call c)
		{
			Member m = c.member;
			JsonObject person = Member.byId(m.people, Call.toLong(c["people"]?["id"]));
			if (person == null) return refuse("no such villager");
			m.leaveHouse(person, c.tables, c.now);
			m.people.Remove(person);
			return Reply.ok();
		}
	}
}
