/*
 * Queues a friend invite for one show id and returns after one frame without waiting, so the
 * caller learns nothing of how it went.
 */
using System.Collections;

// 好友邀請：對方會收到一封好友邀請信
[APItype.InformServerWithoutACK]
public static class DBCaddFriendExt
{
	public static IEnumerator addFriend(this DatabaseManager dbm, int friendShowId)
	{
		dbm.commandQueue.push(new DBCaddFriend(dbm, friendShowId));
		yield return null;
	}
}

public class DBCaddFriend : DBCommandBase
{
	public DBCaddFriend(DatabaseManager dbm, int friendShowId) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/addFriend";
		apiDebugCode = "FADF";
		data["friendId"] = friendShowId;
	}
}
