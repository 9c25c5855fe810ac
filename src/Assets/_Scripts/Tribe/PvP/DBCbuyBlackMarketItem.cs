/*
 * Queues the purchase of one black-market item, paid with the given resource type. It returns
 * after one frame without waiting, so nothing here reports success or updates the local goods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCbuyBlackMarketItemExt
{
	public static IEnumerator purchaseMarketItem(this DatabaseManager dbm, int itemID, int resourceType)
	{
		DBCbuyBlackMarketItem buyBlackMarketItem = new DBCbuyBlackMarketItem(dbm, itemID, resourceType);
		dbm.commandQueue.push(buyBlackMarketItem);

		yield return null;
	}
}

public class DBCbuyBlackMarketItem : DBCommandBase {
	public DBCbuyBlackMarketItem(DatabaseManager dbm, int itemID, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/buyBlackMarketItem";
		apiDebugCode = "TRBM";
		data ["itemId"] = itemID;
		data ["resourceType"] = resourceType;
	}
}
