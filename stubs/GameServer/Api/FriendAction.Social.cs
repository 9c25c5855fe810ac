// Stand-in for the game server's FriendAction group (social part): recommendations, search, invitations by mail,
// friends made and removed, clovers given, asked and taken (by mail), and the Facebook link and invite rewards.
// Players name each other by showId (FriendInfoObject.showId); mails carry the sender.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class FriendAction
	{
		static readonly JsonArray linkFBGifts = new JsonArray(new JsonObject { ["type"] = 2, ["amount"] = 10 });		// soul gems
		static readonly JsonArray inviteGifts = new JsonArray(new JsonObject { ["type"] = 4, ["amount"] = 50 });		// friendly points, per reward number

		// data.friendList: up to 10 members who are not friends yet, the latest logged in first
		[Api("FriendAction/readRecommend")]
		static Reply readRecommend(Call c)
		{
			var others = c.state.members.Values.Where(m => m != c.member && !c.member.isFriendOf(m)).OrderByDescending(m => m.lastLoginTime).ThenByDescending(m => m.id).Take(10);
			return Reply.ok(new JsonObject { ["friendList"] = new JsonArray(others.Select(m => (JsonNode)m.friendInfo(c.member)).ToArray()) });
		}

		// friendId (showId): data.friend = FriendInfoObject JSON; no "friend" when there is no such other member
		[Api("FriendAction/searchFriend")]
		static Reply searchFriend(Call c)
		{
			Member m = c.state.findByShowId(c.getLong("friendId"));
			if (m == null || m == c.member) return Reply.ok();
			return Reply.ok(new JsonObject { ["friend"] = m.friendInfo(c.member) });
		}

		// friendId (showId): an invitation mail to that member (message = the inviter's showId), once while it waits
		[Api("FriendAction/addFriend")]
		static Reply addFriend(Call c)
		{
			Member m = c.state.findByShowId(c.getLong("friendId"));
			if (m == null || m == c.member || c.member.isFriendOf(m)) return Reply.ok();
			if (!m.mails.Any(x => Call.toLong(x["type"]) == State.addFriend && Call.toLong(x["senderId"]) == c.member.id))
			{
				c.state.sendMail(m, State.addFriend, c.member, string.Empty, c.member.showId.ToString(), null, c.now);
			}
			return Reply.ok();
		}

		// friendId (the inviter's showId), agree: answers an invitation; data.isFriend = both are friends now
		// (false when refused, or when either friend list is full)
		[Api("FriendAction/agreeFriend")]
		static Reply agreeFriend(Call c)
		{
			Member inviter = c.state.findByShowId(c.getLong("friendId"));
			JsonNode invitation = inviter == null ? null : c.member.mails.FirstOrDefault(x => Call.toLong(x["type"]) == State.addFriend && Call.toLong(x["senderId"]) == inviter.id);
			bool isFriend = false;
			if (invitation != null)
			{
				c.member.mails.Remove(invitation);
				if (c.getBool("agree") && inviter.friends.Count < Member.friendLimit && c.member.friends.Count < Member.friendLimit)
				{
					if (!inviter.friends.Contains(c.member.id)) inviter.friends.Add(c.member.id);
					if (!c.member.friends.Contains(inviter.id)) c.member.friends.Add(inviter.id);
					isFriend = true;
				}
			}
			return Reply.ok(new JsonObject { ["isFriend"] = isFriend });
		}

		// friendId (showId): no longer friends, on both sides
		[Api("FriendAction/deleteFriend")]
		static Reply deleteFriend(Call c)
		{
			Member m = c.state.findByShowId(c.getLong("friendId"));
			if (m != null)
			{
				m.friends.Remove(c.member.id);
				c.member.friends.Remove(m.id);
			}
			return Reply.ok();
		}

		// friendIds[] (showIds): a clover mail (giveClover) to each friend
		[Api("FriendAction/giveClover")]
		static Reply giveClover(Call c)
		{
			foreach (Member m in c.state.findByShowIds(c["friendIds"]).Where(m => c.member.isFriendOf(m)))
			{
				c.state.sendMail(m, State.giveClover, c.member, string.Empty, string.Empty, null, c.now);
				c.member.cloverSent[m.id] = c.now;
			}
			return Reply.ok();
		}

		// friendIds[] (showIds): a clover request mail (requestClover) to each friend
		[Api("FriendAction/askClover")]
		static Reply askClover(Call c)
		{
			foreach (Member m in c.state.findByShowIds(c["friendIds"]).Where(m => c.member.isFriendOf(m)))
			{
				c.state.sendMail(m, State.requestClover, c.member, string.Empty, string.Empty, null, c.now);
				c.member.cloverAsked[m.id] = c.now;
			}
			return Reply.ok();
		}

		// mailIds[], payback: each clover mail (giveClover, returnClover) becomes a clover of the tribe;
		// payback returns one (returnClover) to the giver of a giveClover mail
		[Api("FriendAction/convertClover")]
		static Reply convertClover(Call c)
		{
			var ids = (c["mailIds"] as JsonArray ?? new JsonArray()).Select(x => Call.toLong(x)).ToList();
			foreach (JsonNode mail in c.member.mails.Where(x => ids.Contains(Call.toLong(x["id"]))).ToList())
			{
				long type = Call.toLong(mail["type"]);
				if (type != State.giveClover && type != State.returnClover) continue;
				c.member.mails.Remove(mail);
				State.addItem(c.member.tribe, 6, 1);
				Member giver = c.state.find(Call.toLong(mail["senderId"]));
				if (c.getBool("payback") && type == State.giveClover && giver != null)
				{
					c.state.sendMail(giver, State.returnClover, c.member, string.Empty, string.Empty, null, c.now);
				}
			}
			return Reply.ok();
		}

		// after seandFBInfo: data.linked = the member has a Facebook profile; data.reward = the link gift was mailed now (once)
		[Api("FriendAction/linkFB")]
		static Reply linkFB(Call c)
		{
			bool linked = c.member.fbId != string.Empty, reward = linked && c.member.shareInfo[State.link_fb] == 0;
			if (reward)
			{
				c.member.shareInfo[State.link_fb] = 1;
				c.state.sendMail(c.member, State.gmGift, null, "Facebook", "Thanks for linking Facebook.", linkFBGifts, c.now);
			}
			return Reply.ok(new JsonObject { ["linked"] = linked, ["reward"] = reward });
		}

		// rewards[] (reward numbers of the invite page): a gift mail for each number not given before; data.reward = any mailed
		[Api("FriendAction/recommandFB")]
		static Reply recommandFB(Call c)
		{
			bool reward = false;
			foreach (int no in (c["rewards"] as JsonArray ?? new JsonArray()).Select(x => (int)Call.toLong(x)).Distinct().Where(no => !c.member.fbInviteRewards.Contains(no)))
			{
				c.member.fbInviteRewards.Add(no);
				c.state.sendMail(c.member, State.gmGift, null, "Facebook", "Thanks for inviting your friends.", inviteGifts, c.now);
				reward = true;
			}
			return Reply.ok(new JsonObject { ["reward"] = reward });
		}
	}
}
