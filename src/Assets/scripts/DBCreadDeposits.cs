/*
 * Reads deposit data into the shop's store events. The wrapper just queues the command and waits,
 * showing no error dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using APItype;

[RequestingData]
public static class DBCreadDepositsExt
{
	public static IEnumerator readStoreEventProgress(this DatabaseManager dbm)
	{
		DBCreadDeposits readStoreEventProgress = new DBCreadDeposits(dbm);
		dbm.commandQueue.push(readStoreEventProgress);
		while(readStoreEventProgress.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreadDeposits : DBCommandBase
{
	public DBCreadDeposits(DatabaseManager dbm) : base(dbm)
	{
		this.priority = tribalOptPriority;
		
		targetAPI = "MessageAction/readDeposits";
		this.apiDebugCode = "RSEP";
	}
	
	public override IEnumerator execute ()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());		

		if(result.isSuccess)
		{
			// On success the list is rebuilt from each element of data["deposit"]. On failure the
			// previous entries stay untouched.
			dbm.shop.storeEvents.Clear();
			for(int i=0; i<result.data["deposit"].Count; i++)
			{
				dbm.shop.storeEvents.Add(new StoreEventDynamicInfoObejct(result.data["deposit"][i]));
			}
		}
		
		// Set even on failure so the waiting wrapper ends.
		executing = Status.completed;
	}
}
