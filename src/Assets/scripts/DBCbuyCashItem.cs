/*
 * Spends soul gems for coins. The wrapper queues a command that posts itemId at tribal priority,
 * polls every frame until it completes, shows the error on failure, then passes the outcome to the
 * callback.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using APItype;

[InformServerWithACK]
public static class DBCbuyCashitemExt
{
	public static IEnumerator buyCashItem(this DatabaseManager dbm, string itemId, System.Action<bool> isSuccess)
	{
		DBCbuyCashItem buyCashItem = new DBCbuyCashItem(dbm, itemId);
		dbm.commandQueue.push(buyCashItem);
		while(buyCashItem.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		if(!buyCashItem.result.isSuccess)
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(buyCashItem.getErrorMessage(), string.Empty));
		
		// Called only after any error dialog has closed.
		isSuccess(buyCashItem.result.isSuccess);
	}
}

public class DBCbuyCashItem : DBCommandBase
{
	public DBCbuyCashItem(DatabaseManager dbm, string itemId) : base(dbm)
	{
		this.priority = tribalOptPriority;
		
		targetAPI = "CashflowAction/soulGemToCoin";
		this.apiDebugCode = "BYCN";
		
		this.data["itemId"] = itemId;
	}
}
