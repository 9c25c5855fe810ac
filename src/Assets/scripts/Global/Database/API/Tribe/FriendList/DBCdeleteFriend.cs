/*
 * Queues the removal of one friend by show id and returns after one frame, without waiting for the
 * command to run or for any answer.
 */
using System.Collections;

// 刪除好友（雙方）
[APItype.InformServerWithoutACK]
public static class DBCdeleteFriendExt
{
	public static IEnumerator deleteFriend(this DatabaseManager dbm, int friendShowId)
	{
		dbm.commandQueue.push(new DBCdeleteFriend(dbm, friendShowId));
		yield return null;
	}
}

public class DBCdeleteFriend : DBCommandBase
{
	public DBCdeleteFriend(DatabaseManager dbm, int friendShowId) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/deleteFriend";
		apiDebugCode = "FDLF";
		data["friendId"] = friendShowId;
	}
}
