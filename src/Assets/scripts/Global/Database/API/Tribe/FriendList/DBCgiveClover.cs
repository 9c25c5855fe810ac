/*
 * Sends one clover gift to every given friend in a single queued command. The show ids go out as
 * one list in array order, and the coroutine returns after one frame without waiting.
 */
using System.Collections;
using LitJson;

// 送幸運草給好友（一位好友一天一株），好友會收到一封幸運草禮物信
[APItype.InformServerWithoutACK]
public static class DBCgiveCloverExt
{
	public static IEnumerator giveClover(this DatabaseManager dbm, long[] friendShowIds)
	{
		dbm.commandQueue.push(new DBCgiveClover(dbm, friendShowIds));
		yield return null;
	}
}

public class DBCgiveClover : DBCommandBase
{
	public DBCgiveClover(DatabaseManager dbm, long[] friendShowIds) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/giveClover";
		apiDebugCode = "FGVC";
		data["friendIds"] = new JsonData();
		for (int i = 0; i < friendShowIds.Length; i++)
			data["friendIds"].Add(friendShowIds[i]);
	}
}
