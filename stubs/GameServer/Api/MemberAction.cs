// Stand-in for the game server's version check (proxy) and MemberAction group: accounts and log-in.
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class MemberAction
	{
		// posted to the proxy: ver, platform
		[Api("", Auth.none)]
		static Reply versionCheck(Call c)
		{
			if (c.getString("ver") != Server.clientVersion)
			{
				return Reply.fail(ErrorType.ok, string.Empty, new JsonObject { ["android"] = c.server.url + "download" });
			}
			return Reply.ok(new JsonObject
			{
				["server"] = c.server.url,
				["isReview"] = false,
				["chat"] = new JsonObject { ["server"] = "127.0.0.1", ["port"] = c.server.chatPort },
			});
		}

		static JsonObject recommendation(Call c)
		{
			return new JsonObject { ["country"] = c.state.recommendedCountry(), ["gifts"] = c.state.template["countryGifts"].DeepClone() };
		}

		// evreVioId: a known account answers its member and country -1, else the recommended country and its gifts
		[Api("MemberAction/checkEvreVioId", Auth.none)]
		static Reply checkEvreVioId(Call c)
		{
			Member m = c.state.findByEvreVioId(c.getString("evreVioId"));
			if (m == null) return Reply.ok(recommendation(c));
			return Reply.ok(new JsonObject { ["country"] = -1, ["gifts"] = new JsonArray(), ["member"] = new JsonObject { ["id"] = m.id, ["name"] = m.name } });
		}

		[Api("MemberAction/getRecommandCountry", Auth.none)]
		static Reply getRecommandCountry(Call c)
		{
			return Reply.ok(recommendation(c));
		}

		// a new member; the recommended country's gifts come by mail when haveGift and the country is the recommended one
		static Member register(Call c, string name, string evreVioId)
		{
			int recommended = c.state.recommendedCountry();
			int country = c.getInt("country", recommended);
			Member m = c.state.newMember(name, country, evreVioId, c.now);
			if (c.getBool("haveGift") && country == recommended)
			{
				c.state.sendMail(m, 1, null, "Welcome", "A gift for joining the recommended country.", (JsonArray)c.state.template["countryGifts"], c.now);
			}
			return m;
		}

		// evreVioId, country, haveGift; an account already registered answers its member
		[Api("MemberAction/evreVioRegister", Auth.none)]
		static Reply evreVioRegister(Call c)
		{
			string evreVioId = c.getString("evreVioId");
			Member m = c.state.findByEvreVioId(evreVioId);
			if (m == null) m = register(c, null, evreVioId);
			if (m.name == null) m.name = "Player" + m.id;
			m.loginHash = State.newHash();
			return Reply.ok(new JsonObject { ["member"] = new JsonObject { ["id"] = m.id, ["loginHash"] = m.loginHash, ["name"] = m.name } });
		}

		// name[, country, haveGift]
		[Api("MemberAction/quickLogin", Auth.none)]
		static Reply quickLogin(Call c)
		{
			Member m = register(c, c.getString("name", "Player"), null);
			return Reply.ok(new JsonObject { ["member"] = new JsonObject { ["id"] = m.id, ["loginHash"] = m.loginHash } });
		}

		// loginInfo{evreVioSessionId, pushToken, language, platform}: a known member id gets a new loginHash
		[Api("MemberAction/login", Auth.id)]
		static Reply login(Call c)
		{
			Member m = c.member;
			m.loginHash = State.newHash();
			m.online = true;
			m.lastLoginTime = c.now;
			if (c["loginInfo"] is JsonObject info) m.loginInfo = (JsonObject)info.DeepClone();
			return Reply.ok(new JsonObject { ["member"] = new JsonObject { ["id"] = m.id, ["loginHash"] = m.loginHash } });
		}

		[Api("MemberAction/logout")]
		static Reply logout(Call c)
		{
			c.member.online = false;
			return Reply.ok();
		}

		// name, countryName
		[Api("MemberAction/updateName")]
		static Reply updateName(Call c)
		{
			c.member.name = c.getString("name", c.member.name);
			c.member.countryName = c.getString("countryName", c.member.countryName);
			return Reply.ok();
		}
	}
}
