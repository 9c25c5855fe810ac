/*
 * Reports coins collected from one house, nested under "harvest" as houseId and harvestCoin. The
 * extension queues the command and returns after one frame without waiting, so no server result
 * reaches the caller.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCharvestCoinExt
{
	public static IEnumerator harvestCoin(this DatabaseManager dbm, int houseID, int profit)
	{
		DBCharvestCoin harvestCoin = new DBCharvestCoin(dbm, houseID, profit);
		dbm.commandQueue.push(harvestCoin);
		
		yield return null;
	}
}

public class DBCharvestCoin : DBCommandBase
{
	public DBCharvestCoin(DatabaseManager dbm, int houseID, int profit) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/harvestCoin";
		apiDebugCode = "THVC";

		data["harvest"] = new JsonData();
		data["harvest"]["houseId"] = houseID;
		data["harvest"]["harvestCoin"] = profit;
	}
}
