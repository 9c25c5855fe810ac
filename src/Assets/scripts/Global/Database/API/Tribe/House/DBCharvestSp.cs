/*
 * Reports collected summon points as "harvestSp". The extension queues the command and returns
 * after one frame without waiting for it to be sent.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBCharvestSpExt
{
	public static IEnumerator harvestSummonPoint(this DatabaseManager dbm, int profit)
	{
		DBCharvestSp harvestSp = new DBCharvestSp(dbm, profit);
		dbm.commandQueue.push(harvestSp);
		
		yield return null;
	}
}

public class DBCharvestSp : DBCommandBase
{
	public DBCharvestSp(DatabaseManager dbm, int profit) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/harvestSp";
		apiDebugCode = "THVS";

		data["harvestSp"] = profit;
	}
}
