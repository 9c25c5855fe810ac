/*
 * Sends one clover request to every given friend in a single queued command. The show ids go out
 * as one list in array order, and the coroutine returns after one frame without waiting.
 */
using System.Collections;
using LitJson;

// 向好友索取幸運草（一位好友一天一次），好友會收到一封索取信
[APItype.InformServerWithoutACK]
public static class DBCaskCloverExt
{
	public static IEnumerator askClover(this DatabaseManager dbm, long[] friendShowIds)
	{
		dbm.commandQueue.push(new DBCaskClover(dbm, friendShowIds));
		yield return null;
	}
}

public class DBCaskClover : DBCommandBase
{
	public DBCaskClover(DatabaseManager dbm, long[] friendShowIds) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/askClover";
		apiDebugCode = "FAKC";
		data["friendIds"] = new JsonData();
		for (int i = 0; i < friendShowIds.Length; i++)
			data["friendIds"].Add(friendShowIds[i]);
	}
}
