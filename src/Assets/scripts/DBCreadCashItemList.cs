/*
 * Fetches the cash item list for a platform. The wrapper queues the command and waits for it,
 * showing the error on failure. The command's execute hands a successful response's data to the
 * shop parser.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using APItype;

[RequestingData]
public static class DBCreadCashItemListExt
{
	public static IEnumerator readCashItemList(this DatabaseManager dbm, int platform)
	{
		DBCreadCashItemList readCashItemList = new DBCreadCashItemList(dbm, platform);
		dbm.commandQueue.push(readCashItemList);
		while(readCashItemList.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		
		if(!readCashItemList.result.isSuccess)
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readCashItemList.getErrorMessage(), string.Empty));
	}
}

public class DBCreadCashItemList : DBCommandBase
{
	public DBCreadCashItemList(DatabaseManager dbm, int platform) : base(dbm)
	{
		this.priority = tribalOptPriority;
		
		targetAPI = "CashflowAction/readItemList";
		this.apiDebugCode = "RDIL";
		
		this.data["platform"] = platform;
	}
	
	public override IEnumerator execute ()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		// Completed is set only after parsing, so a waiting caller already sees the parsed list.
		if(result.isSuccess)
			dbm.shop.parseCashItemList(result.data);
		executing = Status.completed;
	}
}
