/*
 * Queues a request to claim one gift by its ID and waits frame by frame until it completes. The
 * result is not read here, and nothing local is changed.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBCreceiveGiftExt
{
	public static IEnumerator receiveGift(this DatabaseManager dbm, int giftID)
	{
		DBCreceiveGift receiveGift = new DBCreceiveGift(dbm, giftID);
		dbm.commandQueue.push(receiveGift);
		
		while (receiveGift.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreceiveGift : DBCommandBase {
	public DBCreceiveGift(DatabaseManager dbm, int giftID) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/receiveGift";
		apiDebugCode = "MRCG";

		data ["giftId"] = giftID;
	}
}
