/*
 * Queues a request to claim the reward of one task by its ID and waits frame by frame until it
 * completes. The outcome is not read here, so callers learn nothing of success or failure.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBCreceiveTaskGiftExt
{
	public static IEnumerator receiveTaskGift(this DatabaseManager dbm, int taskID)
	{
		DBCreceiveTaskGift receiveTaskGift = new DBCreceiveTaskGift(dbm, taskID);
		dbm.commandQueue.push(receiveTaskGift);
		
		while (receiveTaskGift.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreceiveTaskGift : DBCommandBase {
	public DBCreceiveTaskGift(DatabaseManager dbm, int taskID) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/receiveTaskGift";
		apiDebugCode = "MRCT";

		data ["taskId"] = taskID;
	}
}
