// Stand-in for the game server's social records (beside State.cs): who counts as a friend, the friend limit,
// the Facebook rewards taken, and finding a member by the id that players see (showId).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Member
	{
		public const int friendLimit = 50;					// SocialHub.gameFriendsUpperLimit
		public List<int> fbInviteRewards = new List<int>();	// invite page reward numbers already given

		/// <summary> A game friend or a Facebook friend (the members in readFriendList). </summary>
		public bool isFriendOf(Member other)
		{
			return other != this && (friends.Contains(other.id) || (other.fbId != string.Empty && fbFriendIds.Contains(other.fbId)));
		}

		public long standingsPoint { get { return Call.toLong(tribe["standingsPoint"], 0); } }
	}

	public partial class State
	{
		// Mailbox.MailType of the client
		public const int gmGift = 1, addFriend = 5, requestClover = 7, giveClover = 8, returnClover = 9;

		public Member findByShowId(long showId)
		{
			return members.Values.FirstOrDefault(m => m.showId == showId);
		}

		public List<Member> findByShowIds(JsonNode showIds)
		{
			return (showIds as JsonArray ?? new JsonArray()).Select(x => findByShowId(Call.toLong(x))).Where(m => m != null).ToList();
		}
	}
}
