/*
 * Claims one or more clover mails in a single queued command that carries the mail ids and the
 * payback flag. Neither overload waits for the server.
 */
using System.Collections;
using LitJson;

// 領取幸運草信（送的、回送的）：每封一株加到部落；payback 時回送一株給送的人
[APItype.InformServerWithoutACK]
public static class DBCconvertCloverExt
{
	public static IEnumerator convertClover(this DatabaseManager dbm, int mailId, bool payback)
	{
		// Hands back the array overload's iterator as it is, so the command is pushed only when
		// the caller first advances it.
		return convertClover(dbm, new int[] { mailId }, payback);
	}

	public static IEnumerator convertClover(this DatabaseManager dbm, int[] mailIds, bool payback)
	{
		dbm.commandQueue.push(new DBCconvertClover(dbm, mailIds, payback));
		yield return null;
	}
}

public class DBCconvertClover : DBCommandBase
{
	public DBCconvertClover(DatabaseManager dbm, int[] mailIds, bool payback) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/convertClover";
		apiDebugCode = "FCVC";
		data["mailIds"] = new JsonData();
		for (int i = 0; i < mailIds.Length; i++)
			data["mailIds"].Add(mailIds[i]);
		data["payback"] = payback;
	}
}
