/*
 * Starts producing an evolution item in a house, sending the item id (profitType), the house id
 * and the resource type as top-level fields. The extension queues the command and yields each
 * frame until it completes, but it returns nothing.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBCproduceEvoItemExt
{
	public static IEnumerator produceEvoItem(this DatabaseManager dbm, int houseID, int profitType, int resourceType)
	{
		DBCproduceEvoItem produceEvoItem = new DBCproduceEvoItem(dbm, houseID, profitType, resourceType);
		dbm.commandQueue.push(produceEvoItem);

		while (produceEvoItem.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCproduceEvoItem : DBCommandBase
{
	public DBCproduceEvoItem(DatabaseManager dbm, int houseID, int profitType, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/produceEvoItem";
		apiDebugCode = "TPEI";

		data["evoItemId"] = profitType;
		data["houseId"] = houseID;
		data["resourceType"] = resourceType;
	}
}
