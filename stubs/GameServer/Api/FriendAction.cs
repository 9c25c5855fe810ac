// Stand-in for the game server's FriendAction group: friends and the Facebook link.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class FriendAction
	{
		// data.myFbInfo = the member's own FriendInfoObject JSON; data.friendList = game friends and the members who are its Facebook friends
		[Api("FriendAction/readFriendList")]
		static Reply readFriendList(Call c)
		{
			Member me = c.member;
			var friends = c.state.members.Values.Where(m => m != me && (me.friends.Contains(m.id) || (m.fbId != string.Empty && me.fbFriendIds.Contains(m.fbId))));
			return Reply.ok(new JsonObject
			{
				["myFbInfo"] = me.friendInfo(me),
				["friendList"] = new JsonArray(friends.Select(m => (JsonNode)m.friendInfo(me)).ToArray()),
			});
		}

		// data.fBShareInfo = [{type, amount}] per share action (1 = link_fb)
		[Api("FriendAction/readFBShareInfo")]
		static Reply readFBShareInfo(Call c)
		{
			return Reply.ok(new JsonObject { ["fBShareInfo"] = new JsonArray(c.member.shareInfo.Select(s => (JsonNode)new JsonObject { ["type"] = s.Key, ["amount"] = s.Value }).ToArray()) });
		}

		// fbInfo{id, name, img} (absent when unknown), fbFriends[{id, name, img}]: stored for the friend list
		[Api("FriendAction/seandFBInfo")]
		static Reply seandFBInfo(Call c)
		{
			if (c["fbInfo"] is JsonObject info)
			{
				c.member.fbId = info["id"]?.ToString() ?? string.Empty;
				c.member.fbName = info["name"]?.ToString() ?? string.Empty;
				c.member.fbImg = info["img"]?.ToString() ?? string.Empty;
			}
			if (c["fbFriends"] is JsonArray list)
			{
				c.member.fbFriendIds = list.OfType<JsonObject>().Select(f => f["id"]?.ToString()).Where(id => !string.IsNullOrEmpty(id)).ToList();
			}
			return Reply.ok();
		}
	}
}
