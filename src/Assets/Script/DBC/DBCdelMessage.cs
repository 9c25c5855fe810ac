/*
 * Queues a request to delete the given message IDs and returns after one frame without waiting for
 * the server, so the caller never sees whether the deletion worked.
 */
using UnityEngine;
using System.Collections;
using LitJson;

// 刪除訊息，可刪除一或多個
[APItype.InformServerWithoutACK]
public static class DBCdelMessageExt
{
	public static IEnumerator delMessage(this DatabaseManager dbm, int[] messageIDs)
	{
		DBCdelMessage delMessage = new DBCdelMessage(dbm, messageIDs);
		dbm.commandQueue.push(delMessage);
		
		yield return null;
	}
}

public class DBCdelMessage : DBCommandBase {
	public DBCdelMessage(DatabaseManager dbm, int[] messageIDs) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/delMessage";
		apiDebugCode = "MDTM";

		// Each ID is appended in the array's order; for example, {4, 9} is sent as delId [4, 9].
		data ["delId"] = new JsonData();
		for(int i=0; i<messageIDs.Length; i++)
		{
			data ["delId"].Add(messageIDs[i]);
		}
	}
}
